// The host's part: the scenes ARCommentary, ARGyro and ARNormal with the objects and inspector
// fields that their scripts read, and the build's resources as blank placeholders.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR.iOS;

public static partial class Host
{
    /// <summary>
    /// Creates a named object in the active scene, optionally under a parent, and sets its active
    /// flag; the types go to the GameObject constructor. Because the parent setter keeps the world
    /// position, a child made here stays at the world origin rather than at its parent's offset.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true, params Type[] types)
    {
        var go = new GameObject(name, types);
        if (parent != null) go.transform.parent = parent.transform;
        // An object made inactive here (Dialog, ArriveTip, Portal) is skipped by Engine.Frame, so
        // its scripts get no OnEnable, Start or Update until something activates it.
        go.SetActive(active);
        return go;
    }

    static Text MakeText(string name, GameObject parent) { return Make(name, parent).AddComponent<Text>(); }

    /// <summary>
    /// A 1x1 texture named after its resource path, so ScreenText prints that path wherever the
    /// texture is shown.
    /// </summary>
    static Texture2D Blank(string name) { return new Texture2D(1, 1) { name = name }; }

    /// <summary>
    /// Registers the object under a resource path and hands it back, so a caller can build,
    /// register and keep it in one expression.
    /// </summary>
    static GameObject Asset(string path, GameObject go)
    {
        Resources.Register(path, go);
        return go;
    }

    static GameObject ArrowPart(GameObject go)
    {
        // The ArrowModelControl's render array holds the renderer added to the same object, so the
        // control drives that object's own renderer.
        go.AddComponent<ArrowModelControl>().render = new Renderer[] { go.AddComponent<MeshRenderer>() };
        return go;
    }

    static void RegisterAssets()
    {
        // Four sprite resources, each an object with a SpriteRenderer whose sprite covers the
        // whole 1x1 blank texture named after the path.
        foreach (var path in new[] { "Sprite/Pause1.0", "Sprite/Play1.0", "Sprite/ViewImage_Select", "Sprite/ViewImage_Nomal" })
        {
            Asset(path, new GameObject(path)).AddComponent<SpriteRenderer>().sprite = Sprite.Create(Blank(path), new Rect(0, 0, 1, 1), new Vector2());
        }
        // Boy and Girl models: the root carries ModelCtrl, an Animator and a renderer, and a child
        // of the same name carries the Facemodle that ModelCtrl.Face points to.
        foreach (var sex in new[] { "Boy", "Girl" })
        {
            var model = new GameObject(sex);
            var ctrl = model.AddComponent<ModelCtrl>();
            model.AddComponent<Animator>();
            model.AddComponent<MeshRenderer>();
            var face = Make(sex, model);
            ctrl.Face = face.AddComponent<Facemodle>();
            face.AddComponent<MeshRenderer>();
            // The face's 0.3 box is the only collider on a model, so a ray cast can hit a model
            // only through its face.
            face.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
            Asset("Model/" + sex, model);
            // Face textures per sex: talk frames 0 to 11 and idle frames 0 and 1 only, registered
            // as textures rather than as objects.
            for (int i = 0; i < 12; i++)
            {
                if (i < 2) Resources.Register("Faceimage/" + sex + "/idle/" + i, Blank("Faceimage/" + sex + "/idle/" + i));
                Resources.Register("Faceimage/" + sex + "/talk/" + i, Blank("Faceimage/" + sex + "/talk/" + i));
            }
        }
        // The card is kept in a static field; Start checks it for null, so scenes and resources
        // are registered on the first Start only and later calls just reload ARCommentary.
        card = new GameObject("Card");
        card.AddComponent<Image>();
        var plan = card.AddComponent<ViewPlanControl>();
        plan.txt = MakeText("Name", card);
        plan.distTxt = MakeText("Dist", card);
        plan.img = Make("Picture", card).AddComponent<Image>();
        Asset("Prefab/Card", card);
        // The label prefab mirrors the card, with Name, Dist and Picture children wired into a
        // LabelControl instead of a ViewPlanControl.
        label = new GameObject("Label");
        var lc = label.AddComponent<LabelControl>();
        lc.txt = MakeText("Name", label);
        lc.dist = MakeText("Dist", label);
        lc.img = Make("Picture", label).AddComponent<Image>();
        Asset("Prefab/Label", label);
        // The radar dot prefab is an empty object with nothing but its transform.
        dot = Asset("Prefab/Dot", new GameObject("Dot"));
        arrow = Asset("Prefab/Arrow", ArrowPart(new GameObject("ArrowBody")));
        // Layer 8 on the plane prefab is what BuildNormal turns into ARKitLogic.CreateLay, and
        // FocusSquare casts against the layer of whatever prefab InitializePlanePrefab was given.
        plane = new GameObject("ARPlane");
        plane.layer = 8;
        // A box 1 wide, 0.01 high and 1 deep; UnityARAnchorManager scales its copies by the
        // plane's extent in x and z, so the command "plane 0 -1 2 3 4" gives a 3 by 4 floor patch
        // centred at (0, -1, 2).
        plane.AddComponent<BoxCollider>().size = new Vector3(1, 0.01f, 1);
        Asset("Prefab/ARPlane", plane);
    }

