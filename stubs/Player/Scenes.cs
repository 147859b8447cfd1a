// Not an engine API: the host builds in code the objects that the game's scenes hold (the scene
// files are not here). Each scene's root objects are built inactive, their fields linked, then
// switched on, so that Awake finds its serialized fields set, as after a scene load.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
    // Called by SceneManager when a scene loads.
    public static void Build(string sceneName)
    {
        switch (sceneName)
        {
            case SceneHelper.FrontendMenuScene:
                BuildFrontendMenu();
                break;
            case SceneHelper.DownloadScene:
                BuildDownload();
                break;
            case SceneHelper.AvatarScene:
                BuildAvatar();
                break;
            case SceneHelper.TownScene:
                BuildTown(sceneName);
                break;
            default:
                Debug.LogError("The host has no scene named " + sceneName);
                break;
        }
    }

    static GameObject Obj(string name, GameObject parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        foreach (Type t in components)
        {
            ViewLoader.InitSerialized(go.AddComponent(t));
        }
        return go;
    }

    // The UI root of a scene with its camera, built inactive.
    static GameObject UIRootObject(out GameObject camera)
    {
        GameObject root = new GameObject("UI Root");
        root.SetActive(false);
        root.AddComponent<UIRoot>();
        camera = Obj("Camera", root, typeof(Camera));
        Camera cam = camera.GetComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 1f;
        camera.AddComponent<UICamera>();
        return root;
    }

    static GameObject Label(string name, GameObject parent, string text)
    {
        GameObject go = Obj(name, parent, typeof(UILabel));
        go.GetComponent<UILabel>().text = text;
        return go;
    }

    // An input field: a UIInput with its label and a collider to take the tap.
    static GameObject Input(string name, GameObject parent)
    {
        GameObject go = Obj(name, parent, typeof(BoxCollider), typeof(UIInput));
        GameObject label = Label("Label", go, "");
        go.GetComponent<UIInput>().label = label.GetComponent<UILabel>();
        return go;
    }

    static GameObject Button(string name, GameObject parent, string text, MonoBehaviour target, string method)
    {
        GameObject go = Obj(name, parent, typeof(BoxCollider), typeof(UISprite), typeof(UIButton));
        Label("Label", go, text);
        if (target != null)
        {
            go.GetComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
        }
        return go;
    }

    // The first scene: FrontendSceneMain and what its fields point at, under the UI root.
    public static void BuildFrontendMenu()
    {
        GameObject root = UIRootObject(out GameObject camera);
        GameObject main = Obj("FrontendSceneMain", root);
        FrontendSceneMain fsm = main.AddComponent<FrontendSceneMain>();
        ViewLoader.InitSerialized(fsm);

        fsm.background = Obj("Background", camera, typeof(UITexture));
        fsm.title = Obj("Title", camera, typeof(UITexture));
        fsm.title.SetActive(false);

        GameObject progressView = Obj("ProgressView", camera);
        GameObject progress = Obj("Progress", progressView, typeof(UIProgressBar));
        Label("Label", progress, "");
        Label("StartUp", progress, "");
        fsm.progressView = progressView.transform;

        fsm.version = Label("Version", camera, "").transform;
        fsm.userID = Label("UserID", camera, "");

        GameObject inputID = Obj("InputID", camera);
        Input("Input", inputID);
        fsm.inputID = inputID.transform;

        GameObject inputUrl = Obj("InputUrl", camera);
        Input("Input", inputUrl);
        fsm.inputUrl = inputUrl.transform;

        GameObject inputTesterCode = Obj("InputTesterCode", camera);
        GameObject codeInput = Input("Input", inputTesterCode);
        codeInput.GetComponent<UIInput>().characterLimit = 8;
        codeInput.GetComponent<UIInput>().onSubmit.Add(new EventDelegate(fsm, "OnSubmitTesterCode"));
        codeInput.GetComponent<UIInput>().onChange.Add(new EventDelegate(fsm, "OnChangeTesterCode"));
        GameObject submit = Button("Submit", inputTesterCode, "OK", fsm, "OnSubmitTesterCode");
        TButtonEnabler enabler = inputTesterCode.AddComponent<TButtonEnabler>();
        ViewLoader.InitSerialized(enabler);
        enabler.target = submit;
        Button("ActivationCode", inputTesterCode, "Activation code", fsm, "OnClickActivationCode");
        fsm.inputTesterCode = inputTesterCode.transform;

        fsm.csButton = Button("CSButton", camera, "Customer support", fsm, "OnClickCSInquire").transform;

        root.SetActive(true);
    }

    // The download scene: DownloadSceneMain and its download screen (the view "DownloadScreen").
    public static void BuildDownload()
    {
        GameObject root = UIRootObject(out GameObject camera);
        GameObject main = Obj("DownloadSceneMain", root);
        DownloadSceneMain dsm = main.AddComponent<DownloadSceneMain>();
        GameObject prefab = Resources.Load<GameObject>("Scenes/DownloadScreen");
        if (prefab != null)
        {
            GameObject screen = NGUITools.AddChild(camera, prefab);
            screen.name = "DownloadScreen";
            dsm.downloadScreen = screen.GetComponent<DownloadScreen>();
        }
        else
        {
            Debug.LogError("No view Scenes/DownloadScreen");
        }
        root.SetActive(true);
    }

    // The avatar scene: AvatarSceneMain with its camera, light and avatar maker (the maker's own
    // screen is not built: the path to the town does not go through it for an existing avatar).
    public static void BuildAvatar()
    {
        GameObject root = UIRootObject(out GameObject camera);
        GameObject main = Obj("AvatarSceneMain", root);
        AvatarSceneMain asm = main.AddComponent<AvatarSceneMain>();
        ViewLoader.InitSerialized(asm);
        asm.camera = Obj("Main Camera", main, typeof(Camera)).GetComponent<Camera>();
        asm.light = Obj("Light", main, typeof(Light)).GetComponent<Light>();
        asm.makeoverHandler = Obj("AvatarMaker", main, typeof(AvatarMaker)).GetComponent<AvatarMaker>();
        root.SetActive(true);
    }

    // The town: TownSceneMain under a UI root, and the world of the town: the root "World" object
    // with WorldScene and its links (cameras, environment, ground, ground decoration and the
    // groups that world objects are spawned under). GameMain outlives scene loads and is made by
    // GameManager.
    public static void BuildTown(string sceneName)
    {
        GameObject world = new GameObject("World");
        world.SetActive(false);
        WorldScene ws = world.AddComponent<WorldScene>();
        ViewLoader.InitSerialized(ws);
        ws.EnvironmentController = world.AddComponent<EnvironmentController>();
        ViewLoader.InitSerialized(ws.EnvironmentController);
        GameObject mainCamera = Obj("Main Camera", world, typeof(Camera));
        mainCamera.tag = "MainCamera";
        ws.MainCamera = mainCamera.GetComponent<Camera>();
        ws.CameraController = mainCamera.AddComponent<CameraController>();
        ViewLoader.InitSerialized(ws.CameraController);
        ws.TownCamera = Obj("Town Camera", world, typeof(Camera)).GetComponent<Camera>();
        ws.Ground = Obj("Ground", world, typeof(Ground));
        ws.GroundDeco = Obj("GroundDeco", world, typeof(GroundDeco));
        ws.FXGroup = Obj("FXGroup", world);
        ws.WildGroup = Obj("WildGroup", world);
        ws.AnimalGroup = Obj("AnimalGroup", world);
        ws.FieldSlot = Obj("FieldSlot", world);

        GameObject root = UIRootObject(out GameObject camera);
        Obj("TownSceneMain", root, typeof(TownSceneMain));
        world.SetActive(true);
        root.SetActive(true);
    }
}
