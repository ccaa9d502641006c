// The scene, part 4: the sub-screens the title screen opens (costume select, builder, movie menu,
// toy viewer, promo) and their backgrounds, registered under "UI/" + name.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Profile = ModelViewerInputHandler.CameraProfile;

public static partial class Scene
{
    /// <summary>
    /// Builds the four title sub-screens, then the promo and two skyboxes, registering each under
    /// "UI/" plus its name.
    /// </summary>
    static void BuildMenus()
    {
        BuildCostumeSelect();
        BuildBuilder();
        BuildMovieMenu();
        BuildToyViewer();

        GameObject promo = Prefab("Promo");
        promo.AddComponent<LegoMovieGamePromo>().appStoreLink = "https://promo.example/app";
        LocLabel(promo, "Message", "Try our other game!");
        LocLabel(promo, "PromoButton", "GET IT NOW");
        LocLabel(promo, "BackButton", "BACK");
        Resources.Register("UI/Promo", promo);

        // Each skybox is only a prefab with a Sky mesh, registered as UI/BuilderSkybox and
        // UI/ToyViewerSkybox.
        foreach (string name in new[] { "BuilderSkybox", "ToyViewerSkybox" })
        {
            GameObject skybox = Prefab(name);
            Mesh("Sky", skybox);
            Resources.Register("UI/" + name, skybox);
        }
    }

    /// <summary>
    /// The costume screen holds the carousel item prefab built just before it, so the item must
    /// exist before the screen is made.
    /// </summary>
    static void BuildCostumeSelect()
    {
        GameObject background = Prefab("CostumeSelectBackground");
        background.AddComponent<CostumeSelectBackground>().carousel = Obj("Carousel", background);
        Resources.Register("UI/CostumeSelectBackground", background);

        GameObject item = Prefab("CostumeSelectCarouselItem");
        CostumeSelectCarouselItem carouselItem = item.AddComponent<CostumeSelectCarouselItem>();
        carouselItem.materialSwitch = item.AddComponent<MaterialSwitch>();
        Fill(carouselItem);

        GameObject screen = Prefab("CostumeSelect");
        CostumeSelect costume = screen.AddComponent<CostumeSelect>();
        // This is the same name the builder screen is registered under in BuildBuilder.
        costume.builderPrefabName = "Builder";
        costume.carouselItemPrefab = item;
        costume.scrollSpeed = 0.01f;
        LocLabel(screen, "Title", "CHOOSE YOUR SUIT");
        // The name, rarity and cost labels start empty.
        costume.displayName = Label(screen, "Name", "");
        costume.rarity = Label(screen, "Rarity", "");
        costume.stars = Stars(Obj("Stars", screen), 5);
        costume.playButton = LocLabel(screen, "PlayButton", "PLAY").gameObject;
        costume.buyNode = Obj("BuyNode", screen, false);
        // Its unlock animation ends with it hidden; its idle shows it (and ends a pending unlock).
        Anim(costume.buyNode).AddEvent("Unlock", costume.buyNode, false, AnimationTime);
        // Anim returned the animator above without it being kept, so the animator is fetched again
        // to add the Idle event.
        costume.buyNode.GetComponent<Animator>().AddEvent("Idle", costume.buyNode, true, 0.0f);
        LocLabel(costume.buyNode, "BuyButton", "BUY");
        costume.buyButtonCostDisplay = Label(costume.buyNode, "Cost", "");
        LocLabel(screen, "StoreButton", "STORE");
        LocLabel(screen, "BackButton", "BACK");
        Resources.Register("UI/CostumeSelect", screen);
    }

