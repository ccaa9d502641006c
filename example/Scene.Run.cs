// The scene, part 2: the run (the game object, its camera, the player and track prefabs) and the
// run's screens (HUD, pause menu, end of round, DJ mode, tutorials, grapple prompt).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// A shared effect prefab that TrackItem gives every jump and slide platform. TrackPrefab sets
    /// it before building any kit, so Chunk must not run before that.
    /// </summary>
    static GameObject explosion;

    /// <summary>
    /// Wires the runner and DJ mode to the screens held in Scene's fields, then builds the camera,
    /// player, track, object pool, cutscene and every run screen. BuildHUD must come before
    /// BuildPauseMenu, which reuses the HUD's goal row prefab.
    /// </summary>
    static void BuildRun()
    {
        runner.titleScreen = titleScreen;
        runner.djMode = djMode;
        runner.eor = eor;
        runner.hud = hud;
        runner.pauseMenu = pauseMenu;
        djMode.titleScreen = titleScreen;

        BuildCamera();
        runner.playerPrefab = PlayerPrefab();
        runner.trackPrefab = TrackPrefab();
        // The pool is a child of the runner, with both pool components on the one object.
        GameObject pool = Obj("TrackObjectPool", runner.gameObject);
        pool.AddComponent<GenericObjectPool>();
        pool.AddComponent<TrackObjectPool>();

        // The cutscene prefab holds a single mesh and is registered as UI/Cutscene.
        GameObject cutscene = Prefab("Cutscene");
        Mesh("Batwing", cutscene);
        Resources.Register("UI/Cutscene", cutscene);

        BuildHUD();
        BuildPauseMenu();
        BuildEOR();
        BuildDJMode();
        BuildTutorialScreens();
        // Success and Fail both end by sending HideGrappleUIAnimation.
        grapplePoint.animator = Anim(grapplePoint.gameObject, "Success", "HideGrappleUIAnimation", "Fail", "HideGrappleUIAnimation");
        Fill(grapplePoint);
    }

    // ------------------------------------------------------------------ camera, player, track

    static void BuildCamera()
    {
        // The camera is a child of the runner, and its follow controller is stored on the runner.
        GameObject camera = Obj("GameCamera", runner.gameObject);
        camera.AddComponent<Camera>();
        FollowCameraController follow = runner.followCamera = camera.AddComponent<FollowCameraController>();
        follow.moveWithPlayerPercent = 0.25f;
        // The grapple runs Fire, Pull, Swing and Fall; Fall is the Character view again.
        follow.profiles = new List<FollowCameraController.CameraProfile>
        {
            CameraProfile(CameraProfileType.Character, 6, 3, 15, 60, 0.5f),
            CameraProfile(CameraProfileType.GrappleFire, 7, 3.5f, 10, 65, 0.3f),
            CameraProfile(CameraProfileType.GrapplePull, 8, 2, 0, 70, 0.5f),
            CameraProfile(CameraProfileType.GrappleSwing, 9, 1, -10, 70, 0.5f),
            CameraProfile(CameraProfileType.GrappleFall, 6, 3, 15, 60, 0.5f),
        };
        // The large shake is twice as fast, three times as strong and twice as long as the small
        // one.
        follow.shakeProfiles = new List<CameraShake>
        {
            new CameraShake { type = CameraShakeType.Small, speed = 4, magnitude = 0.1f, duration = 0.3f },
            new CameraShake { type = CameraShakeType.Large, speed = 8, magnitude = 0.3f, duration = 0.6f },
        };
    }

    static FollowCameraController.CameraProfile CameraProfile(CameraProfileType type, float distance, float height, float pitch, float fov, float time)
    {
        // Argument order matters: CameraProfile(Character, 6, 3, 15, 60, 0.5f) sets distance 6,
        // height 3, pitch 15, a 60 degree field of view and 0.5 interpolation time. The grapple
        // views go further back and lower as the grapple goes on, down to pitch -10 for the swing.
        return new FollowCameraController.CameraProfile { type = type, distance = distance, height = height, pitch = pitch, fovDegrees = fov, interpolationTime = time };
    }

    static GameObject MeshPrefab(string name)
    {
        // Every mesh prefab has one child named Mesh.
        GameObject prefab = Prefab(name);
        Mesh("Mesh", prefab);
        return prefab;
    }

    /// <summary>
    /// The player prefab carries movement, input, a material switch and one component per power-up
    /// on its root. Its batarang projectile is a mesh prefab with a Projectile component.
    /// </summary>
    static GameObject PlayerPrefab()
    {
        GameObject prefab = Prefab("Player");
        Player player = prefab.AddComponent<Player>();
        prefab.AddComponent<PlayerMovement>();
        prefab.AddComponent<PlayerInput>();
        prefab.AddComponent<MaterialSwitch>();
        player.projectilePrefab = MeshPrefab("Batarang");
        player.projectilePrefab.AddComponent<Projectile>();
        // The weapon locator is a child 1.2 units above the player's origin.
        Obj("LOCATOR_Weapon", prefab).transform.localPosition = new Vector3(0, 1.2f, 0);
        // The vehicle is created under the player with its own Vehicle component and a chassis
        // animator.
        GameObject vehicle = Obj("Vehicle", prefab, false);
        player.vehicle = vehicle.AddComponent<Vehicle>();
        player.vehicle.chassisAnimator = vehicle.AddComponent<Animator>();

        // The tutorial, the grapple and the vehicle restrict the moves; the others allow all.
        prefab.AddComponent<PowerUpTutorial>().flags = PowerUp.Flags.None;
        PowerUpVehicle car = prefab.AddComponent<PowerUpVehicle>();
        // The vehicle allows only lane changes. Its speed eases in from 0 to 1 and back out from 1
        // to 0 over one unit of curve time.
        car.flags = PowerUp.Flags.CanChangeLanes;
        car.speedRampUp = AnimationCurve.EaseInOut(0, 0, 1, 1);
        car.speedRampDown = AnimationCurve.EaseInOut(0, 1, 1, 0);
        GameObject shield = Prefab("PFX_Shield");
        shield.AddComponent<ParticleSystem>();
        // The shield effect is a particle prefab with a timer particle child.
        Obj("PFX_Shield_Timer", shield).AddComponent<ParticleSystem>();
        prefab.AddComponent<PowerUpShield>().shieldPFXPrefab = shield;
        prefab.AddComponent<PowerUpInvincibilityFlash>();
        PowerUpGrappleBeam grapple = prefab.AddComponent<PowerUpGrappleBeam>();
        grapple.flags = PowerUp.Flags.None;
        grapple.projectilePrefab = MeshPrefab("GrappleHook");
        grapple.weaponPrefab = MeshPrefab("GrappleGun");
        grapple.ropeMaterial = new Material("Rope");
        grapple.launchSpeed = 40.0f;
        // The grapple's offset rises linearly from 0 to 0.5 across the curve and is scaled by 1.
        grapple.offsetCurve = AnimationCurve.Linear(0, 0, 1, 0.5f);
        grapple.offsetCurveScale = 1.0f;
        prefab.AddComponent<PowerUpAreaTransition>();
        return prefab;
    }

    /// <summary>
    /// Builds the kits first, then the difficulty list that strings them together, and returns the
    /// track's object.
    /// </summary>
    static GameObject TrackPrefab()
    {
        explosion = Prefab("PFX_Explosion");
        explosion.AddComponent<ParticleSystem>();

        // Kits of 40 m: the tutorial's five, then the run's; each difficulty starts on an easy one.
        GameObject t1 = Chunk("Tutorial1", "Tutorial_SwipeUp 1 8", "jump 1 12", "Tutorial_SwipeDown 1 24", "slide 1 28");
        // In "studs 0 12" the five studs sit in lane 0 at 12, 14, 16, 18 and 20.
        GameObject t2 = Chunk("Tutorial2", "Tutorial_SwipeLeft 1 8", "studs 0 12", "Tutorial_SwipeRight 0 26", "studs 1 30");
        GameObject t3 = Chunk("Tutorial3", "Tutorial_UseProjectile 1 8", "jump 1 30");
        GameObject t4 = Chunk("Tutorial4", "Tutorial_UseGrapple 1 4", "grapple 1 24");
        // Names such as Tutorial_UseVehicleA are not item kinds, so TrackItem turns them into
        // trigger volumes of that type.
        GameObject t5 = Chunk("Tutorial5", "Tutorial_UseVehicleA 1 6", "vehicle 1 10", "vehicle 1 14", "vehicle 1 18", "Tutorial_UseVehicleB 1 26");
        GameObject a = Chunk("Run", "studs 1 4", "vehicle 0 16", "vehicle 0 20", "vehicle 0 24", "jump 1 30");
        GameObject b = Chunk("Hurdles", "shield 1 4", "slide 1 10", "studs 2 14", "jump 0 26", "vehicle 2 30");
        GameObject c = Chunk("Grapple", "grapple 1 32", "studs 1 12");
        GameObject d = Chunk("Mixed", "jump 1 8", "jump 2 8", "studs 0 12", "slide 0 26", "slide 1 26", "vehicle 2 30");
        GameObject open = Chunk("Open", "studs 0 6", "studs 2 22");

        Track track = Prefab("Track").AddComponent<Track>();
        // Arguments are type, player speed, area, next difficulty, length and kits, with speed
        // rising from 8 in the tutorials to 14 in the second round. The trigger difficulties name
        // themselves as next and use only the Open kit. No entry names Arkham_Intro, Joker_Trigger
        // or Round2_Batcave_Intro as its next. Arkham_Intro and Round2_Batcave_Intro are named
        // elsewhere only as the bosses' next difficulties.
        track.difficulties = new List<TrackDifficulty>
        {
            Difficulty(TrackChunkDifficulty.Tutorial, 8, TrackArea.Batcave, TrackChunkDifficulty.Tutorial2, 1, t1),
            Difficulty(TrackChunkDifficulty.Tutorial2, 8, TrackArea.Batcave, TrackChunkDifficulty.Tutorial3, 1, t2),
            Difficulty(TrackChunkDifficulty.Tutorial3, 8, TrackArea.Batcave, TrackChunkDifficulty.Tutorial4, 1, t3),
            Difficulty(TrackChunkDifficulty.Tutorial4, 8, TrackArea.Batcave, TrackChunkDifficulty.BatCave_1, 2, t4, t5),
            Difficulty(TrackChunkDifficulty.BatCave_1, 10, TrackArea.Batcave, TrackChunkDifficulty.Gotham_Transition, 6, a, b, c, d),
            Difficulty(TrackChunkDifficulty.Gotham_Transition, 11, TrackArea.Gotham, TrackChunkDifficulty.Gotham_Intro, 1, a),
            Difficulty(TrackChunkDifficulty.Gotham_Intro, 11, TrackArea.Gotham, TrackChunkDifficulty.RoofTops_Intro, 4, a, b, c, d),
            Difficulty(TrackChunkDifficulty.RoofTops_Intro, 12, TrackArea.RoofTops, TrackChunkDifficulty.RoofTops_1, 2, c, a),
            Difficulty(TrackChunkDifficulty.RoofTops_1, 12, TrackArea.RoofTops, TrackChunkDifficulty.Penguin_Trigger, 4, a, d, b, c),
            Difficulty(TrackChunkDifficulty.Penguin_Trigger, 12, TrackArea.RoofTops, TrackChunkDifficulty.Penguin_Trigger, 1, open),
            Difficulty(TrackChunkDifficulty.Arkham_Intro, 13, TrackArea.Arkham, TrackChunkDifficulty.Arkham_Boss_Trigger, 4, a, b, c, d),
            Difficulty(TrackChunkDifficulty.Arkham_Boss_Trigger, 13, TrackArea.Arkham, TrackChunkDifficulty.Arkham_Boss_Trigger, 1, open),
            Difficulty(TrackChunkDifficulty.Joker_Trigger, 13, TrackArea.Arkham, TrackChunkDifficulty.Joker_Trigger, 1, open),
            Difficulty(TrackChunkDifficulty.Round2_Batcave_Intro, 14, TrackArea.Batcave, TrackChunkDifficulty.Gotham_Intro, 4, a, b, c, d),
        };
        // The run's areas end in the transition cutscene; the last difficulty loops back.
        foreach (TrackDifficulty difficulty in track.difficulties)
        {
            // Difficulties not named in these tests keep whatever ending a new TrackDifficulty
            // starts with.
            if (difficulty.type == TrackChunkDifficulty.Round2_Batcave_Intro)
                difficulty.ending = TrackDifficulty.Ending.Loop;
            else if (difficulty.type == TrackChunkDifficulty.BatCave_1 || difficulty.type == TrackChunkDifficulty.Gotham_Intro || difficulty.type == TrackChunkDifficulty.RoofTops_Intro)
                difficulty.ending = TrackDifficulty.Ending.Transition;
        }
        return track.gameObject;
    }

    static TrackDifficulty Difficulty(TrackChunkDifficulty type, float speed, TrackArea area, TrackChunkDifficulty next, int length, params GameObject[] chunks)
    {
        // The kits are shared objects, since a, b, c and d appear in several difficulties. Only
        // the array of references is copied into the new list.
        return new TrackDifficulty { type = type, playerSpeed = speed, area = area, next = next, length = length, chunks = new List<GameObject>(chunks) };
    }

    // A kit with its objects, each "kind lane metres": jump, slide, stud, studs (five, 2 m apart),
    // vehicle, shield, grapple, or a trigger volume's type.
    static GameObject Chunk(string name, params string[] items)
    {
        GameObject prefab = Prefab(name);
        TrackKit kit = prefab.AddComponent<TrackKit>();
        kit.chunk = prefab.AddComponent<TrackChunk>();
        foreach (string item in items)
        {
            // Each item is split on single spaces into kind, lane and metres. The lane goes
            // through int.Parse and the metres through an invariant float parse.
            string[] w = item.Split(' ');
            float distance = float.Parse(w[2], CultureInfo.InvariantCulture);
            for (int i = 0; i < (w[0] == "studs" ? 5 : 1); i++)
                TrackItem(prefab, w[0] == "studs" ? "stud" : w[0], int.Parse(w[1]), distance + 2 * i);
        }
        // Collects every TrackObject under the kit, inactive ones included, so it must run after
        // all items exist.
        kit.chunk.trackObjects.AddRange(prefab.GetComponentsInChildren<TrackObject>(true));
        return prefab;
    }

    static void TrackItem(GameObject chunk, string kind, int lane, float distance)
    {
        GameObject item = Obj(kind, chunk);
        // x is (1 - lane) * 2, so lane 0 sits at x 2, lane 1 at 0 and lane 2 at -2. z is minus the
        // distance, so an item 12 m on sits at z -12.
        item.transform.localPosition = new Vector3((1 - lane) * 2.0f, 0, -distance);
        switch (kind)
        {
            case "jump":
            case "slide":
                OnTrackPlatform platform = item.AddComponent<OnTrackPlatform>();
                platform.interactionType = kind == "jump" ? OnTrackPlatform.InteractionTypes.CanJump : OnTrackPlatform.InteractionTypes.CanSlide;
                platform.artContainer = Mesh("Art", item);
                // Jump art sits 0.5 up and slide art 2 up.
                platform.artContainer.transform.localPosition = new Vector3(0, kind == "jump" ? 0.5f : 2.0f, 0);
                // The platform is marked present only in its own lane, at the item's distance.
                platform.presentInLane[lane] = true;
                platform.distanceInLane[lane] = distance;
                // Damage and destruction both use the shared explosion prefab.
                platform.damagePFXPrefab = platform.destructionPFXPrefab = explosion;
                break;
            case "stud":
            case "vehicle":
            case "shield":
                Mesh("Art", item);
                item.AddComponent<OnTrackPickup>().type = kind == "stud" ? OnTrackPickup.PickupType.Stud : kind == "vehicle" ? OnTrackPickup.PickupType.Vehicle : OnTrackPickup.PickupType.Shield;
                break;
            case "grapple":
                // A grapple point ignores its lane and is placed at x 0, 6 up. Its destination is
                // 6 down and 6 further on, so it sits at height 0 relative to the kit and 6 m past
                // the point.
                item.transform.localPosition = new Vector3(0, 6, -distance);
                Mesh("Art", item);
                GameObject landing = Obj("Destination", item);
                landing.transform.localPosition = new Vector3(0, -6, -6);
                item.AddComponent<TrackObjectGrappleBeamPoint>().destinationVolume = landing;
                break;
            default:
                // The kind must match a TriggerVolume.Type name exactly, including case. Any other
                // word throws ArgumentException while the kit is being built.
                item.AddComponent<TriggerVolume>().type = (TriggerVolume.Type)Enum.Parse(typeof(TriggerVolume.Type), kind);
                break;
        }
    }

    // ------------------------------------------------------------------ screens

    // A goal row for the HUD and pause menu; the complete and incomplete views share their texts.
    static GameObject HUDGoalRow()
    {
        GameObject row = Prefab("GoalRow");
        HUDGoalDisplay display = row.AddComponent<HUDGoalDisplay>();
        display.animator = Anim(row);
        // Each pair of fields gets one object, so both views of a row write to the same label.
        display.complete_description = display.incomplete_description = Label(row, "Description", "");
        display.complete_rewardDescription = display.incomplete_rewardDescription = Label(row, "Reward", "");
        display.complete_progressStatus = display.incomplete_progressStatus = Label(row, "Progress", "");
        display.complete_progressBar = display.incomplete_progressBar = Obj("ProgressBar", row);
        display.complete_icon = display.incomplete_icon = Make<Image>("Icon", row);
        return row;
    }

    /// <summary>
    /// The HUD's track time scale curve starts at 0.5 and reaches 1 at 3 s, so 1.5 s into the goal
    /// display it is 0.75.
    /// </summary>
    static void BuildHUD()
    {
        GameObject root = hud.gameObject;
        Anim(root);
        hud.distanceDisplay = Label(root, "Distance", "");
        hud.coinsDisplay = Label(root, "Coins", "");
        hud.pauseButton = Obj("PauseButton", root);

        // The vehicle charge group holds its animator, a Damage child with its own animator, and
        // two fill bars. FillA is the one ShowText reports.
        hud.vehicleCharge = Obj("VehicleCharge", root);
        hud.vehicleChargeAnimator = Anim(hud.vehicleCharge);
        hud.vehicleDamageAnimator = Anim(Obj("Damage", hud.vehicleCharge));
        hud.vehicleChargeFillA = Obj("FillA", hud.vehicleCharge);
        hud.vehicleChargeFillB = Obj("FillB", hud.vehicleCharge);

        // Child 0 of an icon is the empty slot, child 1 the batarang.
        hud.batarangIconsGroup = Obj("Batarangs", root);
        hud.batarangIcons = new List<GameObject>();
        for (int i = 1; i <= 8; i++)
        {
            GameObject icon = Obj("Batarang" + i, hud.batarangIconsGroup);
            // Empty is created before Full, so Empty is child 0 and Full is child 1, as the
            // comment above requires.
            Label(icon, "Empty", "-");
            Label(icon, "Full", "B");
            hud.batarangIcons.Add(icon);
        }
        hud.vehicleIconsGroup = Obj("Missiles", root);
        hud.vehicleIconsAnimator = Anim(hud.vehicleIconsGroup);
        hud.vehicleProjectilesCountText = Label(hud.vehicleIconsGroup, "Count", "");

        // The goal list's animator sits beside the list it shows ("In") and hides ("Out", and its
        // entry state), so that an "In" still reaches it while the list is hidden.
        hud.goalList = Obj("Goals", root);
        hud.goalListAnimator = Anim(Obj("GoalsAnimator", root));
        // The list is hidden on entering the animator, shown at once on In, and hidden
        // AnimationTime after Out starts.
        hud.goalListAnimator.AddEvent(Animator.EntryState, hud.goalList, false, 0.0f);
        hud.goalListAnimator.AddEvent("In", hud.goalList, true, 0.0f);
        hud.goalListAnimator.AddEvent("Out", hud.goalList, false, AnimationTime);
        hud.goalDisplayPrefab = HUDGoalRow();
        // The run starts at half speed while the goals show and reaches full speed in 3 s.
        hud.initialGoalDisplayTrackTimeScale = AnimationCurve.Linear(0, 0.5f, 3, 1);
    }

    static void BuildPauseMenu()
    {
        GameObject root = pauseMenu.gameObject;
        Label(root, "Title", "PAUSED");
        // Each button label is its name in capitals, such as RESUME.
        foreach (string button in new[] { "Resume", "Restart", "Home" })
            Label(root, button + "Button", button.ToUpperInvariant());
        // The pause menu reuses the HUD's goal row prefab rather than building its own.
        pauseMenu.goalsPrefab = hud.goalDisplayPrefab;
        pauseMenu.goalsContainer = Obj("Goals", root);
        Fill(pauseMenu);
    }

    /// <summary>
    /// The end-of-round screen is filled on the scene's eor object and builds its own goal row
    /// prefab.
    /// </summary>
    static void BuildEOR()
    {
        GameObject root = eor.gameObject;
        eor.animator = Anim(root);
        eor.distanceDisplay = Label(root, "Distance", "");
        eor.coinsDisplay = Label(root, "Coins", "");
        eor.highscore = Label(root, "Highscore", "");
        foreach (string button in new[] { "Continue", "Restart", "Quit", "Store" })
            Label(root, button + "Button", button.ToUpperInvariant());
        eor.goalDisplayParent = Obj("Goals", root);
        eor.rewardName = Label(root, "RewardName", "");
        eor.rewardRarity = Label(root, "RewardRarity", "");
        eor.rewardStars = Stars(Obj("RewardStars", root), 5);

        GameObject row = Prefab("EORGoalRow");
        EORGoalDisplay display = row.AddComponent<EORGoalDisplay>();
        display.animator = Anim(row);
        // As in HUDGoalRow, the complete and incomplete fields share each object.
        display.goalComplete_Description = display.goalIncomplete_Description = Label(row, "Description", "");
        display.goalComplete_RewardDescription = display.goalIncomplete_RewardDescription = Label(row, "Reward", "");
        display.goalComplete_ProgressStatus = display.goalIncomplete_ProgressStatus = Label(row, "Progress", "");
        display.goalCompleteProgressBar = display.goalIncompleteProgressBar = Obj("ProgressBar", row);
        display.goalComplete_Icon = display.goalIncomplete_Icon = Make<Image>("Icon", row);
        display.skipCost = Label(row, "SkipCost", "");
        Fill(display);
        eor.goalDisplayPrefab = row;

        GameObject background = Prefab("EORBackground");
        EORBackground backdrop = background.AddComponent<EORBackground>();
        backdrop.animator = Anim(background);
        Fill(backdrop);
        // The background is registered as UI/EORBackground, while the goal row is held by the
        // end-of-round screen instead.
        Resources.Register("UI/EORBackground", background);
    }

    /// <summary>
    /// DJ mode is filled on the scene's djMode object, and its background is a separate registered
    /// prefab.
    /// </summary>
    static void BuildDJMode()
    {
        GameObject root = djMode.gameObject;
        Anim(root);
        // These names match the two states whose lengths are set below on the background's camera
        // animator.
        djMode.cameraAnimationList = new List<string> { "Orbit", "Zoom" };
        djMode.endSequenceDuration = 2.0f;
        djMode.progressBarPercentage = Label(root, "Progress", "");
        djMode.streakPopup = Obj("Streak", root);
        djMode.streakText = Label(djMode.streakPopup, "Text", "");
        djMode.accuracyIndicator = Obj("Accuracy", root);
        djMode.accuracyLights = new List<GameObject>();
        for (int i = 1; i <= 5; i++)
            djMode.accuracyLights.Add(Obj("Light" + i, djMode.accuracyIndicator));

        // Lane 0 (right arrow) to lane 2 (left arrow); notes come down each path from far z to its
        // button at z = 0.
        djMode.paths = new List<DJModeNotePath>();
        GameObject note = MeshPrefab("Note");
        for (int i = 0; i < 3; i++)
        {
            GameObject lane = Obj("Lane" + i, root);
            // Lanes sit at x 2, 0 and -2, matching the track's lane spacing, 2 units below the
            // root.
            lane.transform.localPosition = new Vector3(2 - 2 * i, -2, 0);
            GameObject path = Mesh("Path", lane);
            // The path is centred 5 along z and scaled to 10 long and 0.1 thick.
            path.transform.localPosition = new Vector3(0, 0, 5);
            path.transform.localScale = new Vector3(1, 0.1f, 10);
            GameObject button = Mesh("Button", lane);
            button.AddComponent<Animator>();
            // All three lanes share one note prefab.
            djMode.paths.Add(new DJModeNotePath { path = path, button = button, buttonPFX = Anim(Obj("ButtonPFX", lane)).gameObject, targetPrefab = note, noteContainerParent = Obj("Notes", lane) });
        }
        // Each list has one track of eight beats, which makes two bars. Hard beats can light two
        // lanes at once, as in "110".
        djMode.easyTracks = new List<DJModeTrack> { DJTrack("DJEasy", 0, 120, "100", "010", "001", "000", "001", "010", "100", "000") };
        djMode.mediumTracks = new List<DJModeTrack> { DJTrack("DJMedium", 1, 140, "100", "010", "001", "010", "100", "001", "010", "100") };
        djMode.hardTracks = new List<DJModeTrack> { DJTrack("DJHard", 2, 160, "110", "011", "101", "010", "100", "011", "110", "001") };
        Fill(djMode);

        GameObject background = Prefab("DJModeBackground");
        // The camera moves DJ mode plays, with their lengths.
        DJModeBackground backdrop = Fill(background.AddComponent<DJModeBackground>());
        backdrop.cameraAnimator.SetLength("Orbit", 4.0f);
        backdrop.cameraAnimator.SetLength("Zoom", 2.5f);
        // The background is switched off before it is registered.
        background.SetActive(false);
        Resources.Register("UI/DJModeBackground", background);
    }

    // Beats are "lane 0, 1, 2" flags, four to a bar.
    static DJModeTrack DJTrack(string name, int difficulty, int bpm, params string[] beats)
    {
        DJModeTrack track = Prefab(name).AddComponent<DJModeTrack>();
        // The music name is "Music_" plus the track's name, such as Music_DJEasy.
        track.musicTrackName = "Music_" + name;
        track.difficulty = difficulty;
        track.BPM = bpm;
        track.noteSpeed = 8;
        track.bars = new List<DJModeBar>();
        // Beats are taken four at a time, and a trailing group of fewer than four is dropped, so
        // ten beats give two bars.
        for (int i = 0; i + 3 < beats.Length; i += 4)
            track.bars.Add(new DJModeBar { beat1 = beats[i], beat2 = beats[i + 1], beat3 = beats[i + 2], beat4 = beats[i + 3] });
        return track;
    }

    static void BuildTutorialScreens()
    {
        // The swipe overlay ends in an Off state, and every other overlay uses Out.
        tutorialScreens.swipeOverlay = TutorialOverlay("Swipe", "SWIPE!", "Off");
        tutorialScreens.projectileOverlayA = TutorialOverlay("ProjectileA", "Batarangs break obstacles. Tap to continue.", "Out");
        tutorialScreens.projectileOverlayB = TutorialOverlay("ProjectileB", "Tap to throw a batarang.", "Out");
        tutorialScreens.grappleOverlay = TutorialOverlay("Grapple", "Tap when the grapple icon shows to swing across.", "Out");
        tutorialScreens.vehicleOverlayA = TutorialOverlay("VehicleA", "Vehicle pickups charge the vehicle. Tap to continue.", "Out");
        tutorialScreens.vehicleOverlayB = TutorialOverlay("VehicleB", "Tap to launch the vehicle.", "Out");
        // DJ mode shows the tutorial screens for its overlay alone, so its out animation hides them.
        tutorialScreens.djModeOverlay = TutorialOverlay("DJMode", "Press the arrow keys as the notes reach the buttons.", "Out", "OutAnimationComplete");
        // This responder gets the tutorial screens so that its OutAnimationComplete event can
        // reach them.
        tutorialScreens.djModeOverlay.gameObject.AddComponent<TutorialScreenAnimationResponder>().tutorials = tutorialScreens;
    }

    // An overlay that hides itself when its out animation ends; its entry state is hidden.
    static Animator TutorialOverlay(string name, string text, string outState, string outMethod = "DisablePopup")
    {
        GameObject overlay = Obj(name, tutorialScreens.gameObject, false);
        Label(overlay, "Text", text);
        // The same responder type the boss popups use receives DisablePopup on this overlay.
        overlay.AddComponent<HUDBossIntroAnimationResponder>();
        Animator animator = Anim(overlay, outState, outMethod);
        // The entry state also sends DisablePopup at time 0, so the overlay hides as soon as its
        // animator enters.
        animator.AddEvent(Animator.EntryState, "DisablePopup", 0.0f);
        return animator;
    }
}