    /// <summary>
    /// Each scene makes its own CommInterface and hands it the whitelist address, which Main may
    /// have replaced from the --whitelist argument.
    /// </summary>
    static CommInterface MakeComm()
    {
        var comm = Make("CommInterface").AddComponent<CommInterface>();
        comm.whitelistUrl = whitelistUrl;
        return comm;
    }

    /// <summary>
    /// The play UI and the CommInterface are set to reference each other, and the PlayIcon image is
    /// exposed through Playimage for callers to share.
    /// </summary>
    static UIPlayer MakePlayUI(CommInterface comm, GameObject parent)
    {
        var playUI = Make("PlayUI", parent).AddComponent<UIPlayer>();
        playUI.Playimage = Make("PlayIcon", playUI.gameObject).AddComponent<Image>();
        playUI.comm = comm;
        comm.uiPlayer = playUI;
        return playUI;
    }

    /// <summary>
    /// The commentary scene: the camera's CompAndGyroControl, the radar, the card view, the UI
    /// canvas, the location list and the arrows are all wired to one CommInterface.
    /// </summary>
    static void BuildCommentary()
    {
        var cam = Make("Main Camera");
        cam.AddComponent<Camera>();
        var gyro = cam.AddComponent<CompAndGyroControl>();
        var comm = MakeComm();
        comm.tip = Make("Tip");
        comm.dlg = Make("Dialog", null, false);
        comm.showInfo = true;

        var radar = comm.radarControl = Make("Radar").AddComponent<RadarControl>();
        // The radar and the camera's gyro control share one RadarMap object, so both act on the
        // same map.
        radar.map = gyro.map = Make("RadarMap", radar.gameObject);
        radar.pref = dot;

        var view = comm.viewControl = Make("ViewControl").AddComponent<ViewMapControl>();
        // The view control sits 120 units along +z, the direction the camera, built with no
        // rotation, looks.
        view.transform.position = new Vector3(0, 0, 120);
        view.map = Make("ViewMap");
        view.pref = card;
        view.cam = cam;

        var canvas = Make("UICanvas");
        var home = canvas.AddComponent<UIHomeCtrl>();
        // CamImage is built with a RectTransform, unlike the other UI objects here, which get a
        // plain Transform.
        var camImage = Make("CamImage", canvas, true, typeof(RectTransform)).AddComponent<Image>();
        var device = Make("CamDevice", canvas).AddComponent<STCamDeviceIOS>();
        device.img = camImage;
        device.gameObject.AddComponent<CanvasScaler>();
        Make("BGCamera", device.gameObject).AddComponent<Camera>();
        home.comm = comm;
        home.STCamDevice = device;
        home.effectImagie = camImage;
        // The two materials carry only names, which ScreenText prints when an Image uses them.
        home.scanm = new Material { name = "Scan" };
        home.uim = new Material { name = "UI" };
        home.uiEffect = Make("UIEffect", canvas);
        home.ViewObj = view.map;
        home.viewBtnList = Make("ViewBtnList", canvas);

        home.uiMain = Make("UIMain", canvas);
        var main = home.uiMain.AddComponent<UIMain>();
        main.ArrvieTIP = Make("ArriveTip", home.uiMain, false);
        main.comm = comm;
        var playUI = MakePlayUI(comm, home.uiMain);
        // The main UI and the view control point at the same PlayUI object.
        main.playUI = view.playui = playUI.gameObject;
        main.Playimage = playUI.Playimage;

        var leader = home.uiLeader = Make("UILeader", canvas).AddComponent<UILeader>();
        leader.comm = comm;
        leader.Time = MakeText("Time", leader.gameObject);
        leader.Distance = MakeText("Distance", leader.gameObject);
        leader.ArrvieTime = MakeText("ArriveTime", leader.gameObject);
        leader.PointDistance = MakeText("PointDistance", leader.gameObject);
        leader.PointDirection = MakeText("PointDirection", leader.gameObject);

        // The location list gets the label prefab and ListContent, which sits under ViewBtnList,
        // as its list object.
        var list = comm.loclistControl = Make("LocationList").AddComponent<LocationListControl>();
        list.pref = label;
        list.listObj = Make("ListContent", home.viewBtnList);

        var arrows = comm.arrControl = Make("Arrows").AddComponent<ArrowControl>();
        home.LeadObj = arrows.gameObject;
        arrows.comm = comm;
        arrows.parent = Make("ArrowParent");
        arrows.cam = cam.GetComponent<Camera>();
        // Base and tail arrows are made in the scene, each with its own ArrowModelControl and
        // renderer.
        arrows.baseArr = ArrowPart(Make("BaseArr", arrows.gameObject));
        arrows.tailArr = ArrowPart(Make("TailArr", arrows.gameObject));
        arrows.pref = arrow;
        arrows.size = 20;
    }

