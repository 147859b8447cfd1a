// Not an engine API: the host's player program. It does what the engine does at start-up (builds
// the first scene, runs the frames) and lets a person drive the screens from typed commands, one
// per line on standard input, since nothing is drawn:
//   show                the active objects as a tree, with UILabel texts and [button]/[trigger]
//   show all            every object, the inactive ones marked
//   click <path>        a tap on the object at that path (UICamera.Click)
//   type <path> <text>  sets the UIInput's value, then submits it
//   frames <n>          runs n frames
//   quit
// Between commands it runs --step frames (30 by default). "--frames N" runs N frames, prints the
// tree and ends. "--sleep ms" waits that long after each frame (for the network threads);
// "--asset-bundles None" sets the game's build setting so that no asset bundle is downloaded.
// Engine logs go to standard error.
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    static int step = 30;
    static int sleepMs = 0;

    public static int Main(string[] args)
    {
        if (args.Length == 4 && args[0] == "--make-data")
        {
            return DataMaker.Make(args[1], args[2], args[3]);
        }
        int runFrames = -1;
        string resources = null;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--frames":
                    runFrames = int.Parse(args[++i]);
                    break;
                case "--step":
                    step = int.Parse(args[++i]);
                    break;
                case "--sleep":
                    sleepMs = int.Parse(args[++i]);
                    break;
                case "--asset-bundles":
                    // A build setting of the game: where asset bundles come from ("None" skips
                    // the download).
                    GameConfig.Build.AssetBundleSrcInPlayer = (GameConfig.Build.AssetBundleSource)Enum.Parse(typeof(GameConfig.Build.AssetBundleSource), args[++i], true);
                    break;
                case "--resources":
                    resources = args[++i];
                    break;
                default:
                    Console.Error.WriteLine("usage: Player [--frames N] [--step N] [--sleep ms] [--asset-bundles None|WWW|...] [--resources DIR]");
                    return 2;
            }
        }

        Resources.Roots.Add(resources ?? FindResources());
        Resources.AssetLoader = ViewLoader.Load;
        SceneManager.SceneBuilder = Scenes.Build;
        Scenes.Build(SceneHelper.FrontendMenuScene);

        if (runFrames >= 0)
        {
            Run(runFrames);
            Show();
            EngineLoop.ApplicationQuit();
            return 0;
        }

        Run(step);
        string line;
        while ((line = Console.ReadLine()) != null && !EngineLoop.QuitRequested)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            if (!Command(line))
            {
                break;
            }
            Console.Out.Flush();
        }
        EngineLoop.ApplicationQuit();
        return 0;
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
        {
            EngineLoop.Frame();
            if (sleepMs > 0)
            {
                System.Threading.Thread.Sleep(sleepMs);
            }
        }
    }

    // False to stop.
    static bool Command(string line)
    {
        string[] parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string rest = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "quit":
            case "exit":
                return false;
            case "show":
                Show(rest == "all");
                return true;
            case "frames":
                Run(int.Parse(rest));
                return true;
            case "click":
            {
                GameObject go = Find(rest);
                if (go == null)
                {
                    Console.WriteLine("no active object " + rest);
                }
                else if (!UICamera.Click(go))
                {
                    Console.WriteLine("not clickable: " + rest);
                }
                Run(step);
                return true;
            }
            case "type":
            {
                // Paths may hold spaces: the longest start of the line that names an object is
                // the path, the rest is the text.
                string path = rest;
                string text = "";
                GameObject go = Find(path);
                for (int space = rest.LastIndexOf(' '); go == null && space > 0; space = rest.LastIndexOf(' ', space - 1))
                {
                    path = rest.Substring(0, space);
                    text = rest.Substring(space + 1);
                    go = Find(path);
                }
                UIInput input = go != null ? go.GetComponentInChildren<UIInput>() : null;
                if (go == null)
                {
                    Console.WriteLine("no active object at the start of: " + rest);
                }
                else if (input == null)
                {
                    Console.WriteLine("no input at " + path);
                }
                else
                {
                    UIInput.selection = input;
                    input.value = text;
                    input.Submit();
                }
                Run(step);
                return true;
            }
            default:
                Console.WriteLine("commands: show [all] | click <path> | type <path> <text> | frames <n> | quit");
                return true;
        }
    }

    // A path of active object names from a root object, separated by '/'.
    static GameObject Find(string path)
    {
        string[] names = path.Trim('/').Split('/');
        foreach (GameObject root in EngineLoop.RootObjects())
        {
            if (root.name != names[0] || !root.activeInHierarchy)
            {
                continue;
            }
            GameObject found = FindBelow(root, names, 1);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    // Names may repeat among siblings, so every match is tried.
    static GameObject FindBelow(GameObject go, string[] names, int index)
    {
        if (index == names.Length)
        {
            return go;
        }
        foreach (Transform child in go.transform)
        {
            if (child.name == names[index] && child.gameObject.activeInHierarchy)
            {
                GameObject found = FindBelow(child.gameObject, names, index + 1);
                if (found != null)
                {
                    return found;
                }
            }
        }
        return null;
    }

    static void Show(bool all = false)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("frame " + Time.frameCount + ", scene " + SceneManager.GetActiveScene().name);
        foreach (GameObject root in EngineLoop.RootObjects())
        {
            if (all || root.activeInHierarchy)
            {
                ShowObject(root, 0, sb, all);
            }
        }
        Console.Write(sb.ToString());
    }

    static void ShowObject(GameObject go, int depth, StringBuilder sb, bool all)
    {
        sb.Append(' ', depth * 2).Append(go.name);
        if (!go.activeSelf)
        {
            sb.Append(" (inactive)");
        }
        UILabel label = go.GetComponent<UILabel>();
        if (label != null && !string.IsNullOrEmpty(label.text))
        {
            sb.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
        }
        UIInput input = go.GetComponent<UIInput>();
        if (input != null)
        {
            sb.Append(" [input \"").Append(input.value).Append("\"]");
        }
        UIButton button = go.GetComponent<UIButton>();
        if (button != null)
        {
            sb.Append(button.isEnabled ? " [button]" : " [button, disabled]");
        }
        if (go.GetComponent<UIEventTrigger>() != null)
        {
            sb.Append(" [trigger]");
        }
        sb.AppendLine();
        foreach (Transform child in go.transform)
        {
            if (all || child.gameObject.activeSelf)
            {
                ShowObject(child.gameObject, depth + 1, sb, all);
            }
        }
    }

    // The game's Resources folder: src/Resources above the program's folder.
    static string FindResources()
    {
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
        {
            string candidate = Path.Combine(d.FullName, "src", "Resources");
            if (File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj")))
            {
                return candidate;
            }
        }
        return Path.Combine(Directory.GetCurrentDirectory(), "src", "Resources");
    }
}
