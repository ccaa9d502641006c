/*
 * Drives each menu screen through the scene that TestScene.Start builds, using scripted commands
 * ("call", "frames", "key", "drag") and raw touches, then reads the outcome from the screen stack,
 * the Show dump, the log and saved player data. The first half walks one whole job per screen; the
 * second half, after the rules divider, pins single rules such as carousel snapping, store row
 * order, web link choice and language wrapping. Each test begins with its own TestScene.Start. The
 * tests that set Scene.PrefsFile delete that file themselves before they return.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestScene;

// The menu screens: one job each through the scene the start builds, then the rules they rest on.
public class MenuTests
{
    /// <summary>
    /// Looks up a scene object by its path and returns its component of type T, so a test can read
    /// fields the Show dump does not list.
    /// </summary>
    static T Find<T>(string path) where T : Component
    {
        return Program.Find(path).GetComponent<T>();
    }

    /// <summary>
    /// World position of the model viewer's rotating camera; tests compare two reads to tell
    /// whether a drag or touch orbited or zoomed the view.
    /// </summary>
    static Vector3 ViewerCamera()
    {
        return LegoBatmanUI.GetModelViewerRotatingCamera().transform.position;
    }

    // One frame with these fingers down.
    static void Touches(params (int id, float x, float y, TouchPhase phase)[] fingers)
    {
        // Each tuple becomes one Touch with its finger id, screen position and phase; the set is
        // installed and exactly one frame runs, so every call is one input frame. Calling it with
        // no fingers lifts them all, as the pinch below does.
        Input.SetTouches(fingers.Select(f => new Touch { fingerId = f.id, position = new Vector2(f.x, f.y), phase = f.phase }).ToArray());
        TestScene.Run("frames 1");
    }

    [Fact]
    public void TitleOpensEveryScreenAndEachBackBringsItBack()
    {
        // A fresh scene: the menu music must already be playing and no notification may show
        // before any screen has been visited.
        TestScene.Start();
        Assert.True(TestScene.Logged("[Audio] Play LBM_Music_MainMenu"));
        Assert.DoesNotContain("Notification", TestScene.Show());
        TestScene.Run("key Y");

        // Each row is the TitleScreen method that opens a screen, the name that screen must have
        // at the top of the stack, and the method on that screen that goes back; the rows do not
        // share one back method.
        string[][] screens =
        {
            new[] { "LaunchCostumeSelect", "CostumeSelect", "Exit" },
            new[] { "LaunchToyViewer", "ToyViewer", "ReturnToTitle" },
            new[] { "LaunchBuilder", "Builder", "OnBackButtonPressed" },
            new[] { "LaunchMovieMenu", "MovieMenu", "OnBackButtonPressed" },
            new[] { "LaunchSettings", "SettingsMenu", "OnBackButtonPressed" },
            new[] { "LaunchStore", "StoreScreen", "OnBackButtonPressed" },
            new[] { "LegoMovieExperienceButtonPressed", "Promo", "OnBackButtonPressed" },
        };
        foreach (string[] s in screens)
        {
            // Ten frames let the screen transition finish before the stack is read.
            TestScene.Run("call TitleScreen " + s[0], "frames 10");
            Assert.StartsWith("Screens: " + s[1], Screens());
            TestScene.Run("call " + s[1] + " " + s[2], "frames 10");
            Assert.StartsWith("Screens: TitleScreen", Screens());
        }
        // After every screen has been opened and closed, the builder and store buttons still carry
        // their NEW badges.
        Assert.Contains("BuilderNotification/Badge: NEW", TestScene.Show());
        Assert.Contains("StoreNotification/Badge: NEW", TestScene.Show());

        // Allowing streaming and running two frames makes the featured video button appear; going
        // offline must remove it again within one frame.
        PlayerSaveData.AllowVideoStreaming(true);
        TestScene.Run("frames 2");
        Assert.Contains("FeaturedVideoButton/Header: Trailer 1", TestScene.Show());
        TestScene.Run("offline", "frames 1");
        Assert.DoesNotContain("FeaturedVideoButton", TestScene.Show());

        // Escape only opens the quit prompt while the platform reads as Android, so the platform
        // is switched around that one key and then set back for the rest of the scene.
        TestScene.Run("online", "platform Android", "key Escape", "platform LinuxPlayer");
        Assert.Contains("PopupYesNo", Screens());
        TestScene.Run("call PopupYesNo OnYesPressed");
        Assert.True(TestScene.Logged("[Application] Quit"));
        // Every screen path above must have run without an engine exception.
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void CostumeSelectScrollsSelectsBuysAndPlays()
    {
        TestScene.Start();
        TestScene.Run("call TitleScreen LaunchCostumeSelect", "frames 10");
        Transform carousel = Object.FindObjectOfType<CostumeSelectBackground>().carousel.transform;
        // The carousel holds 12 items, and the arctic costume starts out with the Locked material
        // because a new save does not own it.
        Assert.Equal(12, carousel.childCount);
        Assert.Equal("Locked", carousel.Find("hero_arctic").GetComponentInChildren<MeshRenderer>().sharedMaterial.name);
        Assert.Contains("Name: Classic Suit", TestScene.Show());

        // A 300 pixel drag to the right, then 30 frames to settle, moves the selection from the
        // classic suit to the arctic suit.
        TestScene.Run("drag 300 300 600 300", "frames 30");
        Assert.Contains("Name: Arctic Suit", TestScene.Show());
        Assert.Contains("Rarity: COMMON", TestScene.Show());
        Assert.Contains("BuyNode/Cost: 2500", TestScene.Show());
        // Counts the stars whose first child is active, so the count is the rarity the screen
        // fills in for this costume.
        Assert.Equal(2, Find<CostumeSelect>("CostumeSelect").stars.Count(star => star.transform.GetChild(0).gameObject.activeSelf));

        // With too few coins the purchase opens the need-coins popup instead of buying.
        TestScene.Run("call CostumeSelect PurchaseCostume");
        Assert.Contains("PopupNeedCoins", Screens());
        TestScene.Run("key I", "key I", "key I", "call CostumeSelect PurchaseCostume");
        Assert.Equal("hero_arctic", PlayerSaveData.CurrentCharacter());
        // 2500 spent; the first purchase goal pays 200.
        Assert.Equal(3000 - 2500 + 200, Coins());
        // Every carousel item named hero_arctic is checked, so each copy of that item must switch
        // to the Blank material once it is owned.
        Assert.All(carousel.GetComponentsInChildren<CostumeSelectCarouselItem>().Where(i => i.name == "hero_arctic"),
            i => Assert.Equal("Blank", i.GetComponentInChildren<MeshRenderer>().sharedMaterial.name));

        // Costume select goes on to the builder, which serves as the vehicle select.
        TestScene.Run("call CostumeSelect LaunchVehicleSelect", "frames 10");
        Assert.StartsWith("Screens: Builder", Screens());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void BuilderEquipsUnlockedPartsAndStartsTheRunFromCostumeSelect()
    {
        TestScene.Start();
        TestScene.Run("key Y", "call TitleScreen LaunchBuilder", "frames 10");
        // The builder lists 5 tiles; the catwoman bike chassis shows a NEW badge and the jester
        // racer chassis shows as locked.
        Assert.Equal(5, Program.Find("Tiles").transform.childCount);
        Assert.Contains("chassis_catwomanbike/pushNotification/Badge: NEW", TestScene.Show());
        Assert.Contains("chassis_jesterracer/nodeLocked", TestScene.Show());

        // Equipping the locked jester racer first must change nothing; only the unlocked catwoman
        // bike becomes the equipped chassis.
        TestScene.Run("call chassis_jesterracer EquipButtonPressed", "call chassis_catwomanbike EquipButtonPressed", "frames 1");
        Assert.Equal("chassis_catwomanbike", PlayerSaveData.GetEquippedVehiclePart(VehiclePart.Type.Chassis).uuid);
        Assert.Contains("chassis_catwomanbike/nodeActive/State: EQUIPPED", TestScene.Show());
        Assert.Contains("chassis_nightcruiser/nodeInactive", TestScene.Show());
        // Equipping the badged part clears the only badge on the screen.
        Assert.DoesNotContain("Badge", TestScene.Show());
        // The equipped chassis is spawned as a clone under the Vehicle object.
        Assert.Contains("chassis_catwomanbike(Clone)", Program.Find("Vehicle").transform.Cast<Transform>().Select(t => t.name));

        Vector3 chassis = ViewerCamera();
        // Category 3 still shows 5 tiles, and its 40 frames must move the viewer camera away from
        // the chassis view.
        TestScene.Run("call Builder OnCategoryPressed 3", "frames 40");
        Assert.Equal(5, Program.Find("Tiles").transform.childCount);
        Assert.NotEqual(chassis, ViewerCamera());

        // Leaves the builder, comes back through costume select, and presses play; the run
        // starting is seen through the in-game music.
        TestScene.Run("call Builder OnBackButtonPressed", "frames 10", "call TitleScreen LaunchCostumeSelect", "frames 10",
            "call CostumeSelect LaunchVehicleSelect", "frames 10", "call Builder OnPlayButtonPressed", "frames 10");
        Assert.True(TestScene.Logged("[Audio] Play LBM_Music_InGame"));
    }

    [Fact]
    public void StoreListsRowsAndReturnsToTheScreenThatOpenedIt()
    {
        TestScene.Start();
        TestScene.Run("call TitleScreen LaunchCostumeSelect", "frames 10", "call CostumeSelect LaunchStore", "frames 10");
        // The store opened from costume select lists 3 character upgrade rows, and its back button
        // returns to costume select.
        Assert.Equal(3, Program.Find("Rows").GetComponentsInChildren<StoreItemUpgradeCharacter>().Length);
        TestScene.Run("call StoreScreen OnBackButtonPressed", "frames 10");
        Assert.StartsWith("Screens: CostumeSelect", Screens());

        // Opened this time from the builder, category 4 lists a single vehicle upgrade row, and
        // back must return to the builder, not to costume select.
        TestScene.Run("call CostumeSelect LaunchVehicleSelect", "frames 10", "call Builder OnStoreButtonPressed", "frames 10",
            "call StoreScreen OnCategoryChanged 4", "frames 1");
        Assert.Single(Program.Find("Rows").GetComponentsInChildren<StoreItemUpgradeVehicle>());
        TestScene.Run("call StoreScreen OnBackButtonPressed", "frames 10");
        Assert.StartsWith("Screens: Builder", Screens());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void SettingsChangeLanguageAudioAndShowBilling()
    {
        TestScene.Start();
        PlayerSaveData.AllowVideoStreaming(true);
        // One press of the language button moves from the starting language to Latin American
        // Spanish, and for that language the voice category volume is set to 0.
        TestScene.Run("call TitleScreen LaunchSettings", "call SettingsMenu OnLanguageButtonPressed");
        Assert.Equal(LocManager.Languages.Spanish_LatinAmerican, LocManager.Instance.CurrentLanguage);
        Assert.Contains("LanguageButton: Español (Latinoamérica)", TestScene.Show());
        Assert.True(TestScene.Logged("[Audio] SetCategoryVolume VO 0"));
        // Includes inactive labels, so every localised label, shown or not, must already display
        // the translation of its cached text.
        Assert.All(Object.FindObjectsOfType<UILocTextLabel>(true), l => Assert.Equal(LocManager.Translate(l.cachedText), l.GetComponent<Text>().text));

        // Music and SFX are both toggled off; the billing popup's header must come out in the new
        // language.
        TestScene.Run("call SettingsMenu ToggleMusic", "call SettingsMenu ToggleSFX", "call SettingsMenu OnBillingButtonPressed");
        Assert.True(PlayerSaveData.IsMusicMuted() && PlayerSaveData.IsSFXMuted());
        Assert.True(TestScene.Logged("[Audio] SetCategoryVolume Music 0"));
        Assert.Contains("PopupGeneric/header: Facturación", TestScene.Show());
        // Turning SFX back on must leave the voice volume at 0, because that volume follows the
        // language and not the SFX toggle.
        TestScene.Run("call SettingsMenu ToggleSFX");
        Assert.Equal(0.0f, AudioController.GetCategoryVolume("VO"));

        // Back on the title, the featured video header has been translated too.
        TestScene.Run("call SettingsMenu OnBackButtonPressed", "frames 1");
        Assert.Contains("FeaturedVideoButton/Header: Tráiler 1", TestScene.Show());
    }

    [Fact]
    public void UISoundsStayMutedWithSFXAfterARestart()
    {
        // A temporary prefs file, so that the SFX setting can outlive a restart of the scene.
        string prefs = Path.GetTempFileName();
        TestScene.Start();
        // The prefs file is set after the first start, so only the second start and later ones
        // read and write it.
        Scene.PrefsFile = prefs;
        Scene.Start();
        TestScene.Run("call TitleScreen LaunchSettings", "call SettingsMenu ToggleSFX");
        // The log is cleared so that the check below only sees what the restart logged.
        TestScene.Log.Clear();
        Scene.Start();
        Assert.True(TestScene.Logged("[Audio] SetCategoryVolume UI 0"));
        // The file is removed here because Scene.PrefsFile is not reset.
        File.Delete(prefs);
    }

    [Fact]
    public void MovieMenuBiographiesVideosAndLinks()
    {
        TestScene.Start();
        // Opens a biography, steps back one character, closes it and opens it again; the reopened
        // screen must still show the character it was left on.
        TestScene.Run("call TitleScreen LaunchMovieMenu", "frames 10", "call MovieMenu LaunchCharacterBiographyScreen",
            "call CharacterBiographyScreen PrevCharacter", "call CharacterBiographyScreen OnBackButtonPressed",
            "call MovieMenu LaunchCharacterBiographyScreen");
        Assert.Contains("characterName: Scuba Suit", TestScene.Show());

        TestScene.Run("call CharacterBiographyScreen OnBackButtonPressed", "call MovieMenu LaunchVideoMenu");
        // The first visit to the video menu shows an explanation popup, and its OK button opens
        // the list.
        Assert.Contains("PopupMovies/Message", TestScene.Show());
        TestScene.Run("call MovieMenu MoviesPopupOKPressed", "frames 10");
        // The list has 4 video rows.
        Assert.Equal(4, Program.Find("Rows").transform.childCount);
        // The featured video is first.
        TestScene.Run("call VideoMenu OnVideoPressed 0", "frames 20");
        // Playing the first video must play its file full screen, pay 100 studs with a popup, and
        // mark that row watched, leaving a balance of 100.
        Assert.True(TestScene.Logged("[Handheld] PlayFullScreenMovie videos/trailer1.mp4"));
        Assert.Contains("PopupGeneric/body: 100 Studs!", TestScene.Show());
        Assert.Contains("Video0/Watched: WATCHED", TestScene.Show());
        Assert.Equal(100, Coins());

        // Offline, another video opens the no-internet popup instead of playing; going online
        // again comes after the call.
        TestScene.Run("offline", "call VideoMenu OnVideoPressed 1", "online");
        Assert.Contains("PopupInternet", Screens());
        // Reopening the video menu must go straight to the list, since the popup was already
        // dismissed once.
        TestScene.Run("call VideoMenu OnBackButtonPressed", "frames 10", "call MovieMenu LaunchVideoMenu", "frames 10");
        Assert.StartsWith("Screens: VideoMenu", Screens());

        // The minifigures popup's OK opens its web link through Application.OpenURL.
        TestScene.Run("call VideoMenu OnBackButtonPressed", "call MovieMenu ShowMinifigPopup", "call MovieMenu MinifigPopupOKPressed");
        Assert.True(TestScene.Logged("[Application] OpenURL https://minifigures.example/us"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ToyViewerOpensModelsAndImagesAndOrbits()
    {
        TestScene.Start();
        PlayerSaveData.AllowVideoStreaming(true);
        TestScene.Run("call TitleScreen LaunchToyViewer", "frames 10");
        // The toy viewer opens behind an age gate, which the continue button closes before the box
        // can be opened.
        Assert.Contains("AgeGate/Message", TestScene.Show());
        TestScene.Run("call ToyViewer AgeGateContinuePressed", "call ToyViewer StartBoxOpenAnimation", "frames 40");
        Assert.DoesNotContain("AgeGate", TestScene.Show());
        Assert.Contains("VideoButton/Label", TestScene.Show());
        // With streaming allowed the model shows a video button, and exactly one model is placed
        // under ModelHolder.
        Assert.Single(Program.Find("ModelHolder").transform.Cast<Transform>());

        Vector3 before = ViewerCamera();
        // While the more-info popup is open, a drag must not orbit the camera; once it is closed
        // the same drag does.
        TestScene.Run("call ToyViewer MoreInfoPopupTriggered", "drag 600 300 300 300");
        Assert.Equal(before, ViewerCamera());
        Assert.Contains("MoreInfo/Header: Night Cruiser", TestScene.Show());
        TestScene.Run("call ToyViewer MoreInfoPopupClosed", "drag 600 300 300 300");
        Assert.NotEqual(before, ViewerCamera());
        // A lone second finger turns it, one that begins over the buttons doesn't, two fingers zoom.
        before = ViewerCamera();
        Touches((1, 600, 300, TouchPhase.Began));
        Touches((1, 500, 300, TouchPhase.Moved));
        Touches((1, 500, 300, TouchPhase.Ended));
        Assert.NotEqual(before, ViewerCamera());
        before = ViewerCamera();
        // This finger begins at y 700, where the buttons sit, so its move must leave the camera
        // where it was.
        Touches((0, 600, 700, TouchPhase.Began));
        Touches((0, 500, 700, TouchPhase.Moved));
        Touches((0, 500, 700, TouchPhase.Ended));
        Assert.Equal(before, ViewerCamera());
        // The zoom is measured as the camera's distance to the Loc_Model position.
        Vector3 focus = Program.Find("Loc_Model").transform.position;
        float zoom = Vector3.Distance(ViewerCamera(), focus);
        // Both fingers begin together, move 2 pixels in the same frame and are then lifted, which
        // must add 2 units to that distance, checked to 3 decimals.
        Touches((0, 600, 300, TouchPhase.Began), (1, 700, 300, TouchPhase.Began));
        Touches((0, 600, 302, TouchPhase.Moved), (1, 700, 302, TouchPhase.Moved));
        Touches();
        Assert.Equal(zoom + 2.0f, Vector3.Distance(ViewerCamera(), focus), 3);

        // Back to box selection, the arctic waddler box opens as a two-image model with no video
        // button; its front image shows in holder A.
        TestScene.Run("call ToyViewer OnReturnToBoxSelection", "frames 2", "call ArcticWaddler OnToyCarouselItemSelected",
            "call ToyViewer StartBoxOpenAnimation", "frames 20");
        Assert.Contains("BoxInfo/Name: Arctic Waddler", TestScene.Show());
        Assert.DoesNotContain("VideoButton", TestScene.Show());
        ToyViewer viewer = Find<ToyViewer>("ToyViewer");
        Assert.Equal("ArcticWaddlerFront", viewer.model2DDoubleImageSpriteHolderA.sprite.name);
        // Toggling the two-image model must switch the B holder on.
        TestScene.Run("call ToyViewer ToggleModel2DDoubleImage");
        Assert.True(viewer.model2DDoubleImageSpriteHolderB.gameObject.activeSelf);

        // The jester racer box opens as a single image, in its own parent node.
        TestScene.Run("call ToyViewer OnReturnToBoxSelection", "frames 2", "call JesterRacer OnToyCarouselItemSelected",
            "call ToyViewer StartBoxOpenAnimation", "frames 20");
        Assert.Equal("JesterRacer", viewer.model2DSingleImageSpriteHolder.sprite.name);
        Assert.True(viewer.model2DSingleImageParentNode.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void PromoOpensItsLink()
    {
        TestScene.Start();
        // The promo screen's button opens its link through Application.OpenURL.
        TestScene.Run("call TitleScreen LegoMovieExperienceButtonPressed", "call Promo OnPromoButtonPressed");
        Assert.True(TestScene.Logged("[Application] OpenURL https://promo.example/app"));
    }

    [Fact]
    public void FirstStartTakesTheDeviceLanguageLaterStartsKeepTheChoice()
    {
        // A fixed temporary path, deleted first, so that the start below is certain to be a first
        // start.
        string prefs = Path.Combine(Path.GetTempPath(), "menu-tests-prefs.txt");
        File.Delete(prefs);
        // The first start with prefs takes French from the fr_FR device locale, and the store
        // shows its item names in French.
        TestScene.Start("fr_FR");
        Scene.PrefsFile = prefs;
        Scene.Start();
        Assert.Equal(LocManager.Languages.French, LocManager.Instance.CurrentLanguage);
        TestScene.Run("call TitleScreen LaunchStore", "frames 10");
        Assert.Contains("itemName: AIMANT", TestScene.Show());

        // A restart with a German device locale must keep French, because the choice was saved to
        // the prefs file.
        Scene.Locale = "de_DE";
        Scene.Start();
        Assert.Equal(LocManager.Languages.French, LocManager.Instance.CurrentLanguage);
        // Clears the prefs file setting and the file itself so later starts do not read them.
        Scene.PrefsFile = null;
        File.Delete(prefs);
    }

    [Theory]
    [InlineData("da_DK", LocManager.Languages.Danish)]
    [InlineData("ko_KR", LocManager.Languages.Korean)]
    [InlineData("zh_CN", LocManager.Languages.Chinese_Simplified)]
    [InlineData("ja_JP", LocManager.Languages.Japanese)]
    public void FirstStartDetectsTheDeviceLanguageWithItsRegion(string locale, LocManager.Languages language)
    {
        // Each locale's language needs its region, so the mapping must take the whole locale
        // string, not only its language code.
        TestScene.Start(locale);
        Assert.Equal(language, LocManager.Instance.CurrentLanguage);
    }

    // ------------------------------------------------------------------ rules

    [Fact]
    public void CostumeCarouselSnapsToTheNearestItemAndWrapsAround()
    {
        TestScene.Start();
        // A 120 pixel drag does not carry the carousel to the next item; it springs back so the
        // classic suit sits at local x 0.
        TestScene.Run("call TitleScreen LaunchCostumeSelect", "frames 10", "drag 600 300 720 300", "frames 30");
        Assert.Contains("Name: Classic Suit", TestScene.Show());
        Transform carousel = Object.FindObjectOfType<CostumeSelectBackground>().carousel.transform;
        Assert.Contains(carousel.Cast<Transform>(), t => t.name == "hero_classic" && t.localPosition.x == 0.0f);

        // 2.2 items to the right snaps to 3: scroll -21 is past the ring's end (-18) and laid out at +15.
        TestScene.Run("drag 600 300 820 300", "frames 30");
        Assert.Contains("Name: Arctic Suit", TestScene.Show());
        // After the wrap, every item must still be laid out within -18 to 18 on the x axis.
        Assert.All(carousel.Cast<Transform>(), t => Assert.InRange(t.localPosition.x, -18.0f, 18.0f));
    }

    [Fact]
    public void StoreListsOwnedThenCurrentGoalThenLaterLockedParts()
    {
        TestScene.Start();
        // Owning the catwoman bike hood before the store opens gives category 2 two upgrade rows
        // followed by three locked ones.
        PlayerSaveData.UnlockVehiclePart(VehiclePartDatabase.FindPart("hood_catwomanbike"), false);
        TestScene.Run("call TitleScreen LaunchStore", "frames 10", "call StoreScreen OnCategoryChanged 2");
        string[] rows = Program.Find("Rows").transform.Cast<Transform>().Select(t => t.name).ToArray();
        Assert.Equal(new[] { "VehiclePartUpgrade(Clone)", "VehiclePartUpgrade(Clone)", "LockedUpgrade(Clone)", "LockedUpgrade(Clone)", "LockedUpgrade(Clone)" }, rows);
        string show = TestScene.Show();
        // Within the rows, the night cruiser hood comes before the feline bike fairing.
        Assert.True(show.IndexOf("Night Cruiser Hood") < show.IndexOf("Feline Bike Fairing"));
        // Only the locked part for the current goal names its requirement; later locked parts hide
        // it.
        Assert.True(show.IndexOf("unlockRequirement: Jump over 10 obstacles.") < show.IndexOf("unlockRequirement: ????????"));
    }

    [Theory]
    [InlineData("en_US", "https://tickets.example/")]
    [InlineData("en_GB", "https://tickets.example/gb")]
    [InlineData("fr_GB", "https://tickets.example/french")]
    public void WebLinkPrefersLanguageThenRegionThenDefault(string locale, string url)
    {
        // Each locale picks its tickets link: a matching language and region first, then a region
        // match, then the default link.
        TestScene.Start(locale);
        TestScene.Run("call TitleScreen LaunchMovieMenu", "frames 10", "call MovieMenu TicketsPopupOKPressed");
        Assert.True(TestScene.Logged("[Application] OpenURL " + url));
    }

    [Fact]
    public void LanguageButtonWrapsFromTheLastLanguageToTheFirst()
    {
        TestScene.Start();
        // Japanese is the last language, so one press must wrap to English, whose voice volume is
        // set back to 1.
        LocManager.Instance.SetLanguage(LocManager.Languages.Japanese);
        TestScene.Run("call TitleScreen LaunchSettings", "call SettingsMenu OnLanguageButtonPressed");
        Assert.Equal(LocManager.Languages.English, LocManager.Instance.CurrentLanguage);
        Assert.True(TestScene.Logged("[Audio] SetCategoryVolume VO 1"));
    }
}