    /// <summary>
    /// The tile prefab is built first because the screen holds it as its carousel template.
    /// </summary>
    static void BuildBuilder()
    {
        GameObject tile = Prefab("BuilderCarouselItem");
        // The state nodes and the badge are read from the item after Fill, so their labels go
        // under whatever objects Fill placed there.
        BuilderCarouselItem item = Fill(tile.AddComponent<BuilderCarouselItem>());
        LocLabel(item.nodeActive, "State", "EQUIPPED");
        LocLabel(item.nodeInactive, "State", "EQUIP");
        LocLabel(item.nodeLocked, "State", "LOCKED");
        LocLabel(item.pushNotification, "Badge", "NEW");

        GameObject screen = Prefab("Builder");
        Builder builder = screen.AddComponent<Builder>();
        builder.carouselItemPrefab = tile;
        LocLabel(screen, "Title", "BUILDER");
        // In VehiclePart.Type order.
        string[] categories = { "CHASSIS", "HOOD", "WEAPON", "WHEELS" };
        // The types keep the same order as the categories, so label Category0, focus node CHASSIS
        // and the VehicleChassis profile all share index 0.
        Profile.Type[] types = { Profile.Type.VehicleChassis, Profile.Type.VehicleHood, Profile.Type.VehicleWeapon, Profile.Type.VehicleWheels };
        var profiles = new List<Profile>();
        GameObject focus = Obj("CameraFocus", screen);
        for (int i = 0; i < categories.Length; i++)
        {
            LocLabel(screen, "Category" + i, categories[i]);
            GameObject node = Obj(categories[i], focus);
            // Focus points alternate in x and climb by half a unit in y: CHASSIS at (0, 0), HOOD
            // at (1, 0.5), WEAPON at (0, 1) and WHEELS at (1, 1.5).
            node.transform.localPosition = new Vector3(i % 2, i * 0.5f, 0.0f);
            profiles.Add(new Profile { type = types[i], focusNode = node });
        }
        builder.carouselParent = Obj("Tiles", screen);
        builder.vehicleHolder = Obj("Vehicle", screen);
        builder.modelViewerInput = ModelViewer(screen, profiles);
        builder.playButton = LocLabel(screen, "PlayButton", "PLAY").gameObject;
        LocLabel(screen, "StoreButton", "STORE");
        LocLabel(screen, "BackButton", "BACK");
        Resources.Register("UI/Builder", screen);
    }

    // The orbiting camera's input: drags that start below the top 120 pixels (the buttons) turn it.
    static ModelViewerInputHandler ModelViewer(GameObject parent, List<Profile> profiles)
    {
        ModelViewerInputHandler input = Make<ModelViewerInputHandler>("ModelViewer", parent);
        input.cameraProfiles = profiles;
        input.phiSpeed = 0.2f;
        input.thetaSpeed = 0.2f;
        input.touchRegion = Obj("TouchRegion", input.gameObject);
        // The region is a 1280 by 600 rectangle starting at the origin, on a new RectTransform of
        // the TouchRegion child.
        input.touchRegion.AddComponent<RectTransform>().rect = new Rect(0, 0, 1280, 600);
        return input;
    }

    static void BuildMovieMenu()
    {
        GameObject screen = Prefab("MovieMenu");
        MovieMenu menu = screen.AddComponent<MovieMenu>();
        LocLabel(screen, "Title", "MOVIE");
        GameObject videos = LocLabel(screen, "VideosButton", "VIDEOS").gameObject;
        // The videos button's label object also carries the CanvasGroup and Button that the menu
        // keeps for that button.
        menu.videoButtonCanvasGroup = videos.AddComponent<CanvasGroup>();
        menu.videoButtonButton = videos.AddComponent<Button>();
        LocLabel(screen, "BiographiesButton", "BIOGRAPHIES");
        LocLabel(screen, "TicketsButton", "TICKETS");
        LocLabel(screen, "MinifiguresButton", "MINIFIGURES");
        LocLabel(screen, "BackButton", "BACK");
        // Each popup is a child of the menu with a message and OK and Cancel labels. Tickets and
        // minifigures ask the same question.
        menu.popupMovies = MoviePopup(screen, "PopupMovies", "Videos are streamed over the internet. Continue?");
        menu.popupTickets = MoviePopup(screen, "PopupTickets", "This opens a web page. Continue?");
        menu.popupMinifig = MoviePopup(screen, "PopupMinifig", "This opens a web page. Continue?");
        // Tickets gets a French language override and a "gb" region override, and minifigures gets
        // a German one and "us". Each override's location is the base location with that suffix
        // appended.
        menu.ticketsWebViewOpener = Opener(screen, "TicketsLink", "https://tickets.example/", LocManager.Languages.French, "gb");
        menu.minifigWebViewOpener = Opener(screen, "MinifigLink", "https://minifigures.example/", LocManager.Languages.German, "us");

        GameObject bio = Prefab("CharacterBiographyScreen");
        CharacterBiographyScreen biography = bio.AddComponent<CharacterBiographyScreen>();
        biography.displayData = new List<CharacterBiographyScreen.DisplayData>();
        // Each identifier gets a display node of the same name under the biography screen.
        foreach (string identifier in new[] { "hero_classic", "hero_arctic", "hero_scuba" })
            biography.displayData.Add(new CharacterBiographyScreen.DisplayData { identifier = identifier, displayNode = Obj(identifier, bio, false) });
        Fill(biography);
        LocLabel(bio, "BackButton", "BACK");
        // The biography and video screens are held by the menu as prefabs and are not registered.
        // Only MovieMenu is registered.
        menu.biographyPrefab = bio;

        // The row template's header, description and reward labels start empty, and its thumbnail
        // is an Image.
        GameObject row = Prefab("VideoRow");
        Label(row, "Header", "");
        Label(row, "Description", "");
        Label(row, "Reward", "");
        LocLabel(row, "Watched", "WATCHED");
        Make<Image>("Thumbnail", row);
        GameObject list = Prefab("VideoMenu");
        VideoMenu videoMenu = list.AddComponent<VideoMenu>();
        videoMenu.rowPrefab = row;
        LocLabel(list, "Title", "VIDEOS");
        videoMenu.rowParent = Obj("Rows", list);
        LocLabel(list, "BackButton", "BACK");
        menu.videoMenuPrefab = list;
        Resources.Register("UI/MovieMenu", screen);
    }

