/*
 * Drives a toy-viewer screen: a carousel of boxes, an open animation that reveals either a 3D
 * model or one or two sprites, and an optional video button. Selecting a carousel item swaps the
 * displayed box. Opening it queues async Resources loads, and Update polls them; once they finish,
 * Update spawns the content and plays the open animations. An animation event then calls
 * OnBoxOpenAnimationComplete, which finishes setup and clears the pending requests. The request
 * list, the box-open wait flag and the unload operation are the shared state that decides when an
 * open may start, when loading begins and what the Android back key does, with
 * unloadPreviousAssetOnBoxClose choosing between the two unload orders.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TORVONO;

public class ToyViewer : MonoBehaviour
{
    private TitleScreen titleScreen;

    [Header("Animation")]
    public Animator boxAnimator;
    public Animator itemAnimator;

    [Header("Camera")]
    public Camera toyViewerCamera;
    public ModelViewerInputHandler rotatingCameraInput;

    [Header("Model")]
    public Animator modelInfoAnimator;
    public GameObject modelHolder;
    public GameObject boxHolder;

    [Header("Model2D")]
    public GameObject model2DSingleImageParentNode;
    public Image model2DSingleImageSpriteHolder;
    public GameObject model2DDoubleImageParentNode;
    public Image model2DDoubleImageSpriteHolderA;
    public Image model2DDoubleImageSpriteHolderB;
    /// <summary>
    /// True while the double-image view shows sprite A; flipped by ToggleModel2DDoubleImage and
    /// reset to true by ShowModel2DDoubleImage.
    /// </summary>
    private bool model2DIsShowingImageA;
    public GameObject model2DToggleButton;


    [Header("More Info Popup")]
    public Text moreInfoHeader;
    public Image moreInfoSprite;

    [Header("Video Button")]
    public GameObject videoButton;
    public Text videoButtonHeader;
    public Text videoButtonBody;
    public Image videoButtonImage;
    /// <summary>
    /// Video matched to the current item's SKU during the last open; OnVideoButtonPressed plays it.
    /// </summary>
    private VideoData videoData;

    [Header("Text")]
    public Text boxName;
    public Text boxUniverse;
    public Text boxType;
    public Text modelName;
    public Text modelSkuName;
    public Text modelSkuNumber;
    public Text modelSkuNumber2;

    /// <summary>
    /// Filled in Awake, including inactive children; Launch selects index 0, so at least one item
    /// must exist under this object.
    /// </summary>
    private ToyViewerCarouselItem[] carouselItems;
    private ToyViewerCarouselItem currentCarouselItem;

    /// <summary>
    /// Set once Update has spawned the content and started the open animation, and cleared by
    /// OnBoxOpenAnimationComplete or StartAssetLoad. While set, Update does not spawn again and the
    /// Android back key is ignored.
    /// </summary>
    private bool waitingOnBoxOpenAnimationEvent;

    private GameObject modelInstance;

    /// <summary>
    /// Pending loads for the current item: index 0 is the prefab or sprite A, and index 1 is sprite
    /// B. A non-empty list means an open is in progress, and only OnBoxOpenAnimationComplete
    /// empties it.
    /// </summary>
    private List<ResourceRequest> asyncResourceRequests = new List<ResourceRequest>();

    private AsyncOperation unloadingUnusedAssetsOperation;
    /// <summary>
    /// Set while unloadingUnusedAssetsOperation is running, so the Android back key waits for the
    /// unload.
    /// </summary>
    private bool waitingOnUnloadAssetsOperation;

    /// <summary>
    /// When true, assets are unloaded as the box closes and loaded directly on the next open. When
    /// false, the previous content stays until the next open, which unloads first and loads only
    /// after the unload completes.
    /// </summary>
    public bool unloadPreviousAssetOnBoxClose = true;

    [Header("Android Support")]
    public Animator androidAnimator0;
    public Animator androidAnimator1;

    /// <summary>
    /// True from the end of the open until the return to box selection; decides whether the Android
    /// back key closes the box or leaves the viewer.
    /// </summary>
    private bool hasBoxBeenOpened;

    [Header("Age Gate")]
    public GameObject agePopUp;

    public void Awake()
    {
        // add flurry event
        FlurryAnalytics.Instance.LogEvent("LBM_MenuSection_ToyViewer");

        // Inactive items are included so that hidden entries also get the back reference and a
        // display state.
        carouselItems = GetComponentsInChildren<ToyViewerCarouselItem>(true);

        // setup carousel item display state
        foreach (ToyViewerCarouselItem carouselItem in carouselItems)
        {
            carouselItem.viewer = this;
            carouselItem.activeNode.SetActive(false);
            carouselItem.inactiveNode.SetActive(true);
        }
    }

    public void Update()
    {
        // wait for load to complete before spawning the item
        if (asyncResourceRequests.Count > 0 && IsAssetLoadComplete() && waitingOnBoxOpenAnimationEvent == false)
        {
            // The branch order matches StartAssetLoad and OnBoxOpenAnimationComplete: a prefab
            // name wins, otherwise the presence of sprite B picks the two-image layout over the
            // single one.
            if (!string.IsNullOrEmpty(currentCarouselItem.toyPrefabName))
            {
                modelInstance = GameObject.Instantiate(asyncResourceRequests[0].asset as GameObject);
                modelInstance.transform.SetParent(modelHolder.transform, false);


                // generate the snapshot
                AssetGPULoader.SnapshotObject(modelInstance);
                
                // remove particle systems
                ParticleSystem[] particleSystems = modelInstance.GetComponentsInChildren<ParticleSystem>(true);
                foreach (ParticleSystem particleSystem in particleSystems)
                {
                    // Destroy on a component removes only the ParticleSystem, leaving its
                    // GameObject and the rest of the model in place.
                    Destroy(particleSystem);
                }
            }
            else if (!string.IsNullOrEmpty(currentCarouselItem.toySpriteNameB))
            {
                model2DDoubleImageSpriteHolderA.sprite = asyncResourceRequests[0].asset as Sprite;
                model2DDoubleImageSpriteHolderB.sprite = asyncResourceRequests[1].asset as Sprite;
            }
            else
            {
                model2DSingleImageSpriteHolder.sprite = asyncResourceRequests[0].asset as Sprite;
            }

            boxAnimator.Play("Off", 0, 0.0f);
            itemAnimator.Play("Open", 0, 0.0f);

            // Stops this block from running again next frame, because the request list stays
            // filled until the animation event arrives.
            waitingOnBoxOpenAnimationEvent = true;
        }

        // wait for unload to complete then begin load
        if (unloadingUnusedAssetsOperation != null && unloadingUnusedAssetsOperation.isDone == true)
        {
            unloadingUnusedAssetsOperation = null;
            waitingOnUnloadAssetsOperation = false;

            // In this mode the unload was started by StartBoxOpenAnimation, so its completion
            // begins the load. In the other mode the unload came from closing the box, and nothing
            // loads.
            if (unloadPreviousAssetOnBoxClose == false)
            {
                StartAssetLoad();
            }
        }

        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            // The back key does nothing while content is being revealed or assets are being
            // unloaded.
            if (waitingOnBoxOpenAnimationEvent == false && waitingOnUnloadAssetsOperation == false)
            {
                if (hasBoxBeenOpened == true)
                {
                    androidAnimator0.SetTrigger("Off");
                    androidAnimator1.SetTrigger("Close");

                    OnReturnToBoxSelection();
                }
                else
                {
                    ReturnToTitle();
                }
            }
        }
    }

    public void Launch(TitleScreen titleScreen)
    {
        this.titleScreen = titleScreen;

        // The camera is taken from the shared UI model-viewer camera on every launch, replacing
        // any value set in the inspector.
        toyViewerCamera = LegoBatmanUI.GetModelViewerUICamera();

        EnvironmentDatabase.Trigger(EnvironmentDatabase.Type.UI_ToyViewer, true);

        UISkyboxSwitcher.CreateToyviewSkybox();

        gameObject.SetActive(true);
        toyViewerCamera.gameObject.SetActive(true);

        // always select the first item
        OnToyCarouselItemSelected(carouselItems[0]);
        rotatingCameraInput.SetCameraProfile(ModelViewerInputHandler.CameraProfile.Type.ToyViewerBox, true);

        ShowAgeGate();
    }

    public void ReturnToTitle()
    {
        UISkyboxSwitcher.DestroySkybox();

        UnityUtil.DestroyAllChildren(boxHolder);
        UnityUtil.DestroyAllChildren(modelHolder);

        // Clearing this lets the next Launch select item 0 again; otherwise
        // OnToyCarouselItemSelected would ignore it as a reselect.
        currentCarouselItem = null;
        gameObject.SetActive(false);

        modelInstance = null;

        UnityUtil.DestroyAllChildren(modelHolder);
        UnityUtil.UnloadUnusedAssets();

        titleScreen.ReturnFromSubscreen();
        AudioController.Play("UI_Back");
    }

    public void StartBoxOpenAnimation()
    {
        // Taps are ignored while an unload or load is pending, so repeated taps cannot queue
        // duplicate requests.
        if (unloadingUnusedAssetsOperation != null || asyncResourceRequests.Count > 0)
        {
            return;
        }

        // With unload-on-close the old content is already gone, so loading starts now. Otherwise
        // the old content is unloaded first, and Update starts the load once that finishes.
        if (unloadPreviousAssetOnBoxClose == true)
        {
            StartAssetLoad();
        }
        else
        {
            StartUnload();
        }

        AudioController.Play("UI_ToyOpen");
    }

    /// <summary>
    /// Reached from the open animation's event through ToyViewerAnimationResponder.SpawnModel,
    /// after Update has spawned the content. For prefab items it relies on the modelInstance that
    /// Update created and on currentCarouselItem.
    /// </summary>
    public void OnBoxOpenAnimationComplete()
    {
        if (string.IsNullOrEmpty(currentCarouselItem.toyPrefabName) == false)
        {
            modelInstance.transform.localPosition = Vector3.zero;

            // setup movable location
            currentCarouselItem.cameraProfile.focusNode = UnityUtil.FindChild(modelInstance.transform, "Loc_Model");
            rotatingCameraInput.SetCameraProfile(currentCarouselItem.cameraProfile, false);
        }
        else if (string.IsNullOrEmpty(currentCarouselItem.toySpriteNameB) == false)
        {
            // handle 2d type
            ShowModel2DDoubleImage();
        }
        else
        {
            ShowModel2DSingleImage();
        }

        // setup video button
        videoButton.SetActive(false);

        // The button stays hidden unless streaming is allowed and VideoDatabase has a video for
        // this SKU; the lookup returns null until the database has finished initialising.
        if (PlayerSaveData.CanStreamVideos() == true)
        {
            videoData = VideoDatabase.GetVideoForToySkuNumber(currentCarouselItem.skuNumber);

            if (videoData != null)
            {
                videoButton.SetActive(true);
                videoButtonImage.sprite = videoData.thumbSprite;
            }
        }

        // Emptying the list ends the open cycle, so StartBoxOpenAnimation will accept the next
        // open.
        asyncResourceRequests.Clear();
        waitingOnBoxOpenAnimationEvent = false;
        hasBoxBeenOpened = true;
    }

    /// <summary>
    /// Return path from an opened box to the carousel. With unload-on-close it drops the model and
    /// sprites now, so the next open loads them fresh.
    /// </summary>
    public void OnReturnToBoxSelection()
    {
        rotatingCameraInput.SetCameraProfile(ModelViewerInputHandler.CameraProfile.Type.ToyViewerBox, false);
        AudioController.Play("UI_ToyBack");

        if (unloadPreviousAssetOnBoxClose == true)
        {
            StartUnload();
        }

        HideModel2D();
        // After this, the Android back key leads to ReturnToTitle instead of closing a box.
        hasBoxBeenOpened = false;
    }

    public void OnToyCarouselItemSelected(ToyViewerCarouselItem item)
    {
        // Selecting the current item again does nothing, so its box is not respawned.
        if (item != null && item != currentCarouselItem)
        {
            UnityUtil.DestroyAllChildren(boxHolder);

            // spawn a new box
            GameObject boxInstance = GameObject.Instantiate(item.boxPrefab);
            boxInstance.transform.SetParent(boxHolder.transform, false);

            // collect text
            boxName.text = LocManager.Translate(item.displayName, LocManager.Category.Game);
            boxUniverse.text = LocManager.Translate(item.displayUniverse, LocManager.Category.Game);
            boxType.text = LocManager.Translate(item.displayType, LocManager.Category.Game);
            modelName.text = LocManager.Translate(item.displayName, LocManager.Category.Game);
            modelSkuNumber.text = item.skuNumber;
            modelSkuNumber2.text = item.skuNumber;

            // setup carousel item display state
            if (currentCarouselItem != null)
            {
                currentCarouselItem.activeNode.SetActive(false);
                currentCarouselItem.inactiveNode.SetActive(true);
            }

            currentCarouselItem = item;
            currentCarouselItem.activeNode.SetActive(true);
            currentCarouselItem.inactiveNode.SetActive(false);
        }
    }

    public void MoreInfoPopupTriggered()
    {
        // Camera rotation is locked while the popup covers the model; MoreInfoPopupClosed unlocks
        // it.
        rotatingCameraInput.lockInput = true;
        moreInfoHeader.text = LocManager.Translate(currentCarouselItem.displayName, LocManager.Category.Game);
        moreInfoSprite.sprite = currentCarouselItem.moreInfoSprite;
        AudioController.Play("UI_SelectItem");
    }

    public void MoreInfoPopupClosed()
    {
        rotatingCameraInput.lockInput = false;
        AudioController.Play("UI_Back");
    }

    /// <summary>
    /// Queues async Resources loads for the current item: the prefab from ToyViewerModels, or
    /// sprite A from ToyViewer2D, plus sprite B when it is named. Update polls the list and spawns
    /// the result.
    /// </summary>
    public void StartAssetLoad()
    {
        if (!string.IsNullOrEmpty(currentCarouselItem.toyPrefabName))
        {
            asyncResourceRequests.Add(Resources.LoadAsync("ToyViewerModels/" + currentCarouselItem.toyPrefabName));
        }
        else
        {
            // Without a prefab name, sprite A is requested even when its name is empty.
            asyncResourceRequests.Add(Resources.LoadAsync<Sprite>("ToyViewer2D/" + currentCarouselItem.toySpriteNameA));

            if (!string.IsNullOrEmpty(currentCarouselItem.toySpriteNameB))
            {
                asyncResourceRequests.Add(Resources.LoadAsync<Sprite>("ToyViewer2D/" + currentCarouselItem.toySpriteNameB));
            }
        }

        // Clearing this lets Update spawn the content once every request finishes.
        waitingOnBoxOpenAnimationEvent = false;
    }

    /// <summary>
    /// Destroys the spawned model and drops the sprite references before calling
    /// Resources.UnloadUnusedAssets, which only frees assets that nothing still references. Update
    /// watches the returned operation.
    /// </summary>
    public void StartUnload()
    {
        UnityUtil.DestroyAllChildren(modelHolder);

        model2DSingleImageSpriteHolder.sprite = null;
        model2DDoubleImageSpriteHolderA.sprite = null;
        model2DDoubleImageSpriteHolderB.sprite = null;
        HideModel2D();

        waitingOnUnloadAssetsOperation = true;
        unloadingUnusedAssetsOperation = Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Returns true only when every queued request reports isDone. An empty list also gives true,
    /// which is why Update checks the count first.
    /// </summary>
    public bool IsAssetLoadComplete()
    {
        foreach (ResourceRequest resourceRequest in asyncResourceRequests)
        {
            if (resourceRequest.isDone == false)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Plays the video found during the last open; VideoDatabase ignores the call while another
    /// video is playing.
    /// </summary>
    public void OnVideoButtonPressed()
    {
        VideoDatabase.PlayVideo(videoData, OnVideoPlaybackComplete);
    }

    public void OnVideoPlaybackComplete(bool firstWatch)
    {
    }

    public void ShowModel2DSingleImage()
    {
        model2DSingleImageParentNode.SetActive(true);
        model2DDoubleImageParentNode.SetActive(false);
    }

    /// <summary>
    /// Always starts on sprite A with the toggle button shown.
    /// </summary>
    public void ShowModel2DDoubleImage()
    {
        model2DSingleImageParentNode.SetActive(false);
        model2DDoubleImageParentNode.SetActive(true);
        model2DToggleButton.SetActive(true);

        model2DDoubleImageSpriteHolderA.gameObject.SetActive(true);
        model2DDoubleImageSpriteHolderB.gameObject.SetActive(false);
        model2DIsShowingImageA = true;
    }

    public void ToggleModel2DDoubleImage()
    {
        model2DIsShowingImageA = !model2DIsShowingImageA;

        model2DDoubleImageSpriteHolderA.gameObject.SetActive(model2DIsShowingImageA);
        model2DDoubleImageSpriteHolderB.gameObject.SetActive(!model2DIsShowingImageA);
    }

    public void HideModel2D()
    {
        model2DSingleImageParentNode.SetActive(false);
        model2DDoubleImageParentNode.SetActive(false);
        model2DToggleButton.SetActive(false);
    }

    /// <summary>
    /// The stored flag defaults to 1, so the popup always appears on a first launch and keeps
    /// appearing until the player accepts it.
    /// </summary>
    private void ShowAgeGate()
    {
        if (PlayerPrefs.GetInt("toy_viewer_age_gate", 1) == 1)
        {
            agePopUp.SetActive(true);
        }
    }

    /// <summary>
    /// Declining the gate leaves the viewer entirely.
    /// </summary>
    public void AgeGateClosePressed()
    {
        ReturnToTitle();
    }

    /// <summary>
    /// Storing 0 makes ShowAgeGate skip the popup on later launches.
    /// </summary>
    public void AgeGateContinuePressed()
    {
        PlayerPrefs.SetInt("toy_viewer_age_gate", 0);
        agePopUp.SetActive(false);
    }
}
