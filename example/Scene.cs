// The scene the engine would load, built in code: objects with the game's components and their
// serialized fields set as an editor would set them, and the prefabs registered with Resources.
// Art is a blank placeholder. This file holds the systems, the UI root and the title, settings,
// store, popup, fade and debug screens; the Scene.*.cs files add the run, the bosses and the
// sub-screens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    // Settings of the start.
    public static string PrefsFile = "playerprefs.txt";
    public static string DataFolder = Path.Combine(AppContext.BaseDirectory, "Data");
    /// <summary>
    /// When left null, the UI culture is not touched. Otherwise underscores become hyphens, so
    /// "en_GB" is passed to CultureInfo as "en-GB"; a name CultureInfo does not accept makes Load
    /// throw before anything is built.
    /// </summary>
    public static string Locale;

    /// <summary>
    /// The delay that Anim gives to every animator event it adds, so every fade, popup hide and
    /// death event here fires after the same time.
    /// </summary>
    public const float AnimationTime = 0.25f;

    /// <summary>
    /// The root of all interface objects, set at the start of BuildUI; the popup, goal, debug and
    /// screen builders parent their objects to it, so they can only run after that assignment.
    /// </summary>
    public static GameObject UI { get; private set; }

    /// <summary>
    /// References shared across the build steps of the partial class. Load fills them in order, and
    /// later steps read them, such as goalDatabase in BuildGoalDisplays and environment at the end
    /// of Load.
    /// </summary>
    static GameObject systems;
    static GameObject cameras;
    static LegoBatmanUI legoUI;
    static TitleScreen titleScreen;
    static SettingsMenu settingsMenu;
    static StoreScreen storeScreen;
    static GameEndlessRunner runner;
    static HUD hud;
    static PauseMenu pauseMenu;
    static EOR eor;
    static DJMode djMode;
    static TutorialScreens tutorialScreens;
    static HUDGrapplePoint grapplePoint;
    static GoalDatabase goalDatabase;
    static BossDatabase bossDatabase;
    static EnvironmentDatabase environment;
    /// <summary>
    /// Made in Load before any build step; every Mesh call shares this one material.
    /// </summary>
    static Material blankMaterial;

    // Builds the scene, wakes it, and runs its first frame.
    public static void Start()
    {
        Load();
        Program.Frames(1);
    }

    public static void Load()
    {
        // The prefs path, culture and data root are applied first, so they are in place before any
        // component is built.
        Engine.Reset();
        PlayerPrefs.FilePath = PrefsFile;
        if (Locale != null)
            CultureInfo.CurrentUICulture = new CultureInfo(Locale.Replace('_', '-'));
        WWW.localRoot = DataFolder;
        blankMaterial = new Material("Blank");
        // A 1×1 texture, so the shared material carries a main texture.
        blankMaterial.SetTexture("_MainTex", new Texture2D(1, 1));

        // The order of the build steps matters: BuildSystems creates the databases that BuildUI
        // wires; cameras and runner must exist before BuildUI, since the title, the model viewer
        // and the debug menu point at them.
        Engine.BeginLoad();
        BuildSystems();
        cameras = Obj("Cameras", null);
        runner = Make<GameEndlessRunner>("GameEndlessRunner", null);
        BuildUI();
        BuildContent();
        BuildRun();
        BuildBosses();
        BuildMenus();
        // Done after every build step. It throws if runner.followCamera is still unset, and it
        // yields null if that object carries no Camera.
        environment.gameCamera = runner.followCamera.GetComponent<Camera>();
        Engine.EndLoad();
    }

    // ------------------------------------------------------------------ helpers

    static GameObject Obj(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            // worldPositionStays false keeps the child's local transform at its defaults under the
            // parent.
            go.transform.SetParent(parent.transform, false);
            // Children copy the parent's layer at creation, so a later change to the parent's
            // layer does not reach children that already exist.
            go.layer = parent.layer;
        }
        // Applied last, so a child made under an inactive parent is still inactive in the
        // hierarchy even when active is true.
        go.SetActive(active);
        return go;
    }

    static T Make<T>(string name, GameObject parent, bool active = true) where T : Component
    {
        // Returns the added component, not the object; callers reach the object through
        // .gameObject.
        return Obj(name, parent, active).AddComponent<T>();
    }

    static Text Label(GameObject parent, string name, string text)
    {
        Text label = Make<Text>(name, parent);
        label.text = text;
        return label;
    }

    // A text that the game translates through UILocTextLabel.
    static Text LocLabel(GameObject parent, string name, string englishText)
    {
        Text label = Label(parent, name, englishText);
        // The English text stays as the label's initial content; the added component sits on the
        // same object as the Text.
        label.gameObject.AddComponent<UILocTextLabel>();
        return label;
    }

    static GameObject Prefab(string name)
    {
        return Engine.CreateAsset(name);
    }

    // An animator whose states send their events after AnimationTime: ("On", "FadeOutComplete"), ...
    static Animator Anim(GameObject go, params string[] stateAndMethod)
    {
        // An Animator that is already there is reused, so repeated calls add up their events;
        // CharacterPrefab relies on this to attach the death event to the Animator it already
        // assigned to Character.animator.
        Animator animator = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
        // Arguments are read in pairs: ("On", "FadeOutComplete", "Loading", "FadeOutComplete")
        // adds two events, at i = 0 and i = 2. A trailing odd argument is ignored, and no
        // arguments give a bare animator.
        for (int i = 0; i + 1 < stateAndMethod.Length; i += 2)
            animator.AddEvent(stateAndMethod[i], stateAndMethod[i + 1], AnimationTime);
        return animator;
    }

    // A blank visible part: a unit cube with the placeholder material.
    static GameObject Mesh(string name, GameObject parent)
    {
        GameObject go = Obj(name, parent);
        // The type is fully qualified because the method's own name, Mesh, hides it inside this
        // class; the mesh has no vertices set here.
        go.AddComponent<MeshFilter>().mesh = new UnityEngine.Mesh();
        go.AddComponent<MeshRenderer>().sharedMaterial = blankMaterial;
        return go;
    }

    // A star as the store and costume select show it: child 0 filled, child 1 empty.
    static GameObject Star(GameObject parent, string name)
    {
        GameObject star = Obj(name, parent);
        Obj("Filled", star);
        Obj("Empty", star);
        return star;
    }

    static List<GameObject> Stars(GameObject parent, int count)
    {
        var stars = new List<GameObject>();
        for (int i = 0; i < count; i++)
            stars.Add(Star(parent, "Star" + (i + 1)));
        return stars;
    }

    // Each reference field left unset gets a new child object named after the field, carrying
    // the field's type (engine types only; the game's own components are set by hand).
    static T Fill<T>(T component) where T : Component
    {
        // Walks from the runtime type up the base classes and stops before MonoBehaviour, so
        // engine base fields are never filled. The null test ends the walk for a type that does
        // not derive from MonoBehaviour.
        for (Type t = component.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
        {
            // DeclaredOnly visits each class level once; together with NonPublic, it reaches the
            // private fields of base classes too.
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Only fields that would be serialized are considered: public ones or ones marked
                // [SerializeField].
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                    continue;
                // Lists and other types that are not UnityEngine.Object are skipped, and so is any
                // field already set. That is why callers assign their fields by hand first and
                // call Fill last.
                if (!typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || (UnityEngine.Object)f.GetValue(component) != null)
                    continue;
                // A GameObject field gets a plain child object named after the field.
                if (f.FieldType == typeof(GameObject))
                    f.SetValue(component, Obj(f.Name, component.gameObject));
                else if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Namespace != null && f.FieldType.Namespace.StartsWith("UnityEngine"))
                    f.SetValue(component, f.FieldType == typeof(Transform) ? Obj(f.Name, component.gameObject).transform : Obj(f.Name, component.gameObject).AddComponent(f.FieldType));
            }
        }
        return component;
    }

    static TextAsset DataFile(string file)
    {
        // The whole file is read at build time; a missing file throws here and ends Load.
        return new TextAsset(File.ReadAllText(Path.Combine(DataFolder, file)));
    }

    static string DataUrl(string file)
    {
        return "file://" + Path.Combine(DataFolder, file);
    }

    // ------------------------------------------------------------------ systems

    static void BuildSystems()
    {
        systems = Obj("Systems", null);

        LocManager loc = Make<LocManager>("LocManager", systems);
        loc.localisedTextCSV = DataFile("Localisation.tsv");
        loc.videoCategoryURL = DataUrl("VideoText.tsv");

        CharacterDatabase characters = Make<CharacterDatabase>("CharacterDatabase", systems);
        characters.databaseCSV = DataFile("Characters.csv");
        characters.biographyURL = DataUrl("Biographies.tsv");
        Make<VehiclePartDatabase>("VehiclePartDatabase", systems).databaseCSV = DataFile("VehicleParts.csv");
        bossDatabase = Make<BossDatabase>("BossDatabase", systems);
        goalDatabase = Make<GoalDatabase>("GoalDatabase", systems);
        goalDatabase.databaseCSV = DataFile("Goals.csv");

        VideoDatabase videos = Make<VideoDatabase>("VideoDatabase", systems);
        videos.databaseURL = DataUrl("Videos.csv");

        GameData data = Make<GameData>("GameData", systems);
        // Each list holds five costs that double at each step, as in 250, 500, 1000, 2000, 4000.
        data.batarangUpgradeCosts = new List<int> { 250, 500, 1000, 2000, 4000 };
        data.magnetUpgradeCosts = new List<int> { 200, 400, 800, 1600, 3200 };
        data.shieldUpgradeCosts = new List<int> { 200, 400, 800, 1600, 3200 };
        data.commonUpgradeCosts = new List<int> { 100, 200, 400, 800, 1600 };
        data.rareUpgradeCosts = new List<int> { 200, 400, 800, 1600, 3200 };
        data.epicUpgradeCosts = new List<int> { 400, 800, 1600, 3200, 6400 };

        MaterialSwitchSourceData materials = Make<MaterialSwitchSourceData>("MaterialSwitchSourceData", systems);
        materials.lockedMaterial = new Material("Locked");
        // The "_Diffuse" texture is set explicitly to null on the locked material.
        materials.lockedMaterial.SetTexture("_Diffuse", null);
        materials.damageMaterial = new Material("Damage");

        environment = Make<EnvironmentDatabase>("EnvironmentDatabase", systems);
        environment.skyboxContainer = Obj("Skyboxes", environment.gameObject);
        environment.keyLight = Make<Light>("KeyLight", environment.gameObject);
        environment.environments = new List<EnvironmentDatabase.Environment>();
        // One entry per enum value, in declaration order. Only Batcave and Gotham count as game
        // environments, with the darker colours and a skybox; the others get white ambient light,
        // a black background, gray fog and no skybox.
        foreach (EnvironmentDatabase.Type type in Enum.GetValues(typeof(EnvironmentDatabase.Type)))
        {
            bool game = type == EnvironmentDatabase.Type.Batcave || type == EnvironmentDatabase.Type.Gotham;
            var env = new EnvironmentDatabase.Environment
            {
                type = type,
                isGameEnvironment = game,
                ambientLightColour = game ? new Color(0.3f, 0.3f, 0.4f) : Color.white,
                gameCameraBackgroundColour = game ? new Color(0.1f, 0.1f, 0.2f) : Color.black,
                keylightColour = Color.white,
                fogColour = game ? new Color(0.2f, 0.2f, 0.3f) : Color.gray,
            };
            if (game)
                env.skybox = Obj(type.ToString(), environment.skyboxContainer, false);
            environment.environments.Add(env);
        }

        UI3DBackgrounds backgrounds = Make<UI3DBackgrounds>("UI3DBackgrounds", systems);
        // Only prefab names are stored here; no background objects are built in this step.
        backgrounds.costumeSelectBackgroundPrefabName = "CostumeSelectBackground";
        backgrounds.eorBackgroundPrefabName = "EORBackground";
        backgrounds.djBackgroundPrefabName = "DJModeBackground";
        backgrounds.cutsceneBackgroundPrefabName = "Cutscene";

        UISkyboxSwitcher skyboxes = Make<UISkyboxSwitcher>("UISkyboxSwitcher", systems);
        skyboxes.builderSkyboxPrefabName = "BuilderSkybox";
        skyboxes.toyviewerSkyboxPrefabName = "ToyViewerSkybox";

        GameObject pfx = Obj("PFXPool", systems);
        // Each pool object carries a GenericObjectPool alongside its own pool component.
        pfx.AddComponent<GenericObjectPool>();
        pfx.AddComponent<PFXPool>();
        GameObject kits = Obj("TrackKitPool", systems);
        kits.AddComponent<GenericObjectPool>();
        kits.AddComponent<TrackKitPool>();

        Make<VOHandler>("VOHandler", systems);
        Make<CameraManager>("CameraManager", systems);
    }

    // ------------------------------------------------------------------ content

    // A prefab for each character and each vehicle part of the data files, where the game loads them.
    static void BuildContent()
    {
        // Characters.csv is also handed to CharacterDatabase. Here, lines starting with "#" and
        // lines with fewer than six comma fields are skipped; column 0 names the prefab and the
        // trimmed column 5 is its Resources key.
        foreach (string line in File.ReadAllLines(Path.Combine(DataFolder, "Characters.csv")))
        {
            string[] v = line.Split(',');
            if (line.StartsWith("#") || v.Length < 6)
                continue;
            Resources.Register(v[5].Trim(), CharacterPrefab(v[0].Trim()));
        }
        foreach (string line in File.ReadAllLines(Path.Combine(DataFolder, "VehicleParts.csv")))
        {
            string[] v = line.Split(',');
            // Needs at least three fields: column 1 names the part prefab and column 2 is its key,
            // and each part gets a single Model child.
            if (line.StartsWith("#") || v.Length < 3)
                continue;
            GameObject part = Prefab(v[1].Trim());
            Mesh("Model", part);
            Resources.Register(v[2].Trim(), part);
        }
    }

    static GameObject CharacterPrefab(string identifier)
    {
        GameObject prefab = Prefab(identifier);
        Character character = prefab.AddComponent<Character>();
        // The Animator is added before Anim runs, so Anim reuses it and the death event lands on
        // the same Animator that Character holds.
        character.animator = prefab.AddComponent<Animator>();
        Mesh("Mesh", prefab);
        Mesh("Cape", prefab);
        Anim(prefab, "Death", "OnDeathAnimationComplete");
        prefab.AddComponent<PlayerAnimationEvents>();
        prefab.AddComponent<PlayAudio>();
        return prefab;
    }

    // ------------------------------------------------------------------ interface

    static void BuildUI()
    {
        UI = Obj("UI", null);
        // Set before any child is made, so Obj copies this layer to every interface object created
        // under UI.
        UI.layer = 5;
        legoUI = UI.AddComponent<LegoBatmanUI>();
        // Both model viewer cameras start inactive under Cameras, which Load creates before
        // BuildUI.
        legoUI.modelViewerRotatingCamera = Make<Camera>("ModelViewerRotatingCamera", cameras, false);
        legoUI.modelViewerUICamera = Make<Camera>("ModelViewerUICamera", cameras, false);

        // Only the title, the tutorial screens, the grapple point, the debug menu, the coin
        // display and the fade start active; the other screens and all popups start hidden.
        titleScreen = Make<TitleScreen>("TitleScreen", UI);
        settingsMenu = Make<SettingsMenu>("SettingsMenu", UI, false);
        storeScreen = Make<StoreScreen>("StoreScreen", UI, false);
        hud = Make<HUD>("HUD", UI, false);
        pauseMenu = Make<PauseMenu>("PauseMenu", UI, false);
        eor = Make<EOR>("EOR", UI, false);
        djMode = Make<DJMode>("DJMode", UI, false);
        legoUI.insertSubscreensAfter = djMode.gameObject;
        tutorialScreens = Make<TutorialScreens>("TutorialScreens", UI);
        grapplePoint = Make<HUDGrapplePoint>("HUDGrapplePoint", UI);
        BuildGoalDisplays();
        BuildDebugMenu();
        CoinDisplay coins = Make<CoinDisplay>("CoinDisplay", UI);
        coins.displayText = Label(coins.gameObject, "Coins", "");
        BuildPopups();
        // Each of the states On, Loading and Off sends FadeOutComplete after AnimationTime.
        Anim(Make<FullScreenFadeOut>("FullScreenFadeOut", UI).gameObject, "On", "FadeOutComplete", "Loading", "FadeOutComplete", "Off", "FadeOutComplete");

        // These run after every UI object exists, because the title and settings screens refer to
        // each other and to djMode and runner.
        BuildTitle();
        BuildSettings();
        BuildStore();
    }

    static void BuildTitle()
    {
        // Called without pairs, so the title screen gets an Animator with no events.
        Anim(titleScreen.gameObject);
        titleScreen.djMode = djMode;
        titleScreen.settingsMenu = settingsMenu;
        titleScreen.gameEndlessRunner = runner;
        titleScreen.builderPrefabName = "Builder";
        titleScreen.costumeSelectPrefabName = "CostumeSelect";
        titleScreen.movieMenuPrefabName = "MovieMenu";
        titleScreen.legoPromoPrefabName = "Promo";
        titleScreen.toyViewerPrefabName = "ToyViewer";
        titleScreen.rotatingCamera = Make<Camera>("Main Camera", cameras);
        GameObject featured = Obj("FeaturedVideo", titleScreen.gameObject);
        titleScreen.featuredVideoAnimator = Anim(featured);
        titleScreen.featuredVideoButton = Obj("FeaturedVideoButton", featured, false);
        titleScreen.featuredVideoHeader = Label(titleScreen.featuredVideoButton, "Header", "");
        titleScreen.featuredVideoBody = Label(titleScreen.featuredVideoButton, "Body", "");
        titleScreen.featuredVideoReward = Label(titleScreen.featuredVideoButton, "Reward", "");
        titleScreen.featuredVideoThumbnail = Make<Image>("Thumbnail", titleScreen.featuredVideoButton);
        foreach (string button in new[] { "Play", "Toys", "Builder", "Movie", "Settings", "Store", "Promo" })
            LocLabel(titleScreen.gameObject, button + "Button", button.ToUpperInvariant());
        titleScreen.pushNotificationIcon_Builder = Obj("BuilderNotification", titleScreen.gameObject);
        titleScreen.pushNotificationIcon_Store = Obj("StoreNotification", titleScreen.gameObject);
        LocLabel(titleScreen.pushNotificationIcon_Builder, "Badge", "NEW");
        LocLabel(titleScreen.pushNotificationIcon_Store, "Badge", "NEW");
        // Fill comes last, so the fields set above are kept and only the ones still empty get new
        // children.
        Fill(titleScreen);
    }

    static void BuildSettings()
    {
        settingsMenu.gameObject.AddComponent<LocNotifier>();
        settingsMenu.titleScreen = titleScreen;
        settingsMenu.languageButtonText = Label(settingsMenu.gameObject, "LanguageButton", "");
        LocLabel(settingsMenu.gameObject, "Title", "SETTINGS");
        LocLabel(settingsMenu.gameObject, "MusicLabel", "MUSIC");
        LocLabel(settingsMenu.gameObject, "SFXLabel", "SOUND");
        Fill(settingsMenu);
    }

    static void BuildStore()
    {
        LocLabel(storeScreen.gameObject, "Title", "STORE");
        storeScreen.tabs = new List<StoreCategoryTab>();
        // Five tabs in a fixed order, each with Selected and Unselected children. The Characters
        // tab alone gets a null pushNotification; the others get a "Notification" child.
        foreach (string name in new[] { "Characters", "Chassis", "Hood", "Weapon", "Wheel" })
        {
            GameObject tab = Obj("Tab" + name, storeScreen.gameObject);
            Obj("Selected", tab);
            Obj("Unselected", tab);
            storeScreen.tabs.Add(new StoreCategoryTab { tab = tab, pushNotification = name == "Characters" ? null : Obj("Notification", tab) });
        }
        storeScreen.scrollAreaParent = Obj("Rows", storeScreen.gameObject);

        GameObject character = Prefab("CharacterUpgrade");
        StoreItemUpgradeCharacter characterItem = character.AddComponent<StoreItemUpgradeCharacter>();
        characterItem.animator = character.AddComponent<Animator>();
        // Five stars under a "Levels" child, named Star1 to Star5.
        characterItem.upgradeLevels = Stars(Obj("Levels", character), 5);
        Fill(characterItem);
        storeScreen.characterUpgradePrefab = character;

        GameObject part = Prefab("VehiclePartUpgrade");
        StoreItemUpgradeVehicle partItem = part.AddComponent<StoreItemUpgradeVehicle>();
        partItem.animator = part.AddComponent<Animator>();
        partItem.upgradeLevels = Stars(Obj("Levels", part), 5);
        Fill(partItem);
        storeScreen.vehiclePartUpgradePrefab = part;

        GameObject locked = Prefab("LockedUpgrade");
        // The locked item gets no hand-set fields, so Fill creates all of its object fields.
        Fill(locked.AddComponent<StoreItemLocked>());
        storeScreen.lockedUpgradePrefab = locked;
    }

    static void BuildPopups()
    {
        legoUI.popupGeneric = Popup<PopupGeneric>("PopupGeneric");
        Fill(legoUI.popupGeneric);
        // The yes/no popup uses the same PopupGeneric type as the generic popup and differs only
        // by its Question label.
        legoUI.popupYesNo = Popup<PopupGeneric>("PopupYesNo");
        LocLabel(legoUI.popupYesNo.gameObject, "Question", "Are you sure you want to quit?");
        Fill(legoUI.popupYesNo);
        legoUI.popupNeedCoins = Popup<PopupNeedCoins>("PopupNeedCoins");
        LocLabel(legoUI.popupNeedCoins.gameObject, "Message", "You need more coins!");
        // The internet popup reuses the PopupNeedCoins type with another message; neither of the
        // PopupNeedCoins popups is passed to Fill.
        legoUI.popupInternet = Popup<PopupNeedCoins>("PopupInternet");
        LocLabel(legoUI.popupInternet.gameObject, "Message", "An internet connection is required.");
        // storeScreen already exists from BuildUI, even though BuildStore only fills it in after
        // this step.
        legoUI.store = storeScreen;
    }

    static T Popup<T>(string name) where T : MonoBehaviour
    {
        T popup = Make<T>(name, UI, false);
        // Reflection looks for a public instance field named "animator" on the runtime type. A T
        // without one makes GetField return null and SetValue throw. The hide state "Out" sends
        // HideAnimationComplete.
        popup.GetType().GetField("animator").SetValue(popup, Anim(popup.gameObject, "Out", "HideAnimationComplete"));
        return popup;
    }

    static void BuildGoalDisplays()
    {
        // The goal complete display starts hidden. Its holder and its animator are the same
        // object, whose "Out" state sends DisablePopup.
        GameObject complete = Obj("GoalComplete", UI, false);
        goalDatabase.goalDisplayPrefab = HUDGoalRow();
        goalDatabase.goalDisplayHolder = complete;
        goalDatabase.goalCompleteAnimator = Anim(complete, "Out", "DisablePopup");
        complete.AddComponent<HUDBossIntroAnimationResponder>();
    }

    static void BuildDebugMenu()
    {
        DebugMenu debug = Make<DebugMenu>("DebugMenu", UI);
        debug.endlessRunner = runner;
        // The debug menu itself is active, but its Content node, which holds every button, starts
        // hidden.
        debug.contentNode = Obj("Content", debug.gameObject, false);
        debug.gameButtons = new List<Button>();
        debug.frontendButtons = new List<Button>();
        // Only the names and Button components are made here; the game list gets five buttons and
        // the frontend list three.
        foreach (string name in new[] { "SkipToBoss_Joker", "SkipToBoss_Penguin", "SkipToArea_Gotham", "SkipToArea_Rooftops", "SkipToArea_Arkham" })
            debug.gameButtons.Add(Make<Button>(name, debug.contentNode));
        foreach (string name in new[] { "AddCoins", "ResetSaveData", "UnlockEverything" })
            debug.frontendButtons.Add(Make<Button>(name, debug.contentNode));
    }
}
