// Not an engine API: the host's player program. It does what the engine does at start-up (builds
// the first scene, runs the frames) and lets a person drive the screens from typed commands, one
// per line on standard input, since nothing is drawn:
//   show                the active objects as a tree, with UILabel texts, [on]/[off] toggles,
//                       [bar 0.40] bars' shares, [button]/[trigger], and [tap] on the world
//                       objects that a tap hits
//   show all            every object, the inactive ones marked
//   click <path>        a tap on the UI object at that path (UICamera.Click)
//   type <path> <text>  sets the UIInput's value, then submits it
//   tap <path>          a touch pressed and let go on a world object, at the screen point of its
//                       collider's centre (Camera.main), given to the game's InputManager
//   drag <path> <path>  a touch pressed on the first object, moved in steps to the second and let
//                       go there: from a UI object as NGUI's drag (UICamera.Press/Move/Release)
//                       as well; the touch goes to the game's InputManager either way
//   press <path>        a touch held down on the UI object at that path (UICamera.Press), until
//   release             lets the held touch go (UICamera.Release)
//   frames <n>          runs n frames
//   back                the device's back key (Escape) in the next frame
//   quit
// A path is object names from a root, separated by '/'; "Name#2" is the second active sibling of
// that name.
// Between commands it runs --step frames (30 by default). "--frames N" runs N frames, prints the
// tree and ends. "--sleep ms" waits that long after each frame (for the network threads);
// "--asset-bundles None" sets the game's build setting so that no asset bundle is downloaded;
// "--data DIR" keeps the saved settings in DIR instead of the user's folder.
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

    // A drag moves in this many steps after its first move of DragThreshold pixels, with this many
    // frames after the press and each move.
    const int DragSteps = 8;
    const int TouchFrames = 2;
    const float DragThreshold = 4f;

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
                case "--data":
                    // The folder of the saved settings (PlayerPrefs) and files.
                    Application.persistentDataPath = args[++i];
                    break;
                default:
                    Console.Error.WriteLine("usage: Player [--frames N] [--step N] [--sleep ms] [--asset-bundles None|WWW|...] [--resources DIR] [--data DIR]");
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
            case "back":
                Input.PressKey(KeyCode.Escape);
                Run(step);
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
            case "tap":
            {
                GameObject go = Find(rest);
                Vector3 point = Vector3.zero;
                string problem = go == null ? "no active object " + rest : (IsUI(go) ? "not a world object (use click): " + rest : TapPoint(go, out point));
                if (problem != null)
                {
                    Console.WriteLine(problem);
                    return true;
                }
                InputManager.TouchDevice device = ManagerBase<InputManager>.Instance.GetCurrentDeveice();
                device.Touch(true, point);
                Run(TouchFrames);
                device.Touch(false, point);
                Run(step);
                return true;
            }
            case "drag":
                Drag(rest);
                Run(step);
                return true;
            case "press":
            {
                GameObject go = Find(rest);
                Vector3 point = Vector3.zero;
                string problem = go == null ? "no active object " + rest : (!IsUI(go) ? "not a UI object: " + rest : OnScreen(go, out point));
                if (problem == null && !UICamera.Press(go, point))
                {
                    problem = "not touchable: " + rest;
                }
                if (problem != null)
                {
                    Console.WriteLine(problem);
                }
                Run(step);
                return true;
            }
            case "release":
                UICamera.Release();
                Run(step);
                return true;
            default:
                Console.WriteLine("commands: show [all] | click <path> | type <path> <text> | tap <path> | drag <path> <path> | press <path> | release | frames <n> | back | quit");
                return true;
        }
    }

    // Paths may hold spaces: the line is split at the first space where both sides name objects.
    static void Drag(string rest)
    {
        GameObject from = null;
        GameObject to = null;
        for (int space = rest.IndexOf(' '); space > 0 && to == null; space = rest.IndexOf(' ', space + 1))
        {
            from = Find(rest.Substring(0, space));
            to = from != null ? Find(rest.Substring(space + 1)) : null;
        }
        if (to == null)
        {
            Console.WriteLine("not two active objects: " + rest);
            return;
        }
        Vector3 start;
        Vector3 end = Vector3.zero;
        string problem = OnScreen(from, out start) ?? OnScreen(to, out end);
        if (problem != null)
        {
            Console.WriteLine(problem);
            return;
        }
        bool ui = IsUI(from);
        InputManager.TouchDevice device = ManagerBase<InputManager>.Instance.GetCurrentDeveice();
        // The game's touch device follows the finger on the UI too (InputManager leaves a touch
        // over the UI alone).
        device.Touch(true, start);
        if (ui && !UICamera.Press(from, start))
        {
            device.Touch(false, start);
            Console.WriteLine("not touchable: " + from.name);
            return;
        }
        Run(TouchFrames);
        // The touch first moves a few pixels, as a finger does before a drag begins (NGUI starts
        // the drag on that move), then goes to the end in steps.
        Vector3 way = end - start;
        way.z = 0f;
        float length = Mathf.Sqrt(way.x * way.x + way.y * way.y);
        Vector3 first = start + (length > DragThreshold ? way * (DragThreshold / length) : way);
        for (int i = 0; i <= DragSteps; i++)
        {
            // The end is taken again at each step: the camera may move under the drag.
            ScreenPoint(to, out end);
            Vector3 at = i == 0 ? first : first + (end - first) * ((float)i / DragSteps);
            device.Touch(true, at);
            if (ui)
            {
                // Over the UI object at the end; on the way over the world (no UI object), or
                // over the screen of the first object when both are UI objects.
                UICamera.Move(at, IsUI(to) ? (i == DragSteps ? to : from) : null);
            }
            Run(TouchFrames);
        }
        if (ui)
        {
            UICamera.Release();
        }
        device.Touch(false, end);
    }

    static bool IsUI(GameObject go)
    {
        return go.GetComponentInParent<UIRoot>() != null;
    }

    // The screen point of an object: its collider's centre (else its position) through the camera
    // that shows it, the UI camera of its UI root or Camera.main. False when there is no camera.
    static bool ScreenPoint(GameObject go, out Vector3 point)
    {
        point = Vector3.zero;
        Collider col = go.GetComponent<Collider>();
        Vector3 centre = col != null ? col.bounds.center : go.transform.position;
        UIRoot root = go.GetComponentInParent<UIRoot>();
        UICamera uiCamera = root != null ? root.GetComponentInChildren<UICamera>() : null;
        Camera cam = root != null ? (uiCamera != null ? uiCamera.cachedCamera : UICamera.currentCamera) : Camera.main;
        if (cam == null)
        {
            return false;
        }
        point = cam.WorldToScreenPoint(centre);
        return true;
    }

    // Null when the object's screen point is in front of its camera and on the screen, else why not.
    static string OnScreen(GameObject go, out Vector3 point)
    {
        if (!ScreenPoint(go, out point))
        {
            return "no camera shows " + go.name;
        }
        if (point.z < 0f || point.x < 0f || point.y < 0f || point.x >= Screen.width || point.y >= Screen.height)
        {
            return string.Format("{0} is off the screen, at ({1:0}, {2:0})", go.name, point.x, point.y);
        }
        return null;
    }

    // Null when a tap at the world object's screen point hits it: its collider is on, it is on the
    // screen, and it is the nearest collider on the camera's ray there (of the game's touch target,
    // while one is set: the game's input passes over the others). Else why not.
    static string TapPoint(GameObject go, out Vector3 point)
    {
        point = Vector3.zero;
        Collider col = go.GetComponent<Collider>();
        if (col == null || !col.enabled)
        {
            return "no collider on " + go.name;
        }
        string problem = OnScreen(go, out point);
        if (problem != null)
        {
            return problem;
        }
        Ray ray = Camera.main.ScreenPointToRay(point);
        RaycastHit nearest = default(RaycastHit);
        GameObject target = ManagerBase<InputManager>.Instance.GetTouchTarget();
        foreach (RaycastHit hit in Physics.RaycastAll(ray.origin, ray.direction, float.PositiveInfinity, ~0))
        {
            if (target != null && !hit.collider.transform.IsChildOf(target.transform))
            {
                continue;
            }
            if (nearest.collider == null || hit.distance < nearest.distance)
            {
                nearest = hit;
            }
        }
        if (nearest.collider != col)
        {
            return go.name + " is behind " + (nearest.collider != null ? nearest.collider.name : "nothing");
        }
        return null;
    }

    // A path of active object names from a root object, separated by '/'.
    static GameObject Find(string path)
    {
        string[] names = path.Trim('/').Split('/');
        // Root objects' names repeat too (pieces of furniture): "Name#2" as below.
        string first = names[0];
        int nth = 0;
        int hash = first.LastIndexOf('#');
        if (hash > 0 && int.TryParse(first.Substring(hash + 1), out nth))
        {
            first = first.Substring(0, hash);
        }
        foreach (GameObject root in EngineLoop.RootObjects())
        {
            if (root.name != first || !root.activeInHierarchy || --nth > 0)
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

    // Names may repeat among siblings, so every match is tried; "Name#2" takes only the second
    // active sibling of that name.
    static GameObject FindBelow(GameObject go, string[] names, int index)
    {
        if (index == names.Length)
        {
            return go;
        }
        string name = names[index];
        int nth = 0;
        int hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth))
        {
            name = name.Substring(0, hash);
        }
        foreach (Transform child in go.transform)
        {
            if (child.name == name && child.gameObject.activeInHierarchy && --nth <= 0)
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
        UIToggle toggle = go.GetComponent<UIToggle>();
        if (toggle != null)
        {
            sb.Append(toggle.value ? " [on]" : " [off]");
        }
        UIProgressBar bar = go.GetComponent<UIProgressBar>();
        if (bar != null)
        {
            sb.Append(" [bar ").Append(bar.value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)).Append(']');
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
        if (go.activeInHierarchy && go.GetComponent<Collider>() != null && !IsUI(go) && TapPoint(go, out _) == null)
        {
            sb.Append(" [tap]");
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