    /// <summary>
    /// The gyro scene: ARGyro on the camera with its own CommInterface, a centre object, and an
    /// arrow whose mesh is a child of Arr.
    /// </summary>
    static void BuildGyro()
    {
        var cam = Make("Main Camera");
        cam.AddComponent<Camera>();
        var gyro = cam.AddComponent<ARGyro>();
        gyro.comm = MakeComm();
        gyro.CenterObj = Make("CenterObj");
        gyro.Arr = Make("Arr");
        gyro.ArrMesh = Make("Arrow", gyro.Arr);
        gyro.ArrMesh.AddComponent<MeshRenderer>();
        // With no parent, the PlayUI here is a root object of the scene.
        MakePlayUI(gyro.comm, null);
    }

    static void BuildNormal()
    {
        var cam = Make("Main Camera");
        cam.AddComponent<Camera>();
        // The phone looks at the floor ahead, 30 degrees down.
        cam.transform.eulerAngles = new Vector3(30, 0, 0);
        // The plain AR scene: ARKitLogic on the camera, the focus square with its finding, found
        // and text children, and the plane prefab.
        var logic = cam.AddComponent<ARKitLogic>();
        logic.comm = MakeComm();
        logic.cam = cam;
        logic.hit = Make("FocusSquare").AddComponent<FocusSquare>();
        logic.hit.findingSquare = Make("FindingSquare", logic.hit.gameObject);
        logic.hit.foundSquare = Make("FoundSquare", logic.hit.gameObject);
        logic.hit.foundtext = Make("FoundText", logic.hit.gameObject);
        logic.ARkitPlane = plane;
        // The portal starts inactive.
        logic.effectPlane = Make("Portal", null, false);
        // Taken from the plane prefab's layer, so the mask is 1 << 8 = 256 and follows the prefab
        // if its layer changes.
        logic.CreateLay = 1 << plane.layer;
        logic.OBJ = Make("OBJ");
        logic.smokeEffect = Make("Smoke").AddComponent<ParticleSystem>();
        logic.ARUI = Make("ARUI");
        logic.CreateModUI = Make("CreateModUI");
        logic.Tiptext = MakeText("TipText", null);
        Make("ARKitUI").AddComponent<UIARKit>();
        MakePlayUI(logic.comm, null);
        // A root object named Arrow that holds only a MeshRenderer.
        Make("Arrow").AddComponent<MeshRenderer>();
    }
}
