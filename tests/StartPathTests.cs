using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

// The start path as a person plays it: the stand-in server and the player program run as child
// processes on free loopback ports, and the game goes from the front end through sign-in and the
// town visit into the town with its HUD.
public class StartPathTests
{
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

    [Fact]
    public async Task ThePlayerReachesTheTownWithItsHUD()
    {
        int http = FreePort(), ds = FreePort(), ts = FreePort();
        Process server = Start(BuiltDll("stubs/Server", "Server.dll"), "--http " + http + " --ds " + ds + " --ts " + ts);
        try
        {
            // The server says on standard error when its entry listener is up.
            string line;
            while ((line = server.StandardError.ReadLine()) != null && !line.Contains("[HTTP] listening"))
            {
            }
            Assert.NotNull(line);
            // Its log is drained so that it never waits on a full pipe.
            _ = server.StandardError.ReadToEndAsync();
            _ = server.StandardOutput.ReadToEndAsync();

            Process player = Start(BuiltDll("stubs/Player", "Player.dll"), "--frames 600 --sleep 5 --asset-bundles None", "http://127.0.0.1:" + http);
            Task<string> errors = player.StandardError.ReadToEndAsync();
            Task<string> tree = player.StandardOutput.ReadToEndAsync();
            if (!player.WaitForExit(50000))
            {
                player.Kill();
                Assert.Fail("the player did not end");
            }
            string output = await tree;
            string log = await errors;

            Assert.Contains("scene Town", output);
            Assert.Contains("UIState Normal", output);
            // The HUD is up under the town's UI root, with its coin button.
            Assert.Matches(@"\nUI Root\n(  .*\n)*  Main HUD Widget\n(    .*\n)*        Coin \[button\]", output.Replace("\r", ""));
            Assert.DoesNotContain("at MainHUD", log);
        }
        finally
        {
            server.Kill();
            server.WaitForExit(5000);
        }
    }
}
