// Builds GameScene as its scene file would: the game's real classes on placeholder objects, wired
// as the inspector would wire them. Art is blank: GameObjects with the colliders the code needs.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Builds the whole scene in one pass. Objects are created before anything that refers to them,
    /// so the order of sections matters.
    /// </summary>
    public static class GameScene
    {
        public const string Name = "GameScene";

        // The layer PlayerController enters portals on; GameLayers names the others.
        const int PortalLayer = 25;

        /// <summary>
        /// Creates three roots (Managers, GameRoot, UI), then cameras, managers, worlds,
        /// characters, portals and menus, and finally runs FillBlanks over each root with the full
        /// object list.
        /// </summary>
        public static void Build()
        {
            // The list stays empty until the end, when every object the build created is added.
            var scene = new List<GameObject>();
            GameObject managers = Make("Managers");
            GameObject gameRoot = Make("GameRoot");
            GameObject ui = Make("UI");

            // Cameras and light.
            GameObject cameraHolder = Make("CameraHolder", gameRoot.transform);
            Camera gameCamera = Make<Camera>("GameCamera", cameraHolder.transform);
            // The menu camera is also tagged MainCamera.
            gameCamera.gameObject.tag = "MainCamera";
            // The camera sits 60 back on x and z and 80 up, then turns to the holder's position,
            // so it looks down diagonally across x and z.
            gameCamera.transform.localPosition = new Vector3(-60, 80, -60);
            gameCamera.transform.LookAt(cameraHolder.transform.position);
            gameCamera.gameObject.AddComponent<CameraOrthoTransparencySort>();
            Light gameLight = Make<Light>("GameLight", gameRoot.transform);
            ScrollTexture clouds = Make<ScrollTexture>("Clouds", cameraHolder.transform);
            clouds.meshRenderer = clouds.gameObject.AddComponent<MeshRenderer>();
            clouds.meshRenderer.sharedMaterial = new Material(Shader.Find("Standard")) { name = "Clouds" };
            Set(clouds, "scrollSpeedX", 0.05f);
            Make<UVScroll>("Water", gameRoot.transform).material = new Material(Shader.Find("Standard")) { name = "Water" };
            Make<ScreenShotUtility>("ScreenShotUtility", managers.transform);
            Make<TestSington1>("SingletonCheck", managers.transform);

            // Managers.
            AudioManager audio = Make<AudioManager>("AudioManager", managers.transform);
            // The main AudioSource is on the manager itself. The override source is on a child
            // with DontMute.
            audio.source = audio.gameObject.AddComponent<AudioSource>();
            audio.overrideSource = Make<AudioSource>("OverrideSource", audio.transform);
            audio.overrideSource.gameObject.AddComponent<DontMute>();
            // Reflection fills every public field whose type is exactly AudioClip with a 0.5 s
            // clip named after the field. Adding such a field to AudioManager needs no change
            // here, but AudioClip array fields are not matched.
            foreach (var f in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
                f.SetValue(audio, new AudioClip { name = f.Name, length = 0.5f });

            FXManager fx = BuildFX(managers, gameCamera);
            MaterialManager materials = Make<MaterialManager>("MaterialManager", managers.transform);
            var worldMaterial = new Material(Shader.Find("Standard")) { name = "World" };
            // One SnowMaterial entry pairs the world material with 1 x 1 textures named Grass and
            // Snow.
            materials.materials = new[] { new MaterialManager.SnowMaterial { material = worldMaterial, normal = new Texture2D(1, 1) { name = "Grass" }, snow = new Texture2D(1, 1) { name = "Snow" } } };

            // The world.
            GameController gc = Make<GameController>("GameController", gameRoot.transform);
            // The bool picks the fantasy vehicle names and the fantasy-only materials in
            // BuildWorld.
            WorldManager city = BuildWorld<CityWorldManager, CityTileLoader>("CityWorld", gameRoot.transform, false);
            WorldManager fantasy = BuildWorld<FantasyWorldManager, FantasyTileLoader>("FantasyWorld", gameRoot.transform, true);
            // Built once, and this same array is used by GameController, StartScreen, character
            // select, the starter pack and the monthly event, so they all hold the same
            // PlayerController instances.
            PlayerController[] characters = Characters.Build();
            Set(gc, "characterPrefabs", characters);
            gc.gameRoot = gameRoot;
            gc.cameraHolder = cameraHolder;
            gc.gameCamera = gameCamera;
            gc.gameLight = gameLight;
            gc.cityManager = city;
            gc.fantasyManager = fantasy;
            gc.coinMaterial = new Material(Shader.Find("Standard")) { name = "Coin" };
            gc.screenShotCamera = Make("ScreenShotCamera", gameRoot.transform, false);
            gc.NewspaperCamera = Make("NewspaperCamera", gameRoot.transform, false);

            // Portals.
            PortalManager portalManager = Make<PortalManager>("PortalManager", managers.transform);
            PortalTransition transition = BuildPortalTransition(ui.transform);
            RectTransform arrows = Make<RectTransform>("PortalArrows", ui.transform);
            // Sized from Screen.width and Screen.height as they are at build time.
            arrows.sizeDelta = new Vector2(Screen.width, Screen.height);
            // PortalManager receives each portal's root object, not the Portal component. The
            // colours distinguish the four portals.
            var portals = new List<GameObject>
            {
                BuildPortal<PortalBankSmash>("BankSmashPortal", gameRoot.transform, Color.red, arrows),
                BuildPortal<PortalWhackAWorm>("WhackAWormPortal", gameRoot.transform, Color.green, arrows),
                BuildPortal<PortalFlappyDemon>("FlappyDemonPortal", gameRoot.transform, Color.blue, arrows),
                BuildPortal<PortalEyeverwing>("EyeverwingPortal", gameRoot.transform, Color.white, arrows),
            };
            Set(portalManager, "portalTransition", transition);
            Set(portalManager, "portalsToSpawn", portals.ToArray());
            Set(portalManager, "objectsToHideOnPortal", new[] { gameRoot });
            Set(portalManager, "gc", gc);
            // The transition's UnityEvents are created in BuildPortalTransition, so these runtime
            // listeners can only be added after it returns.
            transition.PortalShown.AddListener(portalManager.PortalEntryComplete);
            transition.PortalHidden.AddListener(portalManager.PortalExitComplete);

            // Menus.
            MenuManager menu = Make<MenuManager>("MenuManager", managers.transform);
            menu.gameController = gc;
            menu.gameRoot = gameRoot;
            menu.portalManager = portalManager;
            menu.moneyTxt = Make<TextMeshProUGUI>("moneyTxt", ui.transform);
            // The event is created here before SpawnPortals is added, so starting a game spawns
            // the portals.
            menu.GameStart = new UnityEngine.Events.UnityEvent();
            menu.GameStart.AddListener(portalManager.SpawnPortals);

            HUD hud = Make<HUD>("HUD", ui.transform);
            hud.gameController = gc;
            hud.gameRoot = gameRoot;
            // Five threat stars, named threatStar0 to threatStar4.
            hud.threatStars = Enumerable.Range(0, 5).Select(i => Make<Image>("threatStar" + i, hud.transform).gameObject).ToArray();
            hud.portalIcons = Many("portalIcon", 4, hud.transform);
            hud.scoreHolder = Make("scoreHolder", hud.transform);
            hud.heartHolder = Make<HeartHolder>("heartHolder", hud.scoreHolder.transform);
            // Twenty heart images live under the heart holder, which sits under scoreHolder.
            hud.heartHolder.hearts = Enumerable.Range(0, 20).Select(i => Make<Image>("heart" + i, hud.heartHolder.transform)).ToArray();
            hud.rageBar = Make<Image>("rageBar", hud.transform);
            hud.rageBar.sprite = new Sprite { name = "rage" };
            hud.rageBarLeft = Make<Image>("rageBarLeft", hud.transform);
            hud.rageBarLeft.sprite = new Sprite { name = "rageLeft" };
            hud.damageBuildingsTutorial = Make<Image>("damageBuildingsTutorial", hud.transform, false).gameObject;
            hud.rampageTutorial = Make<Image>("rampageTutorial", hud.transform, false).gameObject;
            hud.rearDamageTutorial = Make<Image>("rearDamageTutorial", hud.transform, false).gameObject;
            hud.rampageJuiceTutorial = Make<Image>("rampageJuiceTutorial", hud.transform, false).gameObject;
            hud.tapText = Make("tapText", hud.transform, false);
            // Button returns the GameObject, which is why rampageBtn calls GetComponent<Button>()
            // to store the component. All three rampage buttons call RampageBtn_OnClick.
            hud.pauseBtn = Button(Make("pauseBtn", hud.transform), hud, "PauseBtn_OnClick");
            hud.rampageBtn = Button(Make<Image>("rampageBtn", hud.transform, false).gameObject, hud, "RampageBtn_OnClick").GetComponent<Button>();
            hud.rampageBtn2 = Button(Make<Image>("rampageBtn2", hud.transform, false).gameObject, hud, "RampageBtn_OnClick");
            hud.rampageBtn2Left = Button(Make<Image>("rampageBtn2Left", hud.transform, false).gameObject, hud, "RampageBtn_OnClick");
            hud.rampageJuiceHolder = Button(Make("rampageJuiceHolder", hud.transform), hud, "FillRampageClick");
            // The left button is anchored to the bottom-left corner with its centre 150 in on each
            // axis. Its 300 x 300 size puts its edges on the corner. The right button mirrors this
            // from the bottom-right with x = -150.
            hud.leftBtnSprite = HoldButton("leftBtnSprite", hud.transform, new Vector2(0, 0), new Vector2(150, 150), hud, "LeftBtn_OnDown", "LeftBtn_OnUp");
            hud.rightBtnSprite = HoldButton("rightBtnSprite", hud.transform, new Vector2(1, 0), new Vector2(-150, 150), hud, "RightBtn_OnDown", "RightBtn_OnUp");
            // Tapping any of the four tutorials calls hud.EndTutorial.
            foreach (GameObject tutorial in new[] { hud.damageBuildingsTutorial, hud.rampageTutorial, hud.rearDamageTutorial, hud.rampageJuiceTutorial })
                TapArea(tutorial.transform, hud.EndTutorial);
            menu.hud = hud;
            gc.hud = hud;

            StartScreen start = Make<StartScreen>("StartScreen", ui.transform);
            start.gameController = gc;
            start.hud = hud;
            // Find uses First, so it throws if no character carries the given id.
            start.knight = Find(characters, Characters.Medieval);
            start.mimic = Find(characters, Characters.Medieval);
            start.death = Find(characters, Characters.MudMan);
            start.skelaton = Find(characters, Characters.MudMan);
            start.jawz = Find(characters, Characters.Plant);
            start.gran = Find(characters, Characters.Golem);
            start.promo = Make("promo", start.transform, false);
            Buttons(start.transform, start, "SettingsBtn_OnClick", "CharacterBtn_OnClick", "GoToEvents");
            start.tryBtn = Button(Make("tryBtn", start.transform), start, "TryBtnPressed");
            start.promoButton = Button(Make("promoButton", start.transform), start, "PromoPressed");
            Buttons(start.promo.transform, start, "GoToPromo");
            // The promo's Close button calls CloseOnClick on a PortalPopup added to the promo
            // object.
            Button(Make("Close", start.promo.transform), start.promo.AddComponent<PortalPopup>(), "CloseOnClick");
            Set(start, "WhatsNewPopup", Make("WhatsNewPopup", start.transform, false));
            menu.startScreen = start;

            KensCharacterSelectScreen select = Make<KensCharacterSelectScreen>("CharacterSelect", ui.transform);
            select.gameController = gc;
            // The character holder sits under GameRoot, not UI, and the menu camera is its child.
            select.characterHolder = Make("CharacterHolder", gameRoot.transform).transform;
            Camera menuCamera = Make<Camera>("MenuCamera", select.characterHolder);
            menuCamera.gameObject.tag = "MainCamera";
            select.menuCamera = menuCamera.gameObject;
            select.playBtn = Button(Make("playBtn", select.transform), select, "PlayBtn_OnClick");
            select.buyBtn = Button(Make("buyBtn", select.transform), select, "BuyBtn_OnClick");
            Buttons(select.transform, select, "NextBtn_OnClick", "PreviousBtn_OnClick", "BackBtn_OnClick");
            // Each character gets one select button, which passes its unlockReferenceName to
            // SelectCharacter: thirteen buttons for the roster Characters.Build makes.
            foreach (PlayerController c in characters)
                Button(Make(c.characterName, select.transform), select, "SelectCharacter", c.unlockReferenceName);
            menu.characterSelect = select;

            GameOver gameOver = BuildGameOver(ui.transform, gc);
            menu.gameOver = gameOver;

            StarterPackScreen sps = Make<StarterPackScreen>("StarterPackScreen", ui.transform, false);
            Set(sps, "charSelect", select);
            // Skip(1).Take(3) gives indices 1 to 3 (Claire, Harry, Bob), the same characters as
            // char1 to char3 below. Rex at index 0 is left out.
            Set(sps, "monsters", characters.Skip(1).Take(3).Select(c => c.gameObject).ToArray());
            sps.char1UnlockReferenceName = characters[1].unlockReferenceName;
            sps.char2UnlockReferenceName = characters[2].unlockReferenceName;
            sps.char3UnlockReferenceName = characters[3].unlockReferenceName;
            sps.unlockReferenceName = Characters.StarterPack;
            // First throws if the starter pack's store entry is missing.
            sps.IAPDetails = IAPs.InAppPurchases.First(p => p.name == Characters.StarterPack);
            Button(Make("BuyOnClick", sps.transform), sps, "BuyOnClick");
            // The deal component goes on the newspaper's starterPackSet button, which
            // BuildGameOver created, so the game-over screen must be built before this.
            StarterPackScreen_Newspaper deal = gameOver.starterPackSet.AddComponent<StarterPackScreen_Newspaper>();
            Set(deal, "sps", sps);
            Set(deal, "oldPriceText", Make<TextMeshProUGUI>("oldPriceText", deal.transform));
            Set(deal, "newPriceText", Text("newPriceText", deal.transform));
            Set(deal, "timerText", Make<TextMeshProUGUI>("timerText", deal.transform));
            Buttons(deal.transform, deal, "StarterPack_OnClick");
            // One StarterPackScreen is shared by GameController, GameOver and MenuManager.
            Set(gc, "sps", sps);
            Set(gameOver, "sps", sps);
            menu.sps = sps;

            MonthlyEvent events = BuildMonthlyEvent(ui.transform, characters);
            Set(gameOver, "events", events);
            menu.monthlyEvent = events;

            HatchCharacterPanel hatch = Make<HatchCharacterPanel>("HatchCharacterPanel", ui.transform, false);
            hatch.gameController = gc;
            menu.hatchCharPanel = hatch;
            // One hatch panel serves both the menu and the game-over screen. Likewise, the try
            // panel below is shared by the start screen and the game-over screen.
            gameOver.characterPanel = hatch;
            TryCharacterPanel tryPanel = Make<TryCharacterPanel>("TryCharacterPanel", ui.transform, false);
            tryPanel.gameController = gc;
            tryPanel.startScreen = start;
            Buttons(tryPanel.transform, tryPanel, "TryBtn_OnClick", "CloseBtn_OnClick");
            start.tryPanel = tryPanel;
            gameOver.tryCharacterPanel = tryPanel;

            SettingsScreen settings = Make<SettingsScreen>("SettingsScreen", ui.transform);
            settings.gameLight = gameLight;
            settings.httpHouseAd = Make("httpHouseAd", settings.transform, false);
            settings.notificationBtn = Button(Make("notificationBtn", settings.transform), settings, "NotificationBtn_OnClick");
            Buttons(settings.transform, settings, "ResetTutorial_OnClick", "UpdateConsent_OnClick", "PrivacyPolicy_OnClick", "LeftHandModeBtn_OnClick",
                "RestoreBtn_OnClick", "BackBtn_OnClick", "MuteBtn_OnClick", "QualityBtn_OnClick");
            menu.settingsScreen = settings;
            PauseScreen pause = Make<PauseScreen>("PauseScreen", ui.transform);
            pause.gameLight = gameLight;
            Buttons(pause.transform, pause, "PrivacyBtn_OnClick", "QualityBtn_OnClick", "ResumeBtn_OnClick", "MuteBtn_OnClick", "GoHome");
            menu.pauseScreen = pause;

            BoughtCharacterUnlockScreen bought = Make<BoughtCharacterUnlockScreen>("BoughtCharacterScreen", ui.transform, false);
            bought.gameRoot = gc;
            // Both eggs loop Idle and have a one-second Open clip. The holder loops Wobble.
            bought.eggAnimator = Animator(Make("Egg", bought.transform), Clip("Idle", 1, true), Clip("Open", 1));
            bought.dragonEggAnimator = Animator(Make("DragonEgg", bought.transform), Clip("Idle", 1, true), Clip("Open", 1));
            bought.eggHolder = Animator(Make("EggHolder", bought.transform), Clip("Wobble", 1, true));
            bought.playBtn = Button(Make("playBtn", bought.transform), bought, "PlayBtn_OnClick");
            TapArea(bought.transform, bought.TouchArea_OnClick);
            menu.boughtCharacterScreen = bought;

            SeasonalPanel seasonal = Make<SeasonalPanel>("SeasonalPanel", start.transform);
            DateEnabled christmas = seasonal.gameObject.AddComponent<DateEnabled>();
            christmas.startDate = new Vector2(1, 12);
            christmas.duration = 31;
            Text("seasonalText", seasonal.transform, "Season's smashings!");
            WebGlItems web = Make<WebGlItems>("WebGlItems", ui.transform);
            web.onWebGl = new[] { Make("webOnlyBanner", web.transform) };
            Make<WebGlBar>("WebGlBar", web.onWebGl[0].transform);
            // Needs gameOver.rateBtn, so the game-over screen must already exist.
            Make<DisableOnWeb>("DisableOnWeb", web.transform).disableOnWeb = new[] { gameOver.rateBtn };
            web.onEverythingElse = new[] { Make("appBanner", web.transform) };
            ColorMatch flash = Make<ColorMatch>("FlashColor", hud.transform);
            // The chained assignments store each image both on the HUD and on the ColorMatch: the
            // left flash icon as me, the main flash icon as target.
            flash.me = hud.flashIconLeft = Make<Image>("flashIconLeft", hud.transform);
            flash.target = hud.flashIcon = Make<Image>("flashIcon", hud.transform);
            LoadingScreen loading = Make<LoadingScreen>("LoadingScreen", ui.transform);
            loading.text = Text("loadingText", loading.transform, "Hold left or right to start").gameObject;
            menu.loadingScreen = loading;

            AVConsentForm consent = Make<AVConsentForm>("ConsentForm", ui.transform);
            consent.Popup = Make("ConsentPopup", consent.transform, false);
            // These buttons are plain Button components with no handlers attached here, unlike
            // those made through the Button helper.
            consent.YesButton = Make<Button>("YesButton", consent.Popup.transform);
            consent.NoButton = Make<Button>("NoButton", consent.Popup.transform);
            AVMsgBox msgBox = Make<AVMsgBox>("MsgBox", ui.transform);
            msgBox.PanelParent = Make("MsgBoxPanel", msgBox.transform, false);
            msgBox.titleText = Text("msgTitle", msgBox.PanelParent.transform);
            msgBox.messageText = Text("msgMessage", msgBox.PanelParent.transform);
            msgBox.okBtn = Button(Make("okBtn", msgBox.PanelParent.transform), msgBox, "OkBtn_OnClick");
            msgBox.yesBtn = Button(Make("yesBtn", msgBox.PanelParent.transform), msgBox, "YesBtn_OnClick");
            msgBox.noBtn = Button(Make("noBtn", msgBox.PanelParent.transform), msgBox, "NoBtn_OnClick");
            AVTextInputBox input = Make<AVTextInputBox>("TextInputBox", ui.transform);
            input.PanelParent = Make("TextInputPanel", input.transform, false);
            input.ScaleParent = Make("ScaleParent", input.PanelParent.transform);
            input.MainTextLabel = Text("MainTextLabel", input.ScaleParent.transform);
            input.InputTextField = Make<InputField>("InputTextField", input.PanelParent.transform);
            input.InputTextLabel = Text("InputTextLabel", input.InputTextField.transform);
            // The input field renders through the label created just above.
            input.InputTextField.textComponent = input.InputTextLabel;
            input.ButtonOk = Make<Button>("ButtonOk", input.PanelParent.transform);
            input.ButtonClose = Make<Button>("ButtonClose", input.PanelParent.transform);

            // Taken only after every object above exists, so the list passed to each FillBlanks
            // call includes all of them.
            scene.AddRange(EngineRuntime.AllObjects);
            FillBlanks(managers, scene);
            FillBlanks(gameRoot, scene);
            FillBlanks(ui, scene);
        }

        /// An on-screen button held by a finger, 300 x 300 pixels about a point anchored to the screen,
        /// with the pointer-down and pointer-up calls of the scene's EventTrigger.
        static Image HoldButton(string name, Transform parent, Vector2 anchor, Vector2 position, Object target, string down, string up)
        {
            // Builds a hold button that calls one method on pointer down and another on pointer
            // up.
            Image image = Make<Image>(name, parent);
            var rect = (RectTransform)image.transform;
            // With anchorMin equal to anchorMax the anchor is a single point, so sizeDelta is the
            // full 300 x 300 size and anchoredPosition is the centre's offset from that point.
            rect.anchorMin = rect.anchorMax = anchor;
            rect.anchoredPosition = position;
            rect.sizeDelta = new Vector2(300, 300);
            EventTrigger trigger = image.gameObject.AddComponent<EventTrigger>();
            // One EventTrigger entry is made per pair: PointerDown calls down and PointerUp calls
            // up, each as a persistent listener on target.
            foreach (var (id, method) in new[] { (EventTriggerType.PointerDown, down), (EventTriggerType.PointerUp, up) })
            {
                var entry = new EventTrigger.Entry { eventID = id };
                entry.callback.AddPersistentListener(target, method);
                trigger.triggers.Add(entry);
            }
            return image;
        }

        /// <summary>
        /// Matches on unlockReferenceName, which Character sets to the store entry's name.
        /// </summary>
        static PlayerController Find(PlayerController[] characters, string id) => characters.First(c => c.unlockReferenceName == id);

        /// <summary>
        /// Names get an index suffix, for example "portalIcon0" to "portalIcon3" for a count of 4.
        /// </summary>
        static GameObject[] Many(string name, int count, Transform parent) =>
            Enumerable.Range(0, count).Select(i => Make(name + i, parent)).ToArray();

        static FXManager BuildFX(GameObject managers, Camera camera)
        {
            FXManager fx = Make<FXManager>("FXManager", managers.transform);
            fx.shakeTarget = camera.transform;
            GameObject coin = Prefab("Coin");
            // The coin prefab is a plain prefab with Coin added. The falling-building prefab gets
            // two dust particle systems as children.
            fx.coinPrefab = coin.AddComponent<Coin>();
            fx.juicePrefab = Prefab<RampageJuice>("RampageJuice");
            FallingBuildingParticle falling = Prefab<FallingBuildingParticle>("FallingBuildingParticle");
            falling.particle1 = Make<ParticleSystem>("dust1", falling.transform);
            falling.particle2 = Make<ParticleSystem>("dust2", falling.transform);
            fx.fallingBuildingPrefab = falling;
            fx.rubblePrefab = Prefab("Rubble");
            fx.attackParticlePrefab = Effect("AttackParticle");
            fx.attackParticleAltPrefab = Effect("AttackParticleAlt");
            fx.fountainPrefab = Effect("Fountain");
            fx.bigExplosionPrefab = Effect("BigExplosion");
            fx.carExplosionPrefab = Effect("CarExplosion");
            fx.carExplosionSmallPrefab = Effect("CarExplosionSmall");
            return fx;
        }

        static GameObject Effect(string name)
        {
            GameObject go = Prefab(name);
            // Each effect gets a one-second duration and the same four components: ParticleClear,
            // FXControl and FaceCamera alongside the particle system.
            go.AddComponent<ParticleSystem>().mainSettings.duration = 1f;
            go.AddComponent<ParticleClear>();
            go.AddComponent<FXControl>();
            go.AddComponent<FaceCamera>();
            return go;
        }

        static WorldManager BuildWorld<TWorld, TLoader>(string name, Transform parent, bool fantasy) where TWorld : WorldManager where TLoader : TileLoader
        {
            // Runs once per world, so city and fantasy each get their own building, prop and
            // vehicle prefabs.
            TWorld world = Make<TWorld>(name, parent);
            TLoader loader = world.gameObject.AddComponent<TLoader>();
            world.tileLoader = loader;
            // Width, height and depth: house 20 x 30 x 20, tower 30 x 80 x 30, shop 40 x 20 x 30.
            loader.buildingPrefabs = new[] { Building("house", 20, 30, 20), Building("tower", 30, 80, 30), Building("shop", 40, 20, 30) };
            loader.propPrefabs = new[] { Prop("tree", PropPiece.DestroyType.FLATTEN, false), Prop("fountain", PropPiece.DestroyType.FOUNTAIN, false),
                Prop("gastank", PropPiece.DestroyType.EXPLODES, false), Prop("cow", PropPiece.DestroyType.ABDUCT, true) };
            loader.pumpkinPrefab = Prefab<Pumpkin>("Pumpkin");
            VehicleManager vehicles = Make<VehicleManager>("VehicleManager", world.transform);
            world.vehicleManager = vehicles;
            // Non-hostile vehicles move at speeds 10 and 12 with threat 0 to 100. Their names
            // depend on the world: Car and Taxi in the city, Cart and Wagon in fantasy.
            vehicles.nonHostilePrefabs = new[] { Vehicles.Make<Car>(fantasy ? "Cart" : "Car", GameLayers.NON_HOSTILE_VEHICLE_LAYER, 10f).gameObject, Vehicles.Make<Car>(fantasy ? "Wagon" : "Taxi", GameLayers.NON_HOSTILE_VEHICLE_LAYER, 12f).gameObject };
            // Hostile vehicles need a minimum threat: police or knight at 1 with speed 14, tank or
            // catapult at 4 with speed 8. The helicopter or dragon below needs 5 and moves at 20.
            vehicles.hostilePrefabs = new[] { Vehicles.Make<MilitaryVehicle>(fantasy ? "Knight" : "PoliceCar", GameLayers.HOSTILE_VEHICLE_LAYER, 14f, 1, 100, AVAchievementID.AchievementType.DestroyPoliceCars),
                Vehicles.Make<MilitaryVehicle>(fantasy ? "Catapult" : "Tank", GameLayers.HOSTILE_VEHICLE_LAYER, 8f, 4, 100, AVAchievementID.AchievementType.DestroyTanks) };
            vehicles.ghostPrefabs = new[] { Vehicles.Make<MilitaryVehicle>("Ghost", GameLayers.HOSTILE_VEHICLE_LAYER, 12f, 0, 100, AVAchievementID.AchievementType.DestroyCars) };
            vehicles.helicopterPrefabs = new[] { Vehicles.Make<Helicopter>(fantasy ? "Dragon" : "Helicopter", GameLayers.HOSTILE_VEHICLE_LAYER, 20f, 5, 100, AVAchievementID.AchievementType.DestroyHelicopters) };
            if (fantasy)
            {
                ((FantasyWorldManager)(WorldManager)world).red = new Material(Shader.Find("Standard")) { name = "Red" };
                ((FantasyWorldManager)(WorldManager)world).blue = new Material(Shader.Find("Standard")) { name = "Blue" };
            }
            return world;
        }

        static BuildingPiece Building(string name, float w, float h, float d)
        {
            BuildingPiece b = Prefab<BuildingPiece>(name);
            // The building, and the child that holds its collider, are both put on the building
            // layer.
            b.name = name;
            b.gameObject.layer = GameLayers.BUILDING_LAYER;
            b.boxColliderHolder = Make("Collider", b.transform);
            b.boxColliderHolder.layer = GameLayers.BUILDING_LAYER;
            // The box is centred at half its height so its base sits at the origin: the tower's
            // 80-high box is centred 40 up. Every building gets health 20 and falls over 2 s.
            b.boxCollider = Box(b.boxColliderHolder, new Vector3(w, h, d), new Vector3(0, h / 2, 0));
            b.fallDuration = 2f;
            b.health = 20f;
            b.gameObject.AddComponent<MeshRenderer>();
            return b;
        }

        static PropPiece Prop(string name, PropPiece.DestroyType type, bool cow)
        {
            PropPiece p = Prefab<PropPiece>(name);
            p.name = name;
            p.destroyType = type;
            p.IsCow = cow;
            // Each prop scores 50, except the cow, which scores 0.
            p.score = cow ? 0 : 50;
            p.gameObject.layer = GameLayers.PROPS_LAYER;
            p.boxCollider = Box(p.gameObject, new Vector3(3, 4, 3), new Vector3(0, 2, 0));
            p.destroySound = new AudioClip { name = name + "Destroyed" };
            return p;
        }

        static GameObject BuildPortal<T>(string name, Transform parent, Color color, RectTransform arrows) where T : Portal
        {
            GameObject root = Make(name, parent);
            T portal = Make<T>("Portal", root.transform);
            portal.gameObject.layer = PortalLayer;
            portal.PortalColor = color;
            // The portal's trigger box is 20 x 20 x 4, centred 10 up so it stands on the ground.
            Set(portal, "portalCollider", Box(portal.gameObject, new Vector3(20, 20, 4), new Vector3(0, 10, 0)));
            Make<BillboardPlane>("Glow", portal.transform);
            PortalTextureSetup texture = Make<PortalTextureSetup>("PortalTexture", portal.transform);
            Set(texture, "portalCamera", Make<Camera>("PortalCamera", portal.transform));
            Set(texture, "portalCameraMat", new Material(Shader.Find("Standard")) { name = "PortalView" });
            Animator plane = Animator(Make("PortalPlane", portal.transform), Clip("Closed", 1, true), Clip("Open", 1, true));
            // The trigger OpenPortal moves to the Open state and ClosePortal to Closed.
            plane.AddTrigger("OpenPortal", "Open");
            plane.AddTrigger("ClosePortal", "Closed");
            Set(portal, "portalPlaneAnim", plane);
            Set(portal, "portalRenderTexture", Make<MeshRenderer>("PortalRenderTexture", portal.transform));
            PortalPointer pointer = Make<PortalPointer>("PortalPointer", portal.transform);
            Set(pointer, "rectTransform", arrows);
            Set(pointer, "pointerTran", Make<RectTransform>("PortalPointerTran", pointer.transform));
            // The arrow moves under the UI at its Start; the portal shows and hides it there.
            Set(portal, "portalPointer", Get<Transform>(pointer, "pointerTran").gameObject);
            // The arrow image is named after the portal without "Portal", for example
            // "PortalArrowBankSmash" for "BankSmashPortal".
            Set(pointer, "pointerImageTran", Make<Image>("PortalArrow" + name.Replace("Portal", ""), Get<Transform>(pointer, "pointerTran")).transform);
            // The enabler gets the same camera the texture setup holds, read back through Get.
            Set(Make<PortalEnabler>("PortalEnabler", portal.transform), "portalCam", Get<Camera>(texture, "portalCamera"));

            // Returns the root, which is what PortalManager receives in portalsToSpawn.
            return root;
        }

        /// The transition's clips end in the events the scene's animations send.
        public static PortalTransition BuildPortalTransition(Transform parent)
        {
            PortalTransition t = Make<PortalTransition>("PortalTransition", parent);
            // Show and hide clips each last one second and fire their events on the last frame.
            // Idle loops.
            Animator a = Animator(t.gameObject, Clip("Idle", 1, true), Clip("PortalShow", 1f).Event(1f, "OnPortalShown"), Clip("PortalHide", 1f).Event(1f, "OnPortalHidden"));
            a.AddTrigger("PortalShow", "PortalShow");
            a.AddTrigger("PortalHide", "PortalHide");
            // keepStateOnDisable keeps the Animator's state when its GameObject is disabled.
            a.keepStateOnDisable = true;
            Set(t, "portalAnimator", a);
            // Both events are created empty. GameScene.Build attaches PortalManager's handlers
            // after this returns.
            t.PortalShown = new UnityEngine.Events.UnityEvent();
            t.PortalHidden = new UnityEngine.Events.UnityEvent();
            return t;
        }

        static GameOver BuildGameOver(Transform parent, GameController gc)
        {
            GameOver g = Make<GameOver>("GameOver", parent);
            g.gameController = gc;
            g.LoadPanl = Make("LoadPanl", g.transform, false);
            // Four slide-in bars, named slideInBar0 to slideInBar3.
            g.slideInBars = Enumerable.Range(0, 4).Select(i => Make<RectTransform>("slideInBar" + i, g.transform)).ToArray();
            g.baseButtonHolder = Make<RectTransform>("baseButtonHolder", g.transform);
            g.facebookBtn = Make<RectTransform>("facebookBtn", g.transform);
            g.twitterBtn = Make<RectTransform>("twitterBtn", g.transform);
            g.promoAd = Make<AVPromoAdRenderer>("PromoAd", g.transform, false);
            // The promo ad's slot name is "gameover". Its Click and Close buttons call the
            // renderer.
            g.promoAd.slotName = "gameover";
            Buttons(g.promoAd.transform, g.promoAd, "Click", "Close");
            g.retryBtn = Button(Make("retryBtn", g.transform), g, "RetryBtn_OnClick");
            g.shareBtn = Button(Make("shareBtn", g.transform), g, "ShareBtn_OnClick");
            g.settingsBtn = Button(Make("settingsBtn", g.transform), g, "SettingsBtn_OnClick");
            g.leaderBtn = Button(Make("leaderBtn", g.transform), g, "LeaderBtn_OnClick");
            g.achBtn = Button(Make("achBtn", g.transform), g, "AchBtn_OnClick");
            g.characterBtn = Button(Make("characterBtn", g.transform), g, "CharacterBtn_OnClick");
            g.giftBtn = Button(Make("giftBtn", g.transform), g, "GiftBtn_OnClick");
            g.videoPanel = Make("videoPanel", g.transform);
            g.videoBtn = Button(Make("videoBtn", g.videoPanel.transform), g, "VideoClick");
            g.ratePanel = Make("ratePanel", g.transform);
            g.rateBtn = Button(Make("rateBtn", g.ratePanel.transform), g, "RateBtn_OnClick");
            g.newspaper = Make("newspaper", g.transform);
            // starterPackSet is the button's GameObject. GameScene.Build later adds
            // StarterPackScreen_Newspaper to it.
            g.starterPackSet = Button(Make("starterPackSet", g.newspaper.transform), g, "NewspaperDealsClick");
            Buttons(g.transform, g, "EventRewardsClick", "DealsClick");
            GiftPanel gift = Make<GiftPanel>("GiftPanel", g.transform, false);
            gift.giftBox = Make<GiftBox>("GiftBox", gift.transform);
            gift.giftBox.boxAnimator = Animator(Make("Box", gift.giftBox.transform), Clip("Idle", 1, true), Clip("Open", 1));
            // Unlike the other Rigidbodies built here, the gift coin's is left non-kinematic, so
            // physics moves it.
            GameObject giftCoin = Prefab("GiftCoin");
            giftCoin.AddComponent<Rigidbody>();
            gift.giftBox.coinPrefab = giftCoin;
            g.giftPanel = gift;
            g.buyCharacterPanel = Make<BuyCharacterPanel>("BuyCharacterPanel", g.transform, false);
            g.buyCharacterPanel.gameRoot = gc;
            Buttons(g.buyCharacterPanel.transform, g.buyCharacterPanel, "BuyBtn_OnClick");
            return g;
        }

        static MonthlyEvent BuildMonthlyEvent(Transform parent, PlayerController[] characters)
        {
            MonthlyEvent e = Make<MonthlyEvent>("MonthlyEvent", parent);
            e.Panel = Make("EventPanel", e.transform, false);
            GameObject eggWindow = Make("dragonEggWindow", e.Panel.transform, false);
            Set(e, "dragonEggWindow", eggWindow);
            Buttons(eggWindow.transform, e, "PurchaseDragonEgg_OnClick", "CloseDragonEggWindow_OnClick");
            Buttons(e.Panel.transform, e, "Close_OnClick");
            // The developer's cheat button is placed, but off a player's screen.
            Button(Make("BrarerixsCheatButton_OnClick", e.Panel.transform, false), e, "BrarerixsCheatButton_OnClick");
            GameObject dragonHolder = Make("bufferDragonUnlockHolder", e.Panel.transform);
            Set(e, "bufferDragonUnlockHolder", dragonHolder);
            // The button for unlockDragonButton goes under the dragon holder, and the other three
            // go under the event panel. Each field receives the Button component, not the
            // GameObject.
            foreach (var (field, handler) in new[] { ("startEventButton", "StartEvent_OnClick"), ("collectRewardButton", "CollectReward_OnClick"),
                ("unlockDragonButton", "OpenDragonEggWindow_OnClick"), ("collectUnclaimedRewardButton", "CollectUnclaimedRewards_OnClick") })
                Set(e, field, Button(Make(field, field == "unlockDragonButton" ? dragonHolder.transform : e.Panel.transform), e, handler).GetComponent<Button>());
            e.dragonUnlockRefNames = Characters.Dragons;
            // The filter keeps the order of the character array (Griffin, Polar Bear, Gary,
            // Alison), the same order as Characters.Dragons.
            Set(e, "dragonControllers", characters.Where(c => Characters.Dragons.Contains(c.unlockReferenceName)).ToArray());
            // Sprite i is named after RewardTypes value i, for i from 0 to 3.
            e.rewardSprites = Enumerable.Range(0, 4).Select(i => new Sprite { name = ((MonthlyEvent.RewardTypes)i).ToString() }).ToArray();
            // Milestone i gets the reward in row i: 100 coins, 3 rampage juice, 1 monster egg,
            // then 1 dragon egg. Every milestone has 500 coins as its alternate reward.
            var rewards = new[]
            {
                (MonthlyEvent.RewardTypes.Coins, 100), (MonthlyEvent.RewardTypes.RampageJuice, 3),
                (MonthlyEvent.RewardTypes.MonsterEgg, 1), (MonthlyEvent.RewardTypes.DragonEgg, 1),
            };
            for (int i = 0; i < 4; i++)
            {
                var m = new MonthlyEvent.MilestoneRewards
                {
                    rewards = new[] { new MonthlyEvent.MilestoneRewards.Rewards { rewardType = rewards[i].Item1, rewardAmounts = rewards[i].Item2 } },
                    alternateRewards = new[] { new MonthlyEvent.MilestoneRewards.Rewards { rewardType = MonthlyEvent.RewardTypes.Coins, rewardAmounts = 500 } },
                };
                // Stored under the field names milestone0 to milestone3.
                Set(e, "milestone" + i, m);
            }
            return e;
        }
    }
}
