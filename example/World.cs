// The host's part: the objects that Unity's GameScene and the game's prefabs would hold, wired as the
// inspector wires them, with blank placeholder art (named sprites, clips, meshes and buildings).
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds every object the game expects from the editor: a set of inactive templates once per
/// launch, and from them a fresh GameScene each time that scene is built.
/// </summary>
public static class World
{
    // Bays lie this far either side of the road's centre line; the grounds begin past them.
    public const float BAY_X = 0.98795f;
    /// <summary>
    /// Each ground is 2 wide and centred at GROUND_EDGE + 1 = 2.5 from the centre line, so its
    /// inner face lies at 1.5, past the bays at BAY_X.
    /// </summary>
    const float GROUND_EDGE = 1.5f;

    /// <summary>
    /// Parent of all templates; it is inactive, so nothing under it is active in the hierarchy and
    /// none of it counts as on screen for a click.
    /// </summary>
    static Transform prefabs;
    /// <summary>
    /// Set by BuildPrefabs on each Launch and read by every BuildScene call afterwards, so
    /// BuildScene needs it set first.
    /// </summary>
    static Prefabs fab;

    class Prefabs
    {
        public List<GameObject> cars = new List<GameObject>(), parked = new List<GameObject>(), sideEnds = new List<GameObject>();
        public List<List<GameObject>> buildings = new List<List<GameObject>>();
        public List<Sprite> carSprites, cardBgs, citySprites;
        public Sprite grey, empty;
        public List<AudioClip> clips;
        public GameObject police, twoGrid, parkingObj, arrowSign, drivePs, gdpr, selectedCard, carCard, effectImg, maskCanvas;
        public GameObject startTip, parkingTip, winACar, winNCars, garage, shop, setting;
    }

    // Builds the prefabs once a launch and registers GameScene, then loads it.
    public static void Launch()
    {
        var holder = new GameObject("Prefabs");
        // The holder is made inactive before any template is parented to it, and kept across scene
        // loads, so the templates outlive each reload of GameScene.
        holder.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(holder);
        prefabs = holder.transform;
        fab = BuildPrefabs();
        // Registering BuildScene lets a later load of GameScene rebuild it; the direct call that
        // follows is the first load.
        SceneManager.Register("GameScene", BuildScene);
        BuildScene();
    }

    static GameObject Go(string name, Transform parent, Vector3 pos = default, params Type[] types)
    {
        // A RectTransform has to be given to the constructor to replace the plain Transform, so it
        // is filtered out of the components added later; pos is set as the local position after
        // parenting without keeping world position.
        var g = types.Contains(typeof(RectTransform)) ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = pos;
        foreach (Type t in types.Where(t => t != typeof(RectTransform))) g.AddComponent(t);
        return g;
    }

    /// <summary>
    /// Every UI object gets a RectTransform; x and y are local to the parent, so 0 and -600 put an
    /// object 600 below its parent's origin.
    /// </summary>
    static GameObject Ui(string name, Transform parent, float x = 0, float y = 0, params Type[] types) =>
        Go(name, parent, new Vector3(x, y), new[] { typeof(RectTransform) }.Concat(types).ToArray());

    static Image Img(string name, Transform parent, float x = 0, float y = 0) => Ui(name, parent, x, y, typeof(Image)).GetComponent<Image>();

