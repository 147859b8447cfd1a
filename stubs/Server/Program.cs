// Stand-in for the game's servers: one console program on 127.0.0.1, not a rebuilt game server.
// It serves over HTTP the entry meta ({stage}/EntryP{n}.json) and the entry call (a Thrift-binary
// ESEntryPointReq posted to /EntryPoint), and runs the dispatch server (DS) and the town server
// (TS) over the ProudNet stand-in's TCP framing (ProudServer.cs). Every request gets its reply
// type with what the client needs to go on (Replies.cs); the account, avatar and town come from
// town.json and are kept in memory, the crop rows from the game's blueprint tables (--tables, by
// default src/Resources/Blueprint/Tables.bytes of the checkout that holds the program). Each
// request and reply is logged to standard error in one line. With --assets DIR it serves the files
// under DIR at /Assets/ (the asset bundles' meta), and a bundle <name>.unity3d as the zip of the
// folder <name> there.
//
//   dotnet run --project stubs/Server -- [--http 8080] [--ds 7001] [--ts 7002] [--data town.json] [--tables Tables.bytes] [--assets DIR]
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using QuavaRix;

public static class Program
{
    public static int HttpPort = 8080;
    public static int DsPort = 7001;
    public static int TsPort = 7002;
    public static string DataPath = Path.Combine(AppContext.BaseDirectory, "town.json");
    public static string TablesPath = FindTables();
    public static string AssetsDir;

    public static string HttpBase
    {
        get { return "http://127.0.0.1:" + HttpPort; }
    }

