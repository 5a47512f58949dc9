// The start's scene: what Unity's scene file holds, built in code from the game's classes and its data files
// (src/Resources). Buttons that the scene would wire in the inspector are wired to the public methods the code offers.
using System;
using System.Linq;
using DalraVo.Crosspromotion;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Host hands Build to the runtime as the scene builder, so the scene is rebuilt from scratch on
/// each load. crossPromotionUrl has to be set before then.
/// </summary>
public static class Scene
{
    /// <summary>
    /// When left null, the cross-promotion config keeps the ROOT_URL from its data file.
    /// </summary>
    public static string crossPromotionUrl;

    #region Builders
    /// <summary>
    /// Only objects with a parent get a RectTransform, added before parenting, so UI pieces have
    /// anchoredPosition. Root objects keep a plain Transform. SetParent with false keeps local
    /// values, and the active flag is applied last.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) { go.AddComponent<RectTransform>(); go.transform.SetParent(parent, false); }
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Go(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// Each button gets an Image. Without an onClick argument, the scene adds no listener, and any
    /// listener must come from the component the button is handed to.
    /// </summary>
    static Button Btn(string name, Transform parent, UnityAction onClick = null, bool active = true)
    {
        var b = Add<Button>(name, parent, active);
        b.gameObject.AddComponent<Image>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static TextMeshProUGUI Label(string name, Transform parent, string text = "")
    {
        var t = Add<TextMeshProUGUI>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>
    /// A 4 by 4 texture filled with one colour, turned into a sprite centred on its middle. It is
    /// used for ship, pad and skin-back images.
    /// </summary>
    static Sprite Blank(string name, Color color)
    {
        var tex = new Texture2D(4, 4) { name = name };
        for (int x = 0; x < 4; x++) for (int y = 0; y < 4; y++) tex.SetPixel(x, y, color);
        return Sprite.Create(tex, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// FromJsonOverwrite fills the existing object, so fields absent from the JSON keep their
    /// current values.
    /// </summary>
    static T Load<T>(string resource, T target)
    {
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>(resource).text, target);
        return target;
    }

    /// <summary>
    /// The titled panel is what Show reaches through title.transform.parent.
    /// </summary>
    static UIMessage Message(string name, Transform parent)
    {
        var panel = Go(name, parent).transform;
        return new UIMessage { title = Label("Title", panel), description = Label("Description", panel) };
    }

    /// <summary>
    /// The object name is the type plus "Canvas", so UICanvasType.Loading gives "LoadingCanvas".
    /// isSelected follows the starting active state.
    /// </summary>
    static T Canvas<T>(UICanvasType type, Transform root, bool active = false) where T : UICanvas
    {
        var c = Add<T>(type + "Canvas", root, active);
        c.type = type;
        c.isSelected = active;
        return c;
    }
    #endregion

    /// <summary>Builds every object of the scene; the engine runs their Awakes once all are built.</summary>
    public static void Build()
    {
        #region Managers
        // Created first so that its Start, which opens the first canvas, runs before the others.
        var ui = Go("UI").AddComponent<UICanvasController>();

        var values = Go("Values").AddComponent<Values>();
        Load("values", values);

        var gmObject = Go("GameManager");
        var gm = gmObject.AddComponent<GameManager>();
        gmObject.AddComponent<AdManager>();
        // Each ship type gets a generated sprite in its shipColor, and the same texture serves as
        // its shareable image.
        gm.ShipStore = Load("shipStore", ScriptableObject.CreateInstance<ShipStore>());
        foreach (var type in gm.ShipStore.shipTypes)
        {
            type.shipSprite = Blank(type.name, type.shipColor);
            type.shareableShip = type.shipSprite.texture;
        }
        gm.secondsUntilScreeonshotButtonPopsUp = 5;
        gm.deltaXForScreenShotbutton = 200;
        gm.StaticPadImage = Blank("StaticPad", Color.white);
        gm.DynamicPadImage = Blank("DynamicPad", Color.gray);
        Go("ScreenshotCapture").AddComponent<CaptureScreenshot>();

        Go("FormationBuilder").AddComponent<FormationBuilder>();
        var camObject = Go("MainCamera");
        gm.cam = camObject.AddComponent<Camera>();
        gm.cam.orthographicSize = 10;
        // The camera sits 10 units back on z and follows both axes. Its target is set once the
        // player fleet exists.
        var cam = camObject.AddComponent<FollowingCamera>();
        cam.offset = new Vector3(0, 0, -10);
        cam.follow_x = cam.follow_y = true;

        var shipSpace = Go("ShipSpace").AddComponent<ShipSpace>();
        shipSpace.defaultMat = new Material { name = "Ship" };
        shipSpace.ship = ShipPrefab();
        var bs = Go("BulletSpace").AddComponent<BulletSpace>();
        // The bullet prefab is tagged and given a trigger circle of radius 0.2.
        bs.bullet = Runtime.MakePrefab(Go("Bullet"));
        bs.bullet.tag = "Bullet";
        bs.bullet.AddComponent<BulletIndicator>();
        bs.bullet.AddComponent<CircleCollider2D>().isTrigger = true;
        bs.bullet.GetComponent<CircleCollider2D>().radius = 0.2f;
        gm.bs = bs;
        var afs = Go("AIFleetSpace").AddComponent<AIFleetSpace>();
        // AI fleets use Perception as their pivot component, which AIFleet casts its pivot to when
        // steering.
        afs.aiFleet = Runtime.MakePrefab(Fleet<AIFleet, Perception>("AIFleet").gameObject);
        gm.afs = afs;
        var astroids = Go("AstroidSpace").AddComponent<AstroidSpace>();
        astroids.astroid = Runtime.MakePrefab(Go("Astroid"));
        astroids.astroid.tag = "Astroid";
        astroids.astroid.AddComponent<SpriteRenderer>();
        astroids.astroid.AddComponent<CircleCollider2D>();
        gm.astroidSpace = astroids;

        Go("Utils").AddComponent<Utils>();
        // On an object of its own that stays active, so skins unlocked off the skins screen are selected too.
        var collection = Go("SkinCollection").AddComponent<SkinCollection>();
        var events = Go("UIEvents").AddComponent<MimeMex.UIEventManager>();
        // The canvases come after the managers, whose Awakes they need.
        var root = Go("Canvas").transform;
        values.canvasScaler = root.gameObject.AddComponent<CanvasScaler>();
        // The test panel comes before the handler, which hands it the advertising id in its Awake.
        CrossTestPanel(root);
        var cross = Go("CrossPromotion").AddComponent<CrossPromotionHandler>();
        cross.config = Load("crossPromotionConfig", ScriptableObject.CreateInstance<CrossPromotionConfig>());
        // The served URL replaces the configured root only when one was set.
        cross.config.ROOT_URL = crossPromotionUrl ?? cross.config.ROOT_URL;
        Go("Test").AddComponent<Test>().test = Add<Image>("TestImage", root);
        #endregion

        #region Player fleet
        var player = Fleet<PlayerFleet, Pivot>("PlayerFleet");
        gm.playerFleet = player;
        // Child 2 is the formation handler, given Fleet's child order, so the camera follows the
        // fleet's formation.
        cam.player = player.transform.GetChild(2).gameObject;
        #endregion

        #region Canvases
        var first = Go("FirstCanvas", root);
        ui.firstCanvas = first;
        Btn("Play", first.transform, () => MainMenuScreen.Instance.StartGame());

        var main = Go("MainCanvas", root);
        ui.mainCanvas = main;
        var mainMenu = main.AddComponent<MainMenuScreen>();
        mainMenu.screenAnim = main.AddComponent<Animator>();
        var m = main.transform;
        // The single-play panel starts active and the multiple-play panel hidden. Both offer a
        // button that starts the game, while StartBigger gets no listener here.
        player.singlePlay = Go("SinglePlay", m);
        Btn("Play", player.singlePlay.transform, () => MainMenuScreen.Instance.StartGame());
        player.multiplePlay = Go("MultiplePlay", m, false);
        player.startBiggerButton = Btn("StartBigger", player.multiplePlay.transform);
        Btn("PlayNormal", player.multiplePlay.transform, () => MainMenuScreen.Instance.StartGame());
        Btn("Skins", m, () => UICanvasController.instance.OpenSkinCanvas());
        Btn("SwitchPad", m, () => GameManager.instance.SwitchPad());
        gm.switchPadText = Label("SwitchPadText", m);
        gm.switchPadImage = Add<Image>("SwitchPadImage", m);
        Btn("Share", m, () => Utils.instance.ShareGame());
        Btn("Rate", m, () => Utils.instance.OpenRatePage());
        Btn("Reload", m, () => events.Reload());
        var name = Add<InputField>("PlayerName", m);
        // The field shows the stored name and writes edits back on end-edit, which Host's "type
        // PlayerName ..." relies on.
        name.text = gm.PlayerName;
        name.onEndEdit.AddListener(text => GameManager.instance.PlayerName = text);
        gm.lastScoreText = Label("LastScore", m); gm.bestScoreText = Label("BestScore", m);
        gm.lastKillText = Label("LastKills", m); gm.bestKillText = Label("BestKills", m);
        gm.lastShipsDestroyedText = Label("LastShipsDestroyed", m); gm.bestShipsDestroyedText = Label("BestShipsDestroyed", m);
        gm.lastFleetSizeText = Label("LastFleetSize", m); gm.bestFleetSizeText = Label("BestFleetSize", m);
        gm.lastSurvivalTimeText = Label("LastSurvivalTime", m); gm.bestSurvivalTimeText = Label("BestSurvivalTime", m);
        // BeAFan sits on a root object of its own, while its four buttons live on the main canvas.
        var fan = Go("BeAFan").AddComponent<BeAFan>();
        fan.beAFan = Btn("Facebook", m, () => Utils.instance.OpenFacebookPage());
        fan.followOnTwitter = Btn("Twitter", m, () => Utils.instance.OpenTwitterPage());
        fan.subscribeUsYoutube = Btn("Youtube", m, () => Utils.instance.OpenYoutubePage());
        fan.followOnInstagram = Btn("Instagram", m, () => Utils.instance.OpenInstagramPage());
        var crossButton = Go("CrossPromotionButton", m).AddComponent<CrossPromotionButton>();
        var crossBtn = Btn("CrossPromo", crossButton.transform);
        ((RectTransform)crossBtn.transform).anchoredPosition = new Vector2(-200, 0);
        // "button" and "appIcon" are non-public fields, so they are set by reflection.
        Set(crossButton, "button", crossBtn);
        Set(crossButton, "appIcon", Add<Image>("AppIcon", crossBtn.transform));

        SkinCanvas(root, gm, ui, player, fan, collection);

        // The congrats canvas starts hidden, and its screen uses the Animator on the same object.
        var congrats = Go("CongratsCanvas", root, false);
        ui.congratsCanvas = congrats;
        congrats.AddComponent<Animator>();
        var cs = congrats.AddComponent<CongratsScreen>();
        cs.screenAnim = congrats.GetComponent<Animator>();
        cs.panel = Go("Panel", congrats.transform);
        cs.skinImage = Add<RawImage>("SkinImage", cs.panel.transform);
        cs.SkinContainer = new[] { Add<Image>("SkinSprite", cs.panel.transform) };
        cs.closeButton = Btn("CongratsClose", cs.panel.transform);
        cs.fbButton = Btn("CongratsFacebook", cs.panel.transform);
        cs.twButton = Btn("CongratsTwitter", cs.panel.transform);

        GameCanvas(root, gm, ui, player, events);

        // The loading and screenshot canvases go through Canvas<T>, so they are named from their
        // type and start hidden and unselected.
        var loading = Canvas<LoadingCanvas>(UICanvasType.Loading, root);
        ui.loadingCanvas = loading.gameObject;
        loading.loadingText = Label("LoadingText", loading.transform);
        var shot = Canvas<ScreenshotCanvas>(UICanvasType.Screenshot, root);
        ui.screenshotCanvas = shot.gameObject;
        shot.screenshotImage = Add<RawImage>("Screenshot", shot.transform);
        shot.backButton = Btn("ScreenshotBack", shot.transform);

        var popups = Go("Popups", root);
        var rate = popups.AddComponent<RatePopup>();
        // The popup object is shared by RatePopup and the canvas controller.
        rate.popup = ui.ratePopUp = Go("RatePopup", popups.transform, false);
        rate.rateButton = Btn("RateNow", rate.popup.transform);
        rate.laterButton = Btn("RateLater", rate.popup.transform);
        rate.closeButton = Btn("RateClose", rate.popup.transform);
        var revive = Add<RevivePopup>("RevivePopup", popups.transform, false);
        revive.gameObject.AddComponent<Animator>();
        revive.WatchAdButton = Btn("ReviveWatchAd", revive.transform);
        revive.CloseButton = Btn("ReviveClose", revive.transform);
        // The revive popup starts hidden and is handed to the player fleet.
        player.RevivePopupScript = revive;
        #endregion
    }

    /// <summary>
    /// Only non-public instance fields are found. A public or misspelled name makes GetField return
    /// null, and SetValue then throws.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    static GameObject ShipPrefab()
    {
        var ship = Runtime.MakePrefab(Go("Ship"));
        ship.tag = "Ship";
        // Ships go on layer 9, tagged "Ship", with a solid circle collider of radius 0.4 beside
        // the body and sprite.
        ship.layer = 9;
        ship.AddComponent<Rigidbody2D>();
        ship.AddComponent<SpriteRenderer>();
        ship.AddComponent<CircleCollider2D>().radius = 0.4f;
        ship.AddComponent<Ship>();
        return ship;
    }

    /// <summary>A fleet: children 0 the ships, 1 the pivot (an AI's perception), 2 the formation handler with its name plate.</summary>
    static F Fleet<F, P>(string name) where F : Fleet where P : Pivot
    {
        var go = Go(name);
        // The order of SetParent calls fixes the child indexes: Ships 0, Pivot 1, FormationHandler
        // 2. AIFleet's respawn and the camera target read children 1 and 2 by index.
        Go("Ships").transform.SetParent(go.transform);
        var pivot = Go("Pivot");
        pivot.tag = "Pivot";
        pivot.transform.SetParent(go.transform);
        pivot.AddComponent<Rigidbody2D>();
        // The pivot's collider is a trigger, and P supplies the pivot behaviour, Perception for AI
        // fleets.
        pivot.AddComponent<CircleCollider2D>().isTrigger = true;
        pivot.AddComponent<P>();
        var fh = Go("FormationHandler");
        fh.transform.SetParent(go.transform);
        fh.AddComponent<FormationHandler>();
        var plate = Go("NamePlate");
        // The name plate has to be the handler's first child, since AIFleet writes the respawned
        // name through GetChild(0). The score plate comes after it.
        plate.transform.SetParent(fh.transform);
        plate.AddComponent<TextMesh>();
        plate.AddComponent<MeshRenderer>();
        var score = Go("ScorePlate");
        score.transform.SetParent(fh.transform);
        // The fleet component is added after its children exist, and its score plate is the
        // world-space TextMeshPro that Show leaves out.
        var fleet = go.AddComponent<F>();
        fleet.scorePlate = score.AddComponent<TextMeshPro>();
        return fleet;
    }

    static void SkinCanvas(Transform root, GameManager gm, UICanvasController ui, PlayerFleet player, BeAFan fan, SkinCollection collection)
    {
        // The skin canvas is built active and selected.
        var canvas = Canvas<UICanvas>(UICanvasType.Skin, root, true);
        ui.skinCanvas = canvas.gameObject;
        var t = canvas.transform;
        var screen = canvas.gameObject.AddComponent<SkinsScreen>();
        screen.screenAnim = canvas.gameObject.AddComponent<Animator>();
        screen.playerFleet = player;
        screen.playButton = Btn("SkinPlay", Go("PlayPanel", t).transform);
        screen.startBiggerPanel = Go("StartBiggerPanel", t, false);
        screen.startButton = Btn("SkinStart", screen.startBiggerPanel.transform);
        screen.skinStartBiggerButton = Btn("SkinStartBigger", screen.startBiggerPanel.transform);
        screen.closeButton = Btn("SkinClose", t);

        var panel = Go("SkinPanel", t).transform;
        collection.skinContainer = Go("SkinList", panel).transform;
        var colors = Go("ColorSelection", t).AddComponent<ColorSelection>();
        colors.ColorBox = Add<Image>("ColorBox", colors.transform);

        var wheel = Add<WheelPopup>("WheelPopup", t, false);
        wheel.SkinImage = Add<Image>("WheelSkin", wheel.transform);
        wheel.WheelAnim = wheel.gameObject.AddComponent<Animator>();

        // One popup, hidden at first, is shared by every condition skin item.
        var reward = Add<RewardedSkinPopup>("RewardedSkinPopup", panel, false);
        var r = reward.transform;
        reward.SkinContainer = new[] { Add<Image>("PopupSkin", r) };
        reward.MessagesPanel = Go("Messages", r, false);
        // The no-video notice is the only label here with fixed text.
        reward.NoVideoMessage = Label("NoVideo", reward.MessagesPanel.transform, "No video available, try again later").gameObject;
        reward.CountdownMessage = Go("CountdownMessage", reward.MessagesPanel.transform);
        reward.Countdown = Label("Countdown", reward.CountdownMessage.transform);
        reward.ConditionRemaining = Label("PopupCondition", r);
        reward.WatchAdButton = Btn("PopupWatchAd", r, null, false);
        reward.CloseButton = Btn("PopupClose", r);

        var types = gm.ShipStore.shipTypes;
        // One item per ship type, in ShipStore order. The index i is both itemIndex and skinIndex
        // and suffixes the names, so "Select3" belongs to the fourth type.
        for (int i = 0; i < types.Count; i++)
        {
            var item = Go("Skin" + i, collection.skinContainer);
            var it = item.transform;
            SkinItem skin;
            // Basic types become multi-colour items that share the one colour box and get next and
            // previous colour buttons.
            if (types[i].skinType == SkinType.Basic)
            {
                var basic = item.AddComponent<MultipleSkinItem>();
                basic.ColorBox = colors.ColorBox;
                basic.nextButton = Btn("NextColor", it);
                basic.prevButton = Btn("PrevColor", it);
                skin = basic;
            }
            else if (types[i].skinType == SkinType.Condition)
            {
                var c = item.AddComponent<ConditionSkinItem>();
                c.conditionArea = Go("ConditionArea", it, false);
                c.conditionText = Label("ConditionText" + i, c.conditionArea.transform);
                c.conditionRemaining = Label("ConditionRemaining" + i, c.conditionArea.transform);
                c.NameObj = Go("Name", it);
                c.WatchAdButton = Btn("WatchAd" + i, it, null, false);
                c.RewardedSkinPopup = reward;
                c.onlyInMobile = Go("OnlyInMobile", it, false);
                c.googlePlayButton = Btn("GooglePlay" + i, c.onlyInMobile.transform);
                c.appStoreButton = Btn("AppStore" + i, c.onlyInMobile.transform);
                // A condition item is a try item unless its condition is watching an ad.
                c.isTry = types[i].skinCondition != SkinCondition.WatchAd;
                skin = c;
            }
            else
            {
                // Any type that is neither Basic nor Condition becomes a shareable item, which is
                // also handed to BeAFan when its platform is one of the four.
                var s = item.AddComponent<ShareableSkinItem>();
                s.openButton = Btn("Open" + i, it, null, false);
                s.NameObj = Go("Name", it);
                s.isNew = true;
                skin = s;
                if (types[i].skinPlatform == SkinPlatform.Facebook) fan.FacebookSkinItem = s;
                if (types[i].skinPlatform == SkinPlatform.Twitter) fan.TwitterSkinItem = s;
                if (types[i].skinPlatform == SkinPlatform.Youtube) fan.YoutubeSkinItem = s;
                if (types[i].skinPlatform == SkinPlatform.Instagram) fan.InstagramSkinItem = s;
            }
            skin.skinType = types[i].skinType;
            skin.itemIndex = skin.skinIndex = i;
            // Basic items have no Name child, so their label sits on the item itself. The others
            // put it under the "Name" object made above.
            skin.itemName = Label("ItemName" + i, (skin is MultipleSkinItem ? it : it.Find("Name")));
            skin.itemBackImage = Add<Image>("Back", it);
            skin.itemBackSprite = Blank("Back", Color.gray);
            skin.itemBackHoverSprite = Blank("BackHover", Color.white);
            skin.selectButton = Btn("Select" + i, it, null, false);
            skin.TryButton = Btn("Try" + i, it, null, false);
            skin.tryPopup = wheel;
            skin.NewBanner = Go("New" + i, it, false);
            skin.itemImage = new[] { Add<Image>("Image", it) };
            skin.selectedPanel = Go("Selected" + i, it, false);
        }
    }

    static void GameCanvas(Transform root, GameManager gm, UICanvasController ui, PlayerFleet player, MimeMex.UIEventManager events)
    {
        // The game canvas starts hidden, so none of its controls can be found by Host until the
        // game starts.
        var canvas = Go("GameCanvas", root, false);
        ui.gameCanvas = canvas;
        var t = canvas.transform;
        player.Controller = Go("Controller", t);
        // The static pad carries its controller directly, while the dynamic pad carries an
        // AnalogField with a dynamic "Stick" child. Host.Pad reaches either through
        // GetComponentInChildren.
        gm.StaticPad = Go("StaticPad", player.Controller.transform);
        gm.StaticPad.AddComponent<AnalogController>();
        gm.DynamicPad = Go("DynamicPad", player.Controller.transform);
        var field = gm.DynamicPad.AddComponent<AnalogField>();
        field.analogController = Add<AnalogController>("Stick", gm.DynamicPad.transform);
        field.analogController.isDynamic = true;
        player.shootButton = Btn("Shoot", t, () => GameManager.instance.playerFleet.Shoot());
        player.addShipButton = Btn("AddShip", t);
        player.shipsToBeAddedText = Label("ShipsToAdd", player.addShipButton.transform);
        player.addShipWebGL = Go("AddShipWebGL", t);
        player.shipsToBeAddedTextWebGL = Label("ShipsToAddWebGL", player.addShipWebGL.transform);
        player.autoShootToggle = Add<Toggle>("AutoShoot", t);
        player.autoAddToggle = Add<Toggle>("AutoAdd", t);
        player.coolDownBar = Add<Slider>("CoolDown", t);
        Go("Background", player.coolDownBar.transform);
        Add<Image>("Fill", Go("FillArea", player.coolDownBar.transform).transform);
        player.screenShotPanel = Go("ScreenshotPanel", t);
        // The screenshot button starts at x = 100, and Show reports its position along with the
        // other moved transforms.
        gm.screenshotButton = (RectTransform)Btn("Screenshot", player.screenShotPanel.transform, () => GameManager.instance.TakeScreenShot()).transform;
        gm.screenshotButton.anchoredPosition = new Vector2(100, 0);
        player.TutorialPopupWebGL = Go("TutorialPopup", t);
        player.TutorialPopupWebGL.AddComponent<Animator>();
        var notifier = Add<UINotifier>("Notifier", t);
        player.notifier = notifier.gameObject;
        notifier.normalMessage = Message("NormalMessage", notifier.transform);
        notifier.warningMessage = Message("WarningMessage", notifier.transform);
        notifier.dangerMessage = Message("DangerMessage", notifier.transform);
        var board = Go("Scoreboard").AddComponent<Scoreboard>();
        var ranking = Go("Ranking", t).transform;
        // The five rank labels are named Rank1 to Rank5. The scoreboard itself sits on a root
        // object outside the canvas.
        board.rankTexts = Enumerable.Range(1, 5).Select(i => Label("Rank" + i, ranking)).ToArray();
        var directions = Go("Directions", t).transform;
        // The loop index is copied into d so that each button keeps its own value. Captured
        // directly, every listener would share the loop variable and pass 6.
        for (int i = 0; i < 6; i++) { int d = i; Btn("Direction" + i, directions, () => events.ClickDirectionButton(d)); }
    }

    static void CrossTestPanel(Transform root)
    {
        // The panel is a plain active child of the root canvas. Its inputs and result text are
        // filled only through these references.
        var panel = Add<CrossTest>("CrossTestPanel", root);
        var t = panel.transform;
        panel.IPInput = Add<InputField>("IPInput", t);
        panel.BundleIdInput = Add<InputField>("BundleIdInput", t);
        panel.OSInput = Add<InputField>("OSInput", t);
        panel.AdvertisementIdInput = Add<InputField>("AdvertisementIdInput", t);
        panel.SessionIdInput = Add<InputField>("SessionIdInput", t);
        panel.KeyInput = Add<InputField>("KeyInput", t);
        panel.SecretInput = Add<InputField>("SecretInput", t);
        panel.SendButton = Btn("Send", t);
        panel.ResultText = Add<Text>("ResultText", t);
    }
}