    static TextMeshProUGUI Tmp(string name, Transform parent, string text, float x = 0, float y = 0)
    {
        var t = Ui(name, parent, x, y, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    // A button with its label; which script method it calls is in the README's list of clicks.
    static GameObject Btn(string name, Transform parent, string label, float x = 0, float y = 0)
    {
        GameObject b = Ui(name, parent, x, y, typeof(Image), typeof(Button));
        Tmp("Label", b.transform, label);
        return b;
    }

    /// <summary>
    /// A copy made with Instantiate is named with a (Clone) suffix, the form that click-table
    /// entries such as GarageCanvas(Clone)/BackButton expect of a copied canvas.
    /// </summary>
    static GameObject Canvas(string name, Transform parent) => Ui(name, parent, 0, 0, typeof(Canvas));

    /// <summary>
    /// Sprites("car", 24) gives car0 to car23; only their names tell them apart.
    /// </summary>
    static List<Sprite> Sprites(string prefix, int n) => Enumerable.Range(0, n).Select(i => new Sprite { name = prefix + i }).ToList();

    static Prefabs BuildPrefabs()
    {
        var p = new Prefabs();
        var table = (AllCarsInfo)Resources.Load("Table/allcars");
        // Three friction materials, 0, 0.6 and 2, are shared by every car template.
        var fri0 = new PhysicMaterial { name = "fri_0", dynamicFriction = 0 };
        var friX = new PhysicMaterial { name = "fri_x", dynamicFriction = 0.6f };
        var fri1 = new PhysicMaterial { name = "fri_1", dynamicFriction = 2f };
        foreach (AllCarsInfo.Param row in table.sheets[0].list)
        {
            // One drivable car and one parked car are built per row of the table's first sheet;
            // modelIndex counts from 1, i from 0.
            int i = row.modelIndex - 1;
            // Size grows with the row's scale: scale 5 gives radius 0.2 + 0.1 = 0.3 and length 0.8
            // + 0.5 = 1.3.
            float r = 0.2f + 0.02f * row.scale, len = 0.8f + 0.1f * row.scale;

            GameObject car = Go("Car" + i, prefabs, default, typeof(MeshFilter), typeof(Rigidbody), typeof(CapsuleCollider));
            car.GetComponent<Rigidbody>().mass = 0.8f;
            var cap = car.GetComponent<CapsuleCollider>();
            // Direction 2 lays the capsule along z, and centring it at height r puts its lowest
            // point at y 0.
            cap.direction = 2;
            cap.radius = r;
            cap.height = len;
            cap.center = new Vector3(0, r, 0);
            var role = car.AddComponent<MyCarRole>();
            role.modelIndex = i;
            role.rigidBody = car.GetComponent<Rigidbody>();
            role.capColliders = new List<CapsuleCollider> { cap };
            role.phyMate_fri_0 = fri0;
            role.phyMate_fri_x = friX;
            role.phyMate_fri_1 = fri1;
            role.wheels = new List<MyWheel>();
            for (int w = 0; w < 4; w++)
            {
                // Even wheels sit at -r, odd at +r; wheels 0 and 1 are in front at 0.35 of the
                // length, 2 and 3 behind, so a length of 1.3 puts them at z 0.455 and -0.455.
                var wheel = Go("Wheel" + w, car.transform, new Vector3(w % 2 == 0 ? -r : r, 0.05f, w < 2 ? len * 0.35f : -len * 0.35f), typeof(TrailRenderer));
                role.wheels.Add(wheel.AddComponent<MyWheel>());
            }
            p.cars.Add(car);

            GameObject parked = Go("Parked" + i, prefabs, default, typeof(MeshFilter), typeof(Rigidbody));
            parked.tag = PreManager.OTHER_CAR;
            // The parked copy is a box the capsule's size, 2r wide and tall and len long.
            Box(parked, new Vector3(r * 2, r * 2, len));
            parked.AddComponent<ParkingVehicleModel>().rb = parked.GetComponent<Rigidbody>();
            p.parked.Add(parked);
        }

        p.police = Go("PoliceCar", prefabs, default, typeof(Rigidbody));
        // The police car is turned 180 degrees about y, so it faces negative z.
        p.police.transform.localRotation = Quaternion.Euler(0, 180, 0);
        p.police.GetComponent<Rigidbody>().mass = 0.8f;
        Box(p.police, new Vector3(0.5f, 0.5f, 1));
        p.police.AddComponent<MyPoliceCar>().rb = p.police.GetComponent<Rigidbody>();

        p.twoGrid = Go("Bus", prefabs, default, typeof(MeshFilter), typeof(Rigidbody));
        p.twoGrid.tag = PreManager.OTHER_CAR;
        Box(p.twoGrid, new Vector3(0.55f, 0.6f, 0.85f));
        p.twoGrid.AddComponent<ParkingVehicleModel>();
        for (int i = 0; i < 2; i++)
        {
            // Two road-side ends, a planter and a hydrant, share one box size and one tag.
            GameObject end = Go(i == 0 ? "Planter" : "Hydrant", prefabs);
            end.tag = PreManager.ROAD_SIDE_END;
            Box(end, new Vector3(0.5f, 0.4f, 0.4f));
            p.sideEnds.Add(end);
        }
        string[] cities = { "London", "Tokyo", "Cairo", "NewYork", "HongKong" };
        foreach (string city in cities)
        {
            // Five cities, two blocks each; BuildScene hands them out by this order to scene_0 to
            // scene_4, and citySprites follows the same order.
            p.buildings.Add(Enumerable.Range(1, 2).Select(i => Go(city + " block " + i, prefabs, default, typeof(MeshFilter))).ToList());
        }

        p.parkingObj = Go("ParkingObj", prefabs);
        var po = p.parkingObj.AddComponent<ParkingObj>();
        po.boundParkCube = Go("BoundParkCube", p.parkingObj.transform, default, typeof(ParkingBound));
        po.parkingTwoFab = p.twoGrid;

        p.arrowSign = Go("ArrowSign", prefabs);
        p.arrowSign.tag = PreManager.ARROW_SIGN;
        // The sign's trigger reaches a grid back from the bay's centre, where the tip stops the car.
        Box(p.arrowSign, new Vector3(1, 1, 2)).isTrigger = true;

        p.drivePs = Go("DriveSmoke", prefabs, default, typeof(ParticleSystem), typeof(AutoDestroyPs), typeof(CFX_Demo_RandomDir));
        p.drivePs.GetComponent<ParticleSystem>().duration = 0.3f;

        p.carSprites = Sprites("car", 24);
        // Card backgrounds in the order common, rare, epic.
        p.cardBgs = new List<Sprite> { new Sprite { name = "common" }, new Sprite { name = "rare" }, new Sprite { name = "epic" } };
        p.citySprites = cities.Select(c => new Sprite { name = c }).ToList();
        p.grey = new Sprite { name = "grey" };
        p.empty = new Sprite { name = "empty" };
        // 29 clips, sound0 to sound28, all in the one list SoundManager gets.
        p.clips = Enumerable.Range(0, 29).Select(i => new AudioClip { name = "sound" + i }).ToList();

        p.gdpr = Canvas("GDPRCanvas", prefabs);
        GameObject panel = Ui("Panel", p.gdpr.transform);
        Tmp("Text", panel.transform, "We and our ad partners use data to show ads. See our privacy policy.");
        Btn("Accept", panel.transform, "accept", 0, -300);
        // Accept is the name the click table lists for GRPD.closeGPDRPanel.
        p.gdpr.AddComponent<GRPD>().GPDRPanel = panel;

        p.selectedCard = SelectedCard(prefabs);
        // The effect template is built before CarCard, which keeps a reference to it; the selected
        // card and car card likewise have to exist before WinACar, WinNCarsCanvas and Garage read
        // them from p.
        p.effectImg = Ui("EffectImg", prefabs);
        for (int i = 0; i < 3; i++) Img("Star" + i, p.effectImg.transform);
        p.effectImg.AddComponent<EffectCardImg>();
        p.carCard = CarCard(p);
        p.maskCanvas = Canvas("MaskCanvas", prefabs);
        p.maskCanvas.AddComponent<MaskCanvas>().maskImage = Img("MaskImage", p.maskCanvas.transform);

        p.startTip = StartTip();
        p.parkingTip = Canvas("ParkingTipCanvas", prefabs);
        var tip = p.parkingTip.AddComponent<ParkingTipCanvas>();
        tip.bgPanel = Img("BgPanel", p.parkingTip.transform).gameObject;
        tip.textMesh = Tmp("Text", p.parkingTip.transform, "Hold to park");
        p.winACar = WinACar(p);
        p.winNCars = Canvas("WinNCarsCanvas", prefabs);
        // Tap is a direct child of the canvas, so a copy of this canvas gives the path
        // WinNCarsCanvas(Clone)/Tap that the click table looks for.
        Btn("Tap", p.winNCars.transform, "tap");
        var wn = p.winNCars.AddComponent<WinNCarsCanvas>();
        wn.selectedCarCardFab = p.selectedCard;
        wn.cardFab = p.carCard;
        wn.getBtn = Btn("GetButton", p.winNCars.transform, "get it", 0, -700);
        p.garage = Garage(p);
        p.shop = Shop();
        p.setting = Setting();
        return p;
    }

    static GameObject SelectedCard(Transform parent)
    {
        GameObject card = Ui("SelectedCarCard", parent, 0, 0, typeof(Image));
        // The Vector3 size is converted to a Vector2, dropping z: a card 400 by 520.
        card.GetComponent<RectTransform>().sizeDelta = new Vector3(400, 520);
        var s = card.AddComponent<SelectedCarCard>();
        s.bgImg = card.GetComponent<Image>();
        s.carImg = Img("CarImg", card.transform, 0, 80);
        // Three size and three speed grids in a row at x -60, -20 and 20.
        s.sizeGrids = Enumerable.Range(0, 3).Select(i => Img("Size" + i, card.transform, -60 + i * 40, -100).gameObject).ToList();
        s.speedGrids = Enumerable.Range(0, 3).Select(i => Img("Speed" + i, card.transform, -60 + i * 40, -140).gameObject).ToList();
        s.nameText = Tmp("Name", card.transform, "", 0, 220);
        s.typeText = Tmp("Type", card.transform, "", 0, 180);
        s.earnNumText = Tmp("Earn", card.transform, "", 0, -190);
        s.earnNumAddText = Tmp("EarnAdd", card.transform, "", 100, -190);
        s.newImg = Img("New", card.transform, 150, 230).gameObject;
        s.numText = Tmp("Num", card.transform, "", 0, -230);
        s.earnExtraText = Tmp("EarnExtra", card.transform, "", 0, -250);
        return card;
    }

    static GameObject CarCard(Prefabs p)
    {
        // The Button sits on the card's root, which is why the click table lists "" for
        // MyCarCard.onClick: the card itself must be on screen.
        GameObject card = Ui("CarCard", prefabs, 0, 0, typeof(Button));
        var c = card.AddComponent<MyCarCard>();
        c.button = card.GetComponent<Button>();
        c.cardContent = Ui("Content", card.transform);
        c.bgImage = Img("Bg", c.cardContent.transform);
        c.bgImage.GetComponent<RectTransform>().sizeDelta = new Vector3(200, 260);
        c.carImg = Img("CarImg", c.cardContent.transform, 0, 30);
        c.earnText = Tmp("EarnLabel", c.cardContent.transform, "earn", 0, -80);
        c.earnNumText = Tmp("EarnNum", c.cardContent.transform, "", 0, -110);
        // CarId uses the legacy Text component, unlike the card's other labels; Show lists both
        // kinds.
        c.carIdText = Ui("CarId", c.cardContent.transform, 0, 0, typeof(Text)).GetComponent<Text>();
        c.newImg = Img("New", c.cardContent.transform, 80, 110).gameObject;
        c.numText = Tmp("Num", c.cardContent.transform, "", 0, 110);
        c.effectImgFab = p.effectImg;
        return card;
    }

    static GameObject StartTip()
    {
        GameObject root = Canvas("StartTipCanvas", prefabs);
        var s = root.AddComponent<StartTipCanvas>();
        Tmp("Text", root.transform, "Hold to park, release to stop", 0, 300);
        s.circleImg = Img("Circle", root.transform, 0, -200).gameObject;
        s.carObj = Img("Car", root.transform, -200, -200).gameObject;
        s.dObj = Ui("Bay", root.transform, 200, -200);
        s.getItBtn = Btn("GetIt", root.transform, "got it", 0, -500);
        return root;
    }

    static GameObject WinACar(Prefabs p)
    {
        GameObject root = Canvas("WinACarCanvas", prefabs);
        var w = root.AddComponent<WinACarCanvas>();
        Tmp("Title", root.transform, "win a car", 0, 800);
        w.topCarsObj = Ui("TopCars", root.transform, 0, 400);
        w.bottomCarsObj = Ui("BottomCars", root.transform, 0, 150);
        w.goalCarObjFirst = Ui("GoalCarFirst", root.transform, 0, 300);
        w.goalCarObj = Ui("GoalCar", root.transform, 0, 500);
        w.goalCarObj.transform.localScale = new Vector3(150, 150, 150);
        w.goalCarParent = Ui("GoalCarParent", root.transform);
        // Stop and claim share one position; the click table tells them apart by name, and
        // OnScreen by which of them is active.
        w.stopBtn = Btn("StopButton", root.transform, "stop", 0, -600);
        w.getItBtn = Btn("GetItButton", root.transform, "claim", 0, -600);
        w.effectImgObj = Ui("EffectImg", root.transform, 0, 500);
        for (int i = 0; i < 3; i++) Img("Star" + i, w.effectImgObj.transform);
        w.selectCarCardParent = Ui("SelectedCardParent", root.transform, 0, -100);
        w.selectedCarCardFab = p.selectedCard;
        w.watchAdWinACarBtn = Btn("WatchAdButton", root.transform, "spin again (ad)", 0, -750);
        return root;
    }

    static GameObject Garage(Prefabs p)
    {
        GameObject root = Canvas("GarageCanvas", prefabs);
        var g = root.AddComponent<GarageCanvas>();
        g.carCardFab = p.carCard;
        g.topCarsContentObj = Ui("TopCars", root.transform, 0, 700);
        g.topCarCardContentObj = Ui("TopContent", g.topCarsContentObj.transform);
        g.garageScrollViewObj = Ui("ScrollView", root.transform, 0, -200);
        g.cardSContentObj = Ui("Content", g.garageScrollViewObj.transform);
        GameObject show = Ui("SelectedCarShowPanel", root.transform);
        g.selectCarShowPanel = show.AddComponent<SelectedCarShowPanel>();
        // The show panel holds its own copy of the selected card template, made here, whereas
        // WinACarCanvas and WinNCarsCanvas get the template itself.
        g.selectCarShowPanel.selectedCarCard = UnityEngine.Object.Instantiate(p.selectedCard, show.transform).GetComponent<SelectedCarCard>();
        // The guide: a mask that takes the shape of the card to move, under it a dark overlay drawn
        // everywhere but there, and a hand below it.
        g.maskImage = Img("GuideMask", root.transform);
        g.maskImage.gameObject.AddComponent<Hole>();
        GameObject dark = Ui("Dark", g.maskImage.transform, 0, 0, typeof(HoleImage));
        // RemoveMask sits on the mask, so the "" entry for RemoveMask.removeHoleMask needs the
        // mask itself on screen.
        g.maskImage.gameObject.AddComponent<RemoveMask>().holeImage = dark.GetComponent<HoleImage>();
        g.handObj = Img("Hand", root.transform).gameObject;
        g.handObj.GetComponent<RectTransform>().sizeDelta = new Vector3(100, 100);
        GameObject news = Ui("ShowNewCardPanel", root.transform);
        g.showNewCardPanel = news.AddComponent<ShowNewCardPanel>();
        g.showNewCardPanel.lightCarBg = Img("LightBg", news.transform).gameObject;
        g.showNewCardPanel.cardShowObj = Ui("CardShow", news.transform);
        // The new-card panel starts inactive.
        news.SetActive(false);
        // The back button is kept by no script field; it is reached only by its path in the click
        // table.
        Btn("BackButton", root.transform, "back", -400, 850);
        return root;
    }

    static GameObject Shop()
    {
        GameObject root = Canvas("ShopCanvas", prefabs);
        var s = root.AddComponent<ShopCanvas>();
        // The countdown background is an image and a button at once, at the same height as the
        // claim button.
        GameObject countBg = Ui("TimeCountBg", root.transform, 0, 500, typeof(Image), typeof(Button));
        s.timeCountBgBtn = countBg.GetComponent<Button>();
        s.timeText = Ui("TimeText", countBg.transform, 0, 0, typeof(Text)).GetComponent<Text>();
        s.claimBtn = Btn("ClaimButton", root.transform, "claim 3 free cards", 0, 500);
        Btn("BestOffer", root.transform, "25 cards", 0, 200);
        Btn("Bundle", root.transform, "75 cards", 0, 0);
        // NoAds also exists on the settings canvas; the click table tells the two apart by canvas
        // prefix.
        Btn("NoAds", root.transform, "no ads", 0, -200);
        s.buyedObj = Tmp("Bought", root.transform, "bought", 200, -200).gameObject;
        Btn("BackButton", root.transform, "back", -400, 850);
        return root;
    }

    static GameObject Setting()
    {
        GameObject root = Canvas("SettingCanvas", prefabs);
        var s = root.AddComponent<Setting>();
        s.shakeLeft = Img("ShakeLeft", root.transform, -100, 200).gameObject;
        s.shakeRight = Img("ShakeRight", root.transform, 100, 200).gameObject;
        s.shakeText = Tmp("ShakeText", root.transform, "", 0, 250);
        s.soundLeft = Img("SoundLeft", root.transform, -100, 0).gameObject;
        s.soundRight = Img("SoundRight", root.transform, 100, 0).gameObject;
        s.soundText = Tmp("SoundText", root.transform, "", 0, 50);
        Btn("Policy", root.transform, "privacy policy", 0, -200);
        Btn("NoAds", root.transform, "no ads", 0, -350);
        Btn("Close", root.transform, "close", 300, 500);
        return root;
    }

    // GameScene as Unity would load it: the persistent managers (their duplicates remove
    // themselves), then the street, the car, the effects and the canvases.
    static void BuildScene()
    {
        GameObject managers = Go("GameManager", null);
        // The manager object stays inactive while its references are filled and is activated at
        // the end, so its scripts' Awake runs only once every field is set; GSdk, SoundManager and
        // World below follow the same pattern.
        managers.SetActive(false);
        var gm = managers.AddComponent<GameManager>();
        gm.iapManager = managers.AddComponent<IAPManager>();
        gm.GDPRFab = fab.gdpr;
        gm.carModelFabs = fab.cars;
        gm.oneGridObjFabs = fab.parked;
        gm.sideEndObjFabs = fab.sideEnds;
        gm.twoGridObjFabs = new List<GameObject> { fab.twoGrid };
        gm.policeCarFab = fab.police;
        gm.carCardSprites = fab.carSprites;
        gm.carCardBgSprites = fab.cardBgs;
        gm.greyCardBgSprite = fab.grey;
        gm.emptyCarSprite = fab.empty;
        // No mesh model templates are given: the list is empty.
        gm.carMeshModelFabs = new List<GameObject>();
        gm.arrowSignFab = fab.arrowSign;
        gm.maskCanvasFab = fab.maskCanvas;
        gm.drivePsFab = fab.drivePs;
        gm.selectCardFab = fab.selectedCard;
        gm.scene_0_buildings = fab.buildings[0];
        gm.scene_1_buildings = fab.buildings[1];
        gm.scene_2_buildings = fab.buildings[2];
        gm.scene_3_buildings = fab.buildings[3];
        gm.scene_4_buildings = fab.buildings[4];
        gm.citySprites = fab.citySprites;
        managers.SetActive(true);

        GameObject sdk = Go("GSdk", null);
        sdk.SetActive(false);
        sdk.AddComponent<GSdk>();
        sdk.SetActive(true);

        GameObject sound = Go("SoundManager", null, default, typeof(AudioSource));
        sound.SetActive(false);
        var sm = sound.AddComponent<SoundManager>();
        sm.clips = fab.clips;
        sm.audioSource = sound.GetComponent<AudioSource>();
        sound.SetActive(true);

        GameObject world = Go("World", null);
        world.SetActive(false);
        Transform w = world.transform;

        // Renamed so the instance drops the (Clone) suffix.
        GameObject police = UnityEngine.Object.Instantiate(fab.police, w);
        police.name = "PoliceCar";

        GameObject sceneObj = Go("GameScene", w, default, typeof(Animator));
        var scene = sceneObj.AddComponent<GameScene>();
        // GameScene, GameBoard and the Animator share one object, and GameBoard's ani is that
        // Animator.
        var board = sceneObj.AddComponent<GameBoard>();
        board.ani = sceneObj.GetComponent<Animator>();
        board.myPoliceCar = police.GetComponent<MyPoliceCar>();
        board.recyleCarObjs = new List<GameObject>();
        scene.startTipCanvasFab = fab.startTip;
        scene.winACarCanvasFab = fab.winACar;
        scene.WinNCarsCanvasFab = fab.winNCars;
        scene.garageCanvsaFab = fab.garage;
        scene.shopCanvasFab = fab.shop;
        scene.settingCanvasFab = fab.setting;
        scene.parkingArrowTipCanvasFab = fab.parkingTip;

        // The camera stands 4 up and 4 behind the origin, pitched 40 degrees down.
        board.myCamera = Go("Main Camera", w, new Vector3(0, 4, -4)).AddComponent<MyCamera>();
        board.myCamera.transform.localRotation = Quaternion.Euler(40, 0, 0);
        board.myGround = Go("Ground", w, new Vector3(0, -0.01f, 0), typeof(MeshFilter)).AddComponent<MyGround>();
        // The player's car is a copy of the first car template, renamed Car.
        board.myCar = UnityEngine.Object.Instantiate(fab.cars[0], w).GetComponent<MyCarRole>();
        board.myCar.name = "Car";
        board.determindLeftObj = Checker("DetermindLeft", w, -BAY_X);
        board.determindRightObj = Checker("DetermindRight", w, BAY_X);

        GameObject info = Go("ParkingInfo", w, new Vector3(0, 1, 0));
        info.AddComponent<ParkingInfo>().infoText = Tmp("Text", info.transform, "");
        GameObject ripple = Go("Ripple", w, new Vector3(0, 0.01f, 0));
        board.myRipple = ripple.AddComponent<MyRipple>();
        board.myRipple.ripples = Enumerable.Range(0, 3).Select(i =>
        {
            GameObject ring = Go("Ring" + i, ripple.transform, default, typeof(ParticleSystem), typeof(CFX_AutoRotate));
            ring.GetComponent<ParticleSystem>().playOnAwake = false;
            // Rings last 0.6, 1.2 and 1.8 seconds and do not start on their own.
            ring.GetComponent<ParticleSystem>().duration = 0.6f * (i + 1);
            ring.GetComponent<CFX_AutoRotate>().rotation = new Vector3(0, 90, 0);
            return ring.GetComponent<ParticleSystem>();
        }).ToList();
        board.parkingInfo = info.GetComponent<ParkingInfo>();
        board.parkingPlane = Go("ParkingPlane", w, new Vector3(0, 0.01f, 0), typeof(MeshFilter));
        board.parkingPlane.transform.localScale = new Vector3(0.1f, 1, 0.1f);

        GameObject pss = Go("Pss", w);
        board.myPss = pss.AddComponent<MyPss>();
        board.myPss.startFirePs = Effect("StartFire", pss.transform, "Smoke", typeof(CFX_Demo_Translate));
        // GetChild(0) is the single child Effect creates, the one carrying the motion script.
        board.myPss.startFirePs.transform.GetChild(0).GetComponent<CFX_Demo_Translate>().speed = 1;
        board.myPss.collisionPs = Effect("Collision", pss.transform, "Sparks", typeof(CFX_Demo_RandomDirectionTranslate));
        board.myPss.collisionPs.transform.GetChild(0).GetComponent<CFX_Demo_RandomDirectionTranslate>().speed = 1;

        scene.homeCanvas = Home(w);
        GameObject hud = Canvas("GameUiCanvas", w);
        var ui = hud.AddComponent<GameUiCanvas>();
        ui.progressImg = Img("Progress", hud.transform, 0, 850);
        ui.makeMoneyText = Tmp("Money", hud.transform, "$0", -300, 850);
        ui.carNumText = Tmp("CarNum", hud.transform, "", 300, 850);
        scene.gameUiCanvas = ui;
        // The game's test buttons, in a panel of their own that is always on screen.
        GameObject test = Canvas("TestPanel", w);
        Btn("NextLevel", test.transform, "next level", -300, -900);
        Btn("BackToGame", test.transform, "back to game", 0, -900);
        Btn("Repeat", test.transform, "repeat", 300, -900);

        // The road is built last, and everything under World becomes active together on the next
        // line.
        board.myRoadSegs = Road(w);
        world.SetActive(true);
    }

    static GameObject Checker(string name, Transform parent, float x)
    {
        GameObject checker = Go(name, parent);
        var cubes = checker.AddComponent<DetermindCubes>();
        // The side cube sits between the centre line and the bay: for the left checker x is
        // -BAY_X, so its side cube lands at -0.4.
        float road = Math.Sign(x) * 0.4f;
        // The park cube is tagged PARK_CUBE, the side, head and back cubes BOUND_BOX; head and
        // back lie one unit ahead and behind along z.
        cubes.parkCube = Cube("ParkCube", checker.transform, new Vector3(x, 0, 0), new Vector3(0.5f, 0.4f, 1), PreManager.PARK_CUBE);
        cubes.sideCube = Cube("SideCube", checker.transform, new Vector3(road, 0, 0), new Vector3(0.2f, 0.4f, 1), PreManager.BOUND_BOX);
        cubes.headCube = Cube("HeadCube", checker.transform, new Vector3(x, 0, 1), new Vector3(0.6f, 0.4f, 0.2f), PreManager.BOUND_BOX);
        cubes.backCube = Cube("BackCube", checker.transform, new Vector3(x, 0, -1), new Vector3(0.6f, 0.4f, 0.2f), PreManager.BOUND_BOX);
        return checker;
    }

    static BoundBox Cube(string name, Transform parent, Vector3 pos, Vector3 size, string tag)
    {
        GameObject cube = Go(name, parent, pos);
        cube.tag = tag;
        Box(cube, size).isTrigger = true;
        return cube.AddComponent<BoundBox>();
    }

    // A box collider standing on the object's ground.
    static BoxCollider Box(GameObject g, Vector3 size)
    {
        var box = g.AddComponent<BoxCollider>();
        box.size = size;
        // A 0.4-tall box gets its centre at 0.2, so it spans y 0 to 0.4.
        box.center = new Vector3(0, size.y / 2, 0);
        return box;
    }

    static ParticleSystem Effect(string name, Transform parent, string child, Type childScript)
    {
        GameObject e = Go(name, parent, default, typeof(ParticleSystem), typeof(CFX_AutoDestructShuriken));
        e.GetComponent<ParticleSystem>().duration = 0.4f;
        e.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
        Go(child, e.transform, default, childScript);
        return e.GetComponent<ParticleSystem>();
    }

    static MyRoadSegs Road(Transform parent)
    {
        GameObject roads = Go("RoadSegs", parent);
        // One segment, 22 long, placed at z -5.
        GameObject seg = Go("RoadSeg", roads.transform, new Vector3(0, 0, -5));
        var rs = seg.AddComponent<RoadSeg>();
        rs.roadLength = 22;
        rs.roadsObj = Go("Road", seg.transform, default, typeof(MeshFilter));
        rs.groundsObj = Go("Grounds", seg.transform);
        rs.grounds = rs.groundsObj.AddComponent<Grounds>();
        rs.grounds.parkingGrounds = new List<ParkingGround>();
        foreach (int side in new[] { -1, 1 })
        {
            // Each ground is 29.276 long and centred at local z 14.638, half that length, so it
            // spans 0 to 29.276 in the segment, world z -5 to 24.276, at x of 2.5 or -2.5.
            GameObject ground = Go(side < 0 ? "LeftGround" : "RightGround", rs.groundsObj.transform, new Vector3(side * (GROUND_EDGE + 1), 0, 14.638f));
            Box(ground, new Vector3(2, 0.5f, 29.276f));
            ground.AddComponent<ParkingGround>();
        }
        GameObject sides = Go("ParkingSides", seg.transform);
        rs.parkingSides = sides.AddComponent<ParkingSides>();
        // Both roadsides sit 3.6 into the segment at the bay offset and share the ParkingObj
        // template.
        rs.parkingSides.leftSide = Go("LeftSide", sides.transform, new Vector3(-BAY_X, 0, 3.6f)).AddComponent<RoadSide>();
        rs.parkingSides.rightSide = Go("RightSide", sides.transform, new Vector3(BAY_X, 0, 3.6f)).AddComponent<RoadSide>();
        rs.parkingSides.leftSide.parkObjFab = rs.parkingSides.rightSide.parkObjFab = fab.parkingObj;
        // Added after the segment, so the grounds list their children before the first segment fills.
        var segs = roads.AddComponent<MyRoadSegs>();
        segs.roadSeg = rs;
        segs.parkingRoadSegs = new List<RoadSeg> { rs };
        return segs;
    }

    static HomeCanvas Home(Transform parent)
    {
        GameObject root = Canvas("HomeCanvas", parent);
        var h = root.AddComponent<HomeCanvas>();
        Transform t = root.transform;
        h.bgPanel = Img("BgPanel", t).gameObject;
        GameObject city = Ui("CityPanel", t, 0, 500);
        var cp = city.AddComponent<CityPanel>();
        cp.cityImage = Img("CityImage", city.transform);
        cp.effectImg = Img("EffectImg", city.transform).gameObject;
        cp.shadowImg = Img("ShadowImg", city.transform).gameObject;
        cp.levelTextMesh = Tmp("Level", city.transform, "", 0, 150);
        cp.needEarnTextMesh = Tmp("NeedEarn", city.transform, "", 0, -100);
        cp.parkNumTextMesh = Tmp("ParkNum", city.transform, "", 0, -150);
        h.cityPanel = cp;
        GameObject earn = Ui("EarnProgress", t, 0, 200);
        h.earnProgress = earn.AddComponent<EarnProgress>();
        h.earnProgress.progressImg = Img("Bar", earn.transform);
        h.earnProgress.progressText = Tmp("Text", earn.transform, "");
        h.homeBottomObj = Ui("HomeBottom", t, 0, -600);
        // tapText holds the TapToPlay button object.
        h.tapText = Btn("TapToPlay", h.homeBottomObj.transform, "tap to play", 0, 200);
        Btn("ShopButton", h.homeBottomObj.transform, "shop", -300, 0);
        Btn("GarageButton", h.homeBottomObj.transform, "garage", 0, 0);
        Btn("SettingButton", h.homeBottomObj.transform, "settings", 300, 0);
        h.continueProgressObj = Ui("ContinueProgress", t, 0, 0);
        h.continueImg = Img("ContinueImg", h.continueProgressObj.transform);
        h.watchAddContinueCarNumText = Tmp("CarNum", h.continueProgressObj.transform, "");
        // WinACarButton and WatchAdWinACarButton occupy the same spot, y -300, each listed in the
        // click table for its own method.
        h.winACarBtn = Btn("WinACarButton", t, "win a car", 0, -300);
        h.tryAaginBtn = Btn("TryAgainButton", t, "try again", 0, -500);
        h.noAdsBtn = Btn("NoAdsButton", t, "no ads", 300, -500);
        h.carMeshObj = Go("CarMesh", t, new Vector3(0, -100, 0), typeof(MeshFilter));
        // The showcase camera orbits the car mesh, placed 100 below the canvas origin.
        Go("ShowcaseCamera", t, new Vector3(0, 0, -300), typeof(CFX_Demo_RotateCamera)).GetComponent<CFX_Demo_RotateCamera>().rotationCenter = h.carMeshObj.transform;
        h.watchAdWinACarBtn = Btn("WatchAdWinACarButton", t, "win a car (ad)", 0, -300);
        h.continuePanel = Ui("ContinuePanel", t, 0, -300);
        // The continue button lives inside the continue panel, so while the panel is inactive
        // OnScreen fails for it.
        Btn("ContinueButton", h.continuePanel.transform, "continue (ad)", 0, 0);
        h.noThankBtn = Btn("NoThanks", h.continuePanel.transform, "no thanks", 0, -200);
        h.watchAdWinACarBtnSide = Btn("WatchAdWinACarSide", t, "free car (ad)", 400, 0);
        h.shopTipObj = Tmp("ShopTip", h.homeBottomObj.transform, "free cards!", -300, 100).gameObject;
        return h;
    }
}