    public static int Main(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--http": HttpPort = int.Parse(args[i + 1]); break;
                case "--ds": DsPort = int.Parse(args[i + 1]); break;
                case "--ts": TsPort = int.Parse(args[i + 1]); break;
                case "--data": DataPath = Path.GetFullPath(args[i + 1]); break;
                case "--tables": TablesPath = Path.GetFullPath(args[i + 1]); break;
                case "--assets": AssetsDir = Path.GetFullPath(args[i + 1]); break;
                default:
                    Console.Error.WriteLine("usage: Server [--http 8080] [--ds 7001] [--ts 7002] [--data town.json] [--tables Tables.bytes] [--assets DIR]");
                    return 2;
            }
        }
        if (args.Length % 2 != 0)
        {
            Console.Error.WriteLine("usage: Server [--http 8080] [--ds 7001] [--ts 7002] [--data town.json] [--tables Tables.bytes] [--assets DIR]");
            return 2;
        }

        Replies.Load(DataPath, TablesPath);

        HttpListener http = new HttpListener();
        http.Prefixes.Add(HttpBase + "/");
        http.Start();
        new ProudServer("DS", DsPort).Start();
        new ProudServer("TS", TsPort).Start();
        Log("HTTP", "listening on " + HttpBase + ", entry meta " + HttpBase + "/Default/EntryP" + GameConfig.Version.Protocol + ".json, data " + DataPath + ", tables " + TablesPath);

        while (true)
        {
            HttpListenerContext ctx = http.GetContext();
            ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
        }
    }

    public static void Log(string who, string line)
    {
        Console.Error.WriteLine("{0:HH:mm:ss.fff} [{1}] {2}", DateTime.Now, who, line);
    }

    /// <summary>
    /// The game's blueprint tables: src/Resources/Blueprint/Tables.bytes in the folder above the
    /// program that holds Assembly-CSharp.csproj, as the player program finds the Resources.
    /// </summary>
    private static string FindTables()
    {
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
        {
            if (File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj")))
            {
                return Path.Combine(d.FullName, "src", "Resources", "Blueprint", "Tables.bytes");
            }
        }
        return Path.Combine(Directory.GetCurrentDirectory(), "src", "Resources", "Blueprint", "Tables.bytes");
    }

    private static void Serve(HttpListenerContext ctx)
    {
        HttpListenerRequest req = ctx.Request;
        HttpListenerResponse res = ctx.Response;
        string path = req.Url.AbsolutePath;
        string what;
        try
        {
            if (req.HttpMethod == "GET" && path.Contains("/EntryP") && path.EndsWith(".json"))
            {
                what = Reply(res, 200, "application/json", Encoding.UTF8.GetBytes(EntryMeta()));
            }
            else if (req.HttpMethod == "POST" && path == "/EntryPoint")
            {
                what = Entry(req, res);
            }
            else if (req.HttpMethod == "GET" && path.StartsWith("/Assets/") && AssetsDir != null
                     && File.Exists(Path.Combine(AssetsDir, Uri.UnescapeDataString(path.Substring(8)))))
            {
                what = Reply(res, 200, "application/octet-stream", File.ReadAllBytes(Path.Combine(AssetsDir, Uri.UnescapeDataString(path.Substring(8)))));
            }
            else if (req.HttpMethod == "GET" && path.StartsWith("/Assets/") && path.EndsWith(GameConfig.AssetBundle.AssetBundleExtension) && AssetsDir != null
                     && Directory.Exists(Path.Combine(AssetsDir, Uri.UnescapeDataString(path.Substring(8, path.Length - 8 - GameConfig.AssetBundle.AssetBundleExtension.Length)))))
            {
                // A bundle is served as the zip of the folder of its name (the client's bundles are folders).
                what = Reply(res, 200, "application/zip", Zip(Path.Combine(AssetsDir, Uri.UnescapeDataString(path.Substring(8, path.Length - 8 - GameConfig.AssetBundle.AssetBundleExtension.Length)))));
            }
            else
            {
                what = Reply(res, 404, "text/plain", Encoding.UTF8.GetBytes("not served here"));
            }
        }
        catch (Exception e)
        {
            what = Reply(res, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)) + " " + e.GetType().Name + ": " + e.Message;
        }
        Log("HTTP", req.HttpMethod + " " + path + " -> " + what);
    }

    /// <summary>The folder's files in a zip archive, by their paths under it.</summary>
    private static byte[] Zip(string folder)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            System.IO.Compression.ZipFile.CreateFromDirectory(folder, stream);
            return stream.ToArray();
        }
    }

    /// <summary>The entry meta: one "Default" block naming the addresses, all on this server.</summary>
    private static string EntryMeta()
    {
        return "{\"Default\": {"
            + "\"EntryUrl\": \"" + HttpBase + "/EntryPoint\", "
            + "\"AssetUrl\": \"" + HttpBase + "/Assets/\", "
            + "\"CylarixHubUrl\": \"" + HttpBase + "/Hub\", "
            + "\"CylarixHubStatUrl\": \"" + HttpBase + "/HubStat\"}}";
    }

    /// <summary>The entry call: the header names the body's type; the reply names its own.</summary>
    private static string Entry(HttpListenerRequest req, HttpListenerResponse res)
    {
        int id;
        if (int.TryParse(req.Headers["X-MessageId"], out id) == false || id != MessageHash.ToId(typeof(ESEntryPointReq)))
        {
            return Reply(res, 400, "text/plain", Encoding.UTF8.GetBytes("X-MessageId is not ESEntryPointReq")) + " (X-MessageId " + req.Headers["X-MessageId"] + ")";
        }
        MemoryStream body = new MemoryStream();
        req.InputStream.CopyTo(body);
        body.Position = 0;
        ESEntryPointReq entryReq = ProtocolSerializerFactory.Create().Deserialize<ESEntryPointReq>(body);
        object ack = Replies.Answer(entryReq);

        MemoryStream reply = new MemoryStream();
        ProtocolSerializerFactory.Create().Serialize(reply, ack);
        res.Headers["X-MessageId"] = MessageHash.ToId(ack.GetType()).ToString();
        return Reply(res, 200, "application/x-thrift", reply.ToArray()) + " " + Replies.Describe(entryReq) + " -> " + Replies.Describe(ack);
    }

    private static string Reply(HttpListenerResponse res, int status, string contentType, byte[] bytes)
    {
        res.StatusCode = status;
        res.ContentType = contentType;
        res.ContentLength64 = bytes.Length;
        res.OutputStream.Write(bytes, 0, bytes.Length);
        res.Close();
        return status + " (" + bytes.Length + " bytes)";
    }
}
