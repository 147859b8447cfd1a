using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

// A game as a person plays it: the stand-in server and the player program run as child processes
// on free loopback ports; the player takes its commands on standard input (or runs --frames and
// shows the tree). The player's output and log, and the server's log, come back.
public class PlayerSession
{
    public string Output;
    public string Log;
    public string ServerLog;

    static string BuiltDll(string project, string name)
    {
        // The tests' own output is tests/bin/<configuration>/<framework>/; the other projects
        // that the tests build sit in the same layout.
        DirectoryInfo framework = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
        DirectoryInfo configuration = framework.Parent;
        string root = configuration.Parent.Parent.Parent.FullName;
        return Path.Combine(root, project, "bin", configuration.Name, framework.Name, name);
    }

    static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static Process Start(string dll, string args, string entryUrl = null)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + args);
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        info.RedirectStandardError = true;
        if (entryUrl != null)
        {
            info.Environment["ENTRY_META_URL"] = entryUrl;
        }
        return Process.Start(info);
    }

    // The player's output, read line by line; the server is stopped at the line given.
    static async Task<string> ReadStoppingServer(Process player, Process server, string stopLine)
    {
        StringBuilder output = new StringBuilder();
        string line;
        while ((line = await player.StandardOutput.ReadLineAsync()) != null)
        {
            output.Append(line).Append('\n');
            if (line == stopLine && !server.HasExited)
            {
                server.Kill();
            }
        }
        return output.ToString();
    }

    /// <summary>
    /// Plays the commands (or, with null, runs 600 frames and shows the tree); serverArgs are
    /// added to the server's command line, playerArgs to the player's. With stopServerAt, the
    /// server is stopped as the player begins that command.
    /// </summary>
    public static async Task<PlayerSession> Play(string commands, string serverArgs = "", string playerArgs = "", string stopServerAt = null)
    {
        int http = FreePort(), ds = FreePort(), ts = FreePort();
        Process server = Start(BuiltDll("stubs/Server", "Server.dll"), "--http " + http + " --ds " + ds + " --ts " + ts + " " + serverArgs);
        try
        {
            // The server says on standard error when its entry listener is up.
            string line;
            while ((line = server.StandardError.ReadLine()) != null && !line.Contains("[HTTP] listening"))
            {
            }
            Assert.NotNull(line);
            // Its log is drained so that it never waits on a full pipe.
            Task<string> serverLog = server.StandardError.ReadToEndAsync();
            _ = server.StandardOutput.ReadToEndAsync();

            string args = (commands == null ? "--frames 600 --sleep 5 --asset-bundles None" : "--sleep 5 --asset-bundles None") + " " + playerArgs;
            Process player = Start(BuiltDll("stubs/Player", "Player.dll"), args, "http://127.0.0.1:" + http);
            Task<string> errors = player.StandardError.ReadToEndAsync();
            Task<string> tree = stopServerAt == null ? player.StandardOutput.ReadToEndAsync() : ReadStoppingServer(player, server, "> " + stopServerAt);
            if (commands != null)
            {
                player.StandardInput.Write(commands.Replace("\r", ""));
                player.StandardInput.Close();
            }
            if (!player.WaitForExit(120000))
            {
                player.Kill();
                Assert.Fail("the player did not end");
            }
            PlayerSession session = new PlayerSession { Output = (await tree).Replace("\r", ""), Log = await errors };
            if (!server.HasExited)
            {
                server.Kill();
            }
            server.WaitForExit(5000);
            session.ServerLog = await serverLog;
            return session;
        }
        finally
        {
            if (!server.HasExited)
            {
                server.Kill();
            }
        }
    }

    // The server's town data copied into a folder of the test's own (given out), with one more
    // part of the test's (town.ztest.json); the server's arguments for it.
    public static string TownDataWith(string part, out string folder)
    {
        string root = System.IO.Path.GetFullPath(System.IO.Path.Combine(System.AppContext.BaseDirectory, "..", "..", "..", ".."));
        folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Tests-" + System.Guid.NewGuid());
        System.IO.Directory.CreateDirectory(folder);
        foreach (string file in System.IO.Directory.GetFiles(System.IO.Path.Combine(root, "stubs", "Server"), "town*.json"))
        {
            System.IO.File.Copy(file, System.IO.Path.Combine(folder, System.IO.Path.GetFileName(file)));
        }
        System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "town.ztest.json"), part);
        return "--data \"" + System.IO.Path.Combine(folder, "town.json") + "\"";
    }

    // The same with no part of the test's, the avatar at the level given (town.json's 10).
    public static string TownDataAtLevel(int level, out string folder)
    {
        string data = TownDataWith("{}", out folder);
        string town = System.IO.Path.Combine(folder, "town.json");
        System.IO.File.WriteAllText(town, System.IO.File.ReadAllText(town).Replace("\"LevelPoint\": 10,", "\"LevelPoint\": " + level + ","));
        return data;
    }
}