    static GameObject MoviePopup(GameObject parent, string name, string message)
    {
        GameObject popup = Obj(name, parent, false);
        LocLabel(popup, "Message", message);
        LocLabel(popup, "OKButton", "OK");
        LocLabel(popup, "CancelButton", "CANCEL");
        return popup;
    }

    // A link with a language override (location + the language in lower case) and a region
    // override (location + region).
    static WebViewOpener Opener(GameObject parent, string name, string location, LocManager.Languages language, string region)
    {
        WebViewOpener opener = Make<WebViewOpener>(name, parent);
        opener.location = location;
        // The enum name is lowered, so Languages.German appends "german", while region "us" is
        // appended as given.
        opener.languageOverrides.Add(new WebViewOpenerLanguageOverride { language = language, location = location + language.ToString().ToLowerInvariant() });
        opener.regionOverrides.Add(new WebViewOpenerRegionOverride { region = region, location = location + region });
        return opener;
    }

    /// <summary>
    /// The box and model holders are created first because the animators, the box camera profile
    /// and ShowText's toy line all refer to them.
    /// </summary>
    static void BuildToyViewer()
    {
        GameObject screen = Prefab("ToyViewer");
        ToyViewer viewer = screen.AddComponent<ToyViewer>();
        viewer.boxHolder = Obj("BoxHolder", screen);
        viewer.modelHolder = Obj("ModelHolder", screen);
        viewer.boxAnimator = Anim(Obj("BoxAnimator", screen));
        // The item animator's Open state sends SpawnModel to the responder on the same object,
        // which points back to the viewer.
        viewer.itemAnimator = Anim(Obj("ItemAnimator", screen), "Open", "SpawnModel");
        viewer.itemAnimator.gameObject.AddComponent<ToyViewerAnimationResponder>().viewer = viewer;
        viewer.rotatingCameraInput = ModelViewer(screen, new List<Profile>
        {
            new Profile { type = Profile.Type.ToyViewerBox, focusNode = viewer.boxHolder },
        });

        GameObject carousel = Obj("Carousel", screen);
        string[][] toys =
        {
            // name, display name, sku, model, sprite A, sprite B
            new[] { "NightCruiser", "Night Cruiser", "1001", "NightCruiser", "", "" },
            new[] { "JesterRacer", "Jester Racer", "1002", "", "JesterRacer", "" },
            new[] { "ArcticWaddler", "Arctic Waddler", "1003", "", "ArcticWaddlerFront", "ArcticWaddlerBack" },
        };
        foreach (string[] toy in toys)
        {
            // Each toy becomes a carousel item under Carousel with its own box prefab holding one
            // mesh.
            ToyViewerCarouselItem item = Make<ToyViewerCarouselItem>(toy[0], carousel);
            item.displayName = toy[1];
            item.displayUniverse = "City";
            item.displayType = "Vehicle";
            item.skuNumber = toy[2];
            // An empty model or sprite name means the toy has none. Night Cruiser has a model,
            // Jester Racer one 2D image and Arctic Waddler a pair.
            item.toyPrefabName = toy[3];
            item.toySpriteNameA = toy[4];
            item.toySpriteNameB = toy[5];
            item.boxPrefab = Prefab("Box" + toy[0]);
            Mesh("Box", item.boxPrefab);
            item.activeNode = Obj("Active", item.gameObject);
            LocLabel(item.activeNode, "Marker", "SELECTED");
            item.inactiveNode = Obj("Inactive", item.gameObject);
            // Every item uses a model camera profile with an initial zoom of 12.
            item.cameraProfile = new Profile { type = Profile.Type.ToyViewerModel, initialZoom = 12.0f };
            // Columns 4 and 5 hold the sprite names. Each non-empty name is registered under
            // "ToyViewer2D/" plus the name, as a sprite over a 1 by 1 texture of that name.
            for (int i = 4; i < 6; i++)
            {
                if (toy[i].Length > 0)
                    Resources.Register("ToyViewer2D/" + toy[i], Sprite.Create(new Texture2D(1, 1) { name = toy[i] }, new Rect(0, 0, 1, 1), Vector2.zero));
            }
        }
        // Only Night Cruiser has a model, registered under "ToyViewerModels/NightCruiser", which
        // matches its item's toyPrefabName.
        GameObject model = Prefab("NightCruiser");
        Mesh("Body", model);
        // The model has a Loc_Model child half a unit up and an Exhaust particle system.
        Obj("Loc_Model", model).transform.localPosition = new Vector3(0.0f, 0.5f, 0.0f);
        Make<ParticleSystem>("Exhaust", model);
        Resources.Register("ToyViewerModels/NightCruiser", model);

        GameObject box = Obj("BoxInfo", screen);
        viewer.boxName = Label(box, "Name", "");
        viewer.boxUniverse = Label(box, "Universe", "");
        viewer.boxType = Label(box, "Type", "");
        GameObject info = Obj("ModelInfo", screen);
        viewer.modelName = Label(info, "Name", "");
        viewer.modelSkuNumber = Label(info, "Sku", "");
        viewer.modelSkuNumber2 = Label(info, "Sku2", "");
        GameObject moreInfo = Obj("MoreInfo", screen, false);
        viewer.moreInfoHeader = Label(moreInfo, "Header", "");
        // MoreInfoButtons sits on the screen object itself, so messages sent to the screen also
        // reach its two handlers.
        screen.AddComponent<MoreInfoButtons>().popup = moreInfo;
        viewer.model2DSingleImageParentNode = Obj("Image2D", screen, false);
        viewer.model2DSingleImageSpriteHolder = Make<Image>("Image", viewer.model2DSingleImageParentNode);
        viewer.model2DDoubleImageParentNode = Obj("Images2D", screen, false);
        viewer.model2DDoubleImageSpriteHolderA = Make<Image>("ImageA", viewer.model2DDoubleImageParentNode);
        viewer.model2DDoubleImageSpriteHolderB = Make<Image>("ImageB", viewer.model2DDoubleImageParentNode);
        viewer.model2DToggleButton = LocLabel(screen, "FlipButton", "FLIP").gameObject;
        // The flip button is switched off from the start.
        viewer.model2DToggleButton.SetActive(false);
        viewer.videoButton = Obj("VideoButton", screen, false);
        LocLabel(viewer.videoButton, "Label", "WATCH THE VIDEO");
        LocLabel(screen, "OpenButton", "OPEN");
        LocLabel(screen, "MoreInfoButton", "MORE INFO");
        LocLabel(screen, "BackButton", "BACK");
        // The age gate holds a message and Continue and Back labels and is stored on the viewer.
        viewer.agePopUp = Obj("AgeGate", screen, false);
        LocLabel(viewer.agePopUp, "Message", "Ask a grown-up before you continue.");
        LocLabel(viewer.agePopUp, "ContinueButton", "CONTINUE");
        LocLabel(viewer.agePopUp, "CloseButton", "BACK");
        // Fill runs last, after every field set by hand above.
        Fill(viewer);
        Resources.Register("UI/ToyViewer", screen);
    }
}

// The toy viewer's more-info buttons: beside their message to the viewer, they show and hide its popup.
public class MoreInfoButtons : MonoBehaviour
{
    /// <summary>
    /// The object both handlers switch on and off.
    /// </summary>
    public GameObject popup;

    /// <summary>
    /// The method is private, so it is reached only by name through a message, since SendMessage
    /// reaches methods of any access.
    /// </summary>
    void MoreInfoPopupTriggered()
    {
        popup.SetActive(true);
    }

    void MoreInfoPopupClosed()
    {
        popup.SetActive(false);
    }
}
