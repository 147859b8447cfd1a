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

    // The root "World" object, inactive until the scene is built, with WorldScene and its
    // environment controller.
    static WorldScene WorldObject(out GameObject world)
    {
        world = new GameObject("World");
        world.SetActive(false);
        WorldScene ws = world.AddComponent<WorldScene>();
        ViewLoader.InitSerialized(ws);
        ws.EnvironmentController = world.AddComponent<EnvironmentController>();
        ViewLoader.InitSerialized(ws.EnvironmentController);
        return ws;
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

    // The avatar scene: AvatarSceneMain with its camera, light and the avatar maker's screen (the
    // view "Scenes/AvatarMaker"), and the world object with the camera controller that the scene
    // applies its camera preset to.
    public static void BuildAvatar()
    {
        WorldScene ws = WorldObject(out GameObject world);
        GameObject root = UIRootObject(out GameObject camera);
        GameObject main = Obj("AvatarSceneMain", root);
        AvatarSceneMain asm = main.AddComponent<AvatarSceneMain>();
        ViewLoader.InitSerialized(asm);
        asm.camera = Obj("Main Camera", main, typeof(Camera), typeof(PlayerCamera)).GetComponent<Camera>();
        // The camera on the character (a drag over it turns it).
        asm.camera.tag = "MainCamera";
        ws.CameraController = asm.camera.gameObject.AddComponent<CameraController>();
        ViewLoader.InitSerialized(ws.CameraController);
        asm.light = Obj("Light", main, typeof(Light)).GetComponent<Light>();
        GameObject prefab = Resources.Load<GameObject>("Scenes/AvatarMaker");
        GameObject maker = NGUITools.AddChild(camera, prefab);
        maker.name = "AvatarMaker";
        asm.makeoverHandler = maker.GetComponent<AvatarMaker>();
        world.SetActive(true);
        root.SetActive(true);
    }

    // The town: TownSceneMain under a UI root, and the world of the town: the root "World" object
    // with WorldScene and its links (cameras, environment, ground, ground decoration and the
    // groups that world objects are spawned under), the NPCs' paths and spawn points, and the slot
    // markers. GameMain outlives scene loads and is made by GameManager.
    public static void BuildTown(string sceneName)
    {
        WorldScene ws = WorldObject(out GameObject world);
        GameObject mainCamera = Obj("Main Camera", world, typeof(Camera), typeof(PlayerCamera));
        mainCamera.tag = "MainCamera";
        ws.MainCamera = mainCamera.GetComponent<Camera>();
        ws.CameraController = mainCamera.AddComponent<CameraController>();
        ViewLoader.InitSerialized(ws.CameraController);
        ws.TownCamera = Obj("Town Camera", world, typeof(Camera), typeof(PlayerCamera)).GetComponent<Camera>();
        ws.Ground = BuildGround(world);
        ws.GroundDeco = Obj("GroundDeco", world, typeof(GroundDeco));
        // The trees that close the uptown (the railroad crossing lesson clears them) and the left
        // town.
        GroundDeco groundDeco = ws.GroundDeco.GetComponent<GroundDeco>();
        groundDeco.uptownTrees = Place("UptownTrees", ws.GroundDeco, -26, -32);
        groundDeco.leftTownTrees = Place("LeftTownTrees", ws.GroundDeco, -50, 0);
        ws.FXGroup = Obj("FXGroup", world);
        ws.WildGroup = Obj("WildGroup", world);
        ws.AnimalGroup = Obj("AnimalGroup", world);
        ws.FieldSlot = Obj("FieldSlot", world);
        BuildSlots(ws.FieldSlot);

        // NPCManager reads the paths under "Waypoints": "<group>_<id>", its points as children.
        // The tutorials send Wiz (2001) and Pierre (1053) home on their "fixed" paths.
        GameObject waypoints = Obj("Waypoints", world);
        Place("0", Obj("fixed_2001", waypoints), 4, 2);
        Place("0", Obj("fixed_1053", waypoints), -4, 2);
        // The quest givers of the residents' part, the mayor (15001) and the baker (15002).
        Place("0", Obj("fixed_15001", waypoints), 6, 6);
        Place("0", Obj("fixed_15002", waypoints), -6, 6);
        // The residents walk beside their spots while at work: the farmer (15003, at grade A
        // 15004) and the beekeeper (15005).
        Place("0", Obj("fixed_15003", waypoints), 0, -4);
        Place("0", Obj("fixed_15004", waypoints), 0, -4);
        Place("0", Obj("fixed_15005", waypoints), 3, -4);
        // A spawn point that DialogManager looks for by name (the train station is another).
        Place("TalkTree", world, 2, 10);

        GameObject root = UIRootObject(out _);
        Obj("TownSceneMain", root, typeof(TownSceneMain));
        // The scene's objects wake in the town scene (Gacha and FameStatue stay enabled only there).
        GameManager.SetCurrentSceneType(SceneType.TownIdle);
        world.SetActive(true);
        root.SetActive(true);
    }

    // An object standing on the grid cell (x, z) of the outdoor map. The grid's cells are one unit,
    // a cell's logic position is the world (x, z), and the ground is at height 0.
    static GameObject Place(string name, GameObject parent, int x, int z, params Type[] components)
    {
        GameObject go = Obj(name, parent, components);
        go.transform.position = new Vector3(x, 0f, z);
        return go;
    }

    // A world object that a touch can hit: on the layer "Touchable", with a box collider of the
    // given size standing on the ground, and a blank model.
    static GameObject Touchable(string name, GameObject parent, int x, int z, Vector3 size, params Type[] components)
    {
        GameObject go = Place(name, parent, x, z, components);
        go.layer = LayerMask.NameToLayer("Touchable");
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, size.y * 0.5f, 0f);
        box.size = size;
        Obj("Model", go);
        return go;
    }

    // The ground: a collider over the outdoor grid (cells -64 to 63 both ways) with its top at
    // height 0, on the layer "Ground" that the ground raycasts look for, and the fixed objects of
    // the town that Ground links.
    static GameObject BuildGround(GameObject world)
    {
        GameObject go = Obj("Ground", world, typeof(Ground));
        go.layer = LayerMask.NameToLayer("Ground");
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(-0.5f, -0.5f, -0.5f);
        box.size = new Vector3(128f, 1f, 128f);
        Ground ground = go.GetComponent<Ground>();
        Vector3 small = new Vector3(2f, 2f, 2f);
        Vector3 large = new Vector3(4f, 4f, 4f);

        // The pond's water is its child "WaterCollider", caught fish come up at the spawn point.
        ground.pond = Touchable("Pond", go, -8, 6, small, typeof(Pond), typeof(PondActionSelect), typeof(Identity)).GetComponent<Pond>();
        GameObject water = Place("WaterCollider", ground.pond.gameObject, -8, 6);
        water.layer = LayerMask.NameToLayer("Water");
        BoxCollider waterBox = water.AddComponent<BoxCollider>();
        waterBox.center = new Vector3(0f, -0.5f, 0f);
        waterBox.size = new Vector3(6f, 1f, 4f);
        ground.pond.pondFishSpawnPoint = Place("FishSpawnPoint", ground.pond.gameObject, -8, 4).transform;

        // A tap on the balloon collects a delivered order's reward: it stands within the board
        // (whose taps are the board's) until it flies off with an order.
        ground.hotAirBalloon = Touchable("HotAirBalloon", go, 6, 8, small * 0.75f, typeof(HotAirBalloon)).GetComponent<HotAirBalloon>();
        ground.orderBoard = Touchable("OrderBoard", go, 6, 8, small, typeof(OrderBoard)).GetComponent<OrderBoard>();
        ground.orderBoard.hotAirBalloon = ground.hotAirBalloon;

        // The pot shows its child "Broken" below the level that opens the boat orders, else
        // "Unbroken" with the boats' notes and dragons (none here).
        ground.deliveryPot = Touchable("DeliveryPot", go, 10, -4, small, typeof(DeliveryPot), typeof(DragonBoatActionSelect), typeof(Identity)).GetComponent<DeliveryPot>();
        ground.deliveryPot.broken = Obj("Broken", ground.deliveryPot.gameObject).transform;
        ground.deliveryPot.unbroken = Obj("Unbroken", ground.deliveryPot.gameObject, typeof(DeliveryPotUnbroken)).transform;
        // A note and a dragon for each of the two boats of the Boat table.
        DeliveryPotUnbroken unbroken = ground.deliveryPot.unbroken.GetComponent<DeliveryPotUnbroken>();
        unbroken.papers = new List<Transform> { Obj("Paper1", unbroken.gameObject, typeof(Animation)).transform, Obj("Paper2", unbroken.gameObject, typeof(Animation)).transform };
        unbroken.dragons = new List<Transform> { Obj("Dragon1", unbroken.gameObject).transform, Obj("Dragon2", unbroken.gameObject).transform };
        foreach (Transform dragon in unbroken.dragons)
        {
            // Its clips (a 2 s ready and 4 s start to leave, a 4 s end to land, whose rider stands at
            // its points) and its idle.
            GameObject model = Obj("Model", dragon.gameObject, typeof(Animation), typeof(TraitDeliveryDragon));
            model.GetComponent<Animation>().animations = new[] { new AnimationClip { name = "ready01", length = 2f }, new AnimationClip { name = "start", length = 4f },
                new AnimationClip { name = "end", length = 4f }, new AnimationClip { name = "idle01", length = 1f, wrapMode = WrapMode.Loop } };
            Obj("start_Point", model);
            Obj("end_Point", model);
        }
        // Its model tells its locator whether it is on the screen.
        ground.deliveryPot.transform.Find("Model").gameObject.AddComponent<TraitVisibility>();

        ground.fishguideBook = Touchable("FishGuidebook", go, -4, 9, small, typeof(FishGuidebook), typeof(FishGuidebookActionSelect), typeof(Identity)).GetComponent<FishGuidebook>();
        // The gacha's bird appears on its child "NestSocket"; its action opens the gacha board.
        ground.gacha = Touchable("Gacha", go, -10, -6, small, typeof(Gacha), typeof(CueBirdNest), typeof(GachaActionSelect)).GetComponent<Gacha>();
        Obj("NestSocket", ground.gacha.gameObject);
        ground.callDweller = Touchable("CallDweller", go, 3, -8, small, typeof(CallDweller)).GetComponent<CallDweller>();
        // Its model tells its locator whether it is on the screen.
        ground.callDweller.transform.Find("Model").gameObject.AddComponent<TraitVisibility>();
        // The statue's model is its first child, replaced as the fame rank changes.
        ground.fameStatue = Touchable("FameStatue", go, 0, 12, small, typeof(FameStatue)).GetComponent<FameStatue>();
        // The station (also the spawn point "TrainStation") lays its child "Railroad" at a level.
        ground.trainStation = Touchable("TrainStation", go, 4, -14, large, typeof(TrainStation)).GetComponent<TrainStation>();
        Obj("Railroad", ground.trainStation.gameObject);
        // The road shop's action opens its stall.
        ground.roadShop = Touchable("RoadShop", go, 12, 4, large, typeof(Identity), typeof(RoadShopActionSelect));
        // The dock marks a raft box it can fill with its locator, its model telling whether it is on the screen.
        ground.dock = Touchable("Dock", go, -14, 0, large, typeof(Dock), typeof(RaftActionSelect), typeof(Identity));
        ground.dock.transform.Find("Model").gameObject.AddComponent<TraitVisibility>();
        // The sea and the river, where a float is cast (the action FloatThrow with its habitat).
        Touchable("Sea", go, -14, 8, small, typeof(FishingActionFloatThrow), typeof(Identity)).GetComponent<FishingActionFloatThrow>().habitat = QuavaRix.Blueprint.FishHabitat.Sea;
        Touchable("River", go, -2, -3, small, typeof(FishingActionFloatThrow), typeof(Identity)).GetComponent<FishingActionFloatThrow>().habitat = QuavaRix.Blueprint.FishHabitat.River;
        return go;
    }

    // The slot markers under World/FieldSlot that ConfigureTownJob collects: a FieldSlot for each
    // record of the FieldSlot table (sites, beach spots for shellfish, ...), placed in rows south
    // of the town's centre, and four AnimalSlots where wild animals may stand (far enough south-east
    // of the delivery pot that a wandering animal never goes behind it). Each has a flat collider
    // on the ground and a blank model.
    static void BuildSlots(GameObject parent)
    {
        int i = 0;
        foreach (int slotIndex in new SortedSet<int>(BlueprintStorage.Instance.Tables.FieldSlot.Records.Keys))
        {
            FieldSlot slot = Marker("FieldSlot_" + slotIndex, parent, -21 + 6 * (i % 8), -14 - 6 * (i / 8), typeof(FieldSlot)).GetComponent<FieldSlot>();
            slot.slotIndex = slotIndex;
            slot.direction = QuavaRix.Blueprint.Direction.South;
            i++;
        }
        for (int a = 0; a < 4; a++)
        {
            Marker("AnimalSlot_" + (a + 1), parent, 14 + 4 * (a % 2), -10 - 4 * (a / 2), typeof(AnimalSlot)).GetComponent<AnimalSlot>().slotIndex = a + 1;
        }
    }

    static GameObject Marker(string name, GameObject parent, int x, int z, Type component)
    {
        GameObject go = Place(name, parent, x, z, component);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, 0.05f, 0f);
        box.size = new Vector3(1f, 0.1f, 1f);
        Obj("Model", go);
        return go;
    }
}
