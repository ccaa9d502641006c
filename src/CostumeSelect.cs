/*
 * Runs the character picker: Launch builds a looping 3D carousel holding every character twice and
 * scrolls it to the saved character. Each frame Update turns drag input into a scroll position,
 * snaps it to the nearest item after release, lays items out around the centre, selects the
 * centred one and swings all items with a small Verlet pendulum. The selection drives the buy or
 * play controls; unlocked characters become current at once, locked ones can be bought with coins.
 * Fades lead on to the vehicle builder, the game or the title screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CostumeSelect : MonoBehaviour
{
    private CostumeSelectBackground background;
    private TitleScreen titleScreen;

    public string builderPrefabName;
    private GameObject builderInstance;

    [Header("2D")]
    public GameObject playButton;
    public GameObject buyNode;
    public Text buyButtonCostDisplay;

    public Text displayName;
    public Text rarity;
    public List<GameObject> stars;

    [Header("3D")]
    public GameObject carouselItemPrefab;

    private List<CostumeSelectCarouselItem> items = new List<CostumeSelectCarouselItem>();

    [Header("Input")]
    public float scrollSpeed = 10.0f;
    /// <summary>
    /// Item i is centred when this equals -i times carouselItemSpacing, after wrapping by the total
    /// width.
    /// </summary>
    private float scrollPosition;
    private float scrollVelocity;
    private Vector2 dragInputLocationStart;
    private Vector2 dragInputLocationLastFrame;
    private float dragScrollPositionStart;
    private bool isDragging;

    [Header("Swing")]
    public float swingGravity = -9.8f;
    private float verletLength = 5.0f;
    private float verletDragSpeed = 0.01f;
    private Vector2 verletFixedPosition;
    private Vector2 verletFixedPositionDragStart;
    private Vector2 verletMovingPosition;
    private Vector2 verletMovingPositionPrev;

    public float carouselItemSpacing = 3.0f;
    public float carouselItemSnapSpeed = 5.0f;

    private CharacterData currentSelection = null;

    public void Launch(TitleScreen titleScreen)
    {
        this.titleScreen = titleScreen;

        AudioController.Play("UI_CharSelect_In");
        VOHandler.inst.CostumeSelect();
        CoinDisplay.Show();

        EnvironmentDatabase.Trigger(EnvironmentDatabase.Type.UI_CostumeSelect, true);
        background = UI3DBackgrounds.InitialiseCostumeSelect();

        currentSelection = null;

        // Create the carousel items
        if (carouselItemPrefab != null)
        {
            // Create each item twice (lazy way to allow infinite scrolling)
            int carouselCount = 2;
            for (int x = 0; x < carouselCount; ++x)
            {
                foreach (CharacterData data in CharacterDatabase.GetCharacterData())
                {
                    GameObject instance = GameObject.Instantiate(carouselItemPrefab, null, true);
                    instance.transform.SetParent(background.carousel.transform, false);

                    CostumeSelectCarouselItem item = instance.GetComponent<CostumeSelectCarouselItem>();
                    item.Initialise(this, data);
                    items.Add(item);
                }
            }

            // Default scroll position to currently selected character
            string currentCharacter = PlayerSaveData.CurrentCharacter();

            // The loop does not stop at the first match, so the scroll ends on the later copy:
            // with 5 characters and the saved one at index 1, both 1 and 6 match and
            // scrollPosition becomes -18 at spacing 3; the second selection call returns early
            // because that data is already selected.
            for (int i = 0; i < items.Count; ++i)
            {
                if (items[i].characterData.identifier == currentCharacter)
                {
                    OnCostumeCarouselItemSelected(items[i].characterData);
                    scrollPosition = -(i * carouselItemSpacing);
                }
            }
        }

        background.SetActive(true);
        this.gameObject.SetActive(true);

        // Hangs the pendulum at rest verletLength below the pivot so a relaunch does not inherit
        // the last swing.
        ResetVerlet();
        TORVONO.FlurryAnalytics.Instance.LogEvent("LBM_MenuSection_CostumeSelect");
    }

    public void LaunchStore()
    {
        AudioController.Play("UI_Select");
        LegoBatmanUI.LaunchStore(StoreScreen.PreviousScreen.Costume, this.gameObject);
    }

    public void ReturnFromStore()
    {
        CoinDisplay.Show();
        this.gameObject.SetActive(true);
    }

    public void LaunchVehicleSelect()
    {
        AudioController.Play("UI_SelectItem");
        // The click plays either way, but only an unlocked selection fades out to the builder.
        if (PlayerSaveData.IsCharacterUnlocked(currentSelection))
        {
            FullScreenFadeOut.Show(LaunchVehicleSelectFadeComplete);
        }
    }

    /// <summary>
    /// Runs once the fade-out completes: hides this screen and its background, creates the builder
    /// screen by prefab name, launches it with this screen as owner, then hides the fade.
    /// </summary>
    private void LaunchVehicleSelectFadeComplete()
    {
        this.gameObject.SetActive(false);
        background.SetActive(false);
        builderInstance = LegoBatmanUI.AddScreen(builderPrefabName);
        builderInstance.GetComponent<Builder>().Launch(this);
        FullScreenFadeOut.Hide();
    }

    public void ReturnFromVehicleSelect()
    {
        Destroy(builderInstance);
        builderInstance = null;

        CoinDisplay.Show();
        this.gameObject.SetActive(true);
        background.SetActive(true);
    }

    public void LaunchGame()
    {
        // Tears down the builder first, then the carousel, before the title screen starts the
        // game.
        ReturnFromVehicleSelect();
        ClearUIData();
        titleScreen.LaunchGame();
    }

    public void Exit()
    {
        FullScreenFadeOut.Show(ExitFadeComplete);
        AudioController.Play("UI_Back");
    }

    private void ExitFadeComplete()
    {
        ClearUIData();
        titleScreen.ReturnFromUIScreen();
        FullScreenFadeOut.Hide();
    }

    private void ClearUIData()
    {
        UI3DBackgrounds.DestroyCostumeSelect();
        // Launch appends to this list, so without emptying it a relaunch would hold both old and
        // new items.
        items.Clear();
        this.gameObject.SetActive(false);
    }

    public void OnCostumeCarouselItemSelected(CharacterData data)
    {
        // UpdateCarouselItemPositioning calls this every frame for the centred item, so this guard
        // limits the sound, animation restart and text updates to the moment the selection
        // changes.
        if (data == null || currentSelection == data)
        {
            return;
        }

        if (PlayerSaveData.IsCharacterUnlocked(data))
        {
            PlayerSaveData.SetCurrentCharacter(data.identifier);
            buyNode.SetActive(false);
            playButton.SetActive(true);
            AudioController.Play("UI_CharSelect_Next");
        }
        else
        {
            buyNode.SetActive(true);
            // Restarts the Idle state from its beginning so the buy panel animates in again for
            // each locked character.
            buyNode.GetComponent<Animator>().Play("Idle", 0, 0);
            buyButtonCostDisplay.text = data.unlockCost.ToString();
            AudioController.Play("UI_CharSelect_Next");
            playButton.SetActive(false);
        }

        displayName.text = LocManager.Translate(data.displayName, LocManager.Category.Game);
        UIUtil.InitialiseRarity(rarity, data.rarity);

        // Child 0 of each star is the filled image and child 1 the empty one; with starRating 3
        // and 5 stars, stars 0 to 2 are filled.
        for (int i = 0; i < stars.Count; ++i)
        {
            bool fillStar = i < data.starRating;
            stars[i].transform.GetChild(0).SetActive(fillStar);
            stars[i].transform.GetChild(1).SetActive(!fillStar);
        }

        currentSelection = data;
    }

    public void PurchaseCostume()
    {
        // Only when Purchase reports a successful coin spend is the character unlocked, made
        // current and the play button shown.
        if(PlayerSaveData.Purchase(PlayerSaveData.CurrencyType.Coins, currentSelection.unlockCost))
        {
            PlayerSaveData.UnlockCharacter(currentSelection);
            PlayerSaveData.SetCurrentCharacter(currentSelection.identifier);
            PlayerSaveData.PurchaseCharacter();

            buyNode.GetComponent<Animator>().SetTrigger("Unlock");
            playButton.SetActive(true);
            AudioController.Play("UI_Purchase");

            // Each character appears twice in the carousel, so both copies get their materials and
            // light back.
            foreach(CostumeSelectCarouselItem item in items)
            {
                if (item.characterData == currentSelection)
                {
                    item.materialSwitch.RestoreMaterials();
                    item.lightPFX.SetActive(true);
                }
            }
        }
        else
        {
            LegoBatmanUI.ShowPopupNeedCoins();
        }
    }

    public void Update()
    {
        // Touching the world starts a drag, recording the start input, scroll position and pivot
        // so later frames measure from them.
        if (InputUtil.StartInputInWorld())
        {
            dragInputLocationStart = InputUtil.InputPosition();
            dragInputLocationLastFrame = dragInputLocationStart;
            dragScrollPositionStart = scrollPosition;
            isDragging = true;

            verletFixedPositionDragStart = verletFixedPosition;
        }
        else if (isDragging)
        {
            Vector2 thisInputLocation = InputUtil.InputPosition();

            if (InputUtil.MoveInput())
            {
                Vector2 input = thisInputLocation - dragInputLocationStart;

                // The offset is measured from the drag start, not summed per frame: with
                // scrollSpeed 10, an input moved 2 along x puts the scroll 20 below its start.
                scrollPosition = dragScrollPositionStart - (input.x * scrollSpeed);

                verletFixedPosition = verletFixedPositionDragStart - input * verletDragSpeed;

                dragInputLocationLastFrame = thisInputLocation;
            }
            else if (InputUtil.EndInput())
            {
                isDragging = false;
            }
        }
        else
        {
            scrollVelocity = 0;

            // After release the scroll eases to the nearest multiple of the spacing: at spacing 3,
            // -7 rounds to -6 and moves there at carouselItemSnapSpeed units per second.
            float round = Mathf.Round(scrollPosition / carouselItemSpacing) * carouselItemSpacing;
            scrollPosition = MoveTowards(scrollPosition, round, carouselItemSnapSpeed);
        }

        UpdateCarouselItemPositioning();

        UpdateCarouselItemSwing();

        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Exit();
            }
        }
    }

    /// <summary>
    /// Steps src towards dest by at most speed times deltaTime and lands exactly on dest when
    /// closer: src 0.2, dest 0, speed 5 and deltaTime 0.02 give 0.1.
    /// </summary>
    private float MoveTowards(float src, float dest, float speed)
    {
        float maxDelta = speed * Time.deltaTime;
        if (Mathf.Abs(dest - src) <= maxDelta)
        {
            return dest;
        }
        return src + (dest < src ? -maxDelta : maxDelta);
    }

    public void UpdateCarouselItemPositioning()
    {
        float scroll = scrollPosition;
        float totalWidth = items.Count * carouselItemSpacing;

        //Clamp scroll position to items' mirrored position
        while (scroll > 0.5f * totalWidth) scroll -= totalWidth;
        while (scroll < -0.5f * totalWidth) scroll += totalWidth;

        //Walk over the carousel items and detect which one is closest to the center
        foreach (CostumeSelectCarouselItem item in items)
        {
            item.transform.localPosition = Vector3.right * scroll;

            // With 10 items, spacing 3 and scroll -18, wrapping gives 12, item 2 wraps from 18 to
            // -12, and item 6 lands at 0 and is selected.
            if (Mathf.Abs(scroll) < carouselItemSpacing * 0.5f)
            {
                OnCostumeCarouselItemSelected(item.characterData);
            }

            scroll += carouselItemSpacing;
            while (scroll > totalWidth * 0.5f) scroll -= totalWidth;
        }
    }

    public void ResetVerlet()
    {
        verletFixedPosition = Vector2.zero;
        verletMovingPosition = Vector2.down * verletLength;
        verletMovingPositionPrev = verletMovingPosition;
    }

    public void UpdateCarouselItemSwing()
    {
        Vector2 prevPosition = verletMovingPosition;
        // Verlet step: the new position adds last frame's displacement as velocity, plus
        // swingGravity along Vector2.down scaled by deltaTime squared.
        Vector2 accel = Vector2.down * swingGravity * Time.deltaTime * Time.deltaTime;

        verletMovingPosition = verletMovingPosition + (verletMovingPosition - verletMovingPositionPrev) + accel;

        float dist = (verletMovingPosition - verletFixedPosition).magnitude;
        // Only a stretched pendulum is corrected, by pulling the end back onto the circle of
        // radius verletLength around the pivot; a shorter distance is left alone.
        if (dist > verletLength)
        {
            verletMovingPosition = verletFixedPosition + verletLength * (verletMovingPosition - verletFixedPosition).normalized;
        }

        Vector3 up = (verletMovingPosition - verletFixedPosition).normalized;
        // Acos of the offset's y gives the angle from straight up, 0 to π, and the sign comes from
        // the side of the pivot the end is on; hanging straight down gives π.
        float radians = Mathf.Acos(up.y);
        if (verletMovingPosition.x < verletFixedPosition.x)
        {
            radians = -radians;
        }

        verletMovingPositionPrev = prevPosition;

        // Every item gets this same rotation, turned 180 degrees about y.
        Quaternion rotation = Quaternion.Euler(0, 180, radians * Mathf.Rad2Deg);

        foreach (CostumeSelectCarouselItem item in items)
        {
            item.transform.rotation = rotation;
        }
    }
}
