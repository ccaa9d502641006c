/*
 * Loads a comma-separated list of videos, from a bundled text asset or by download, then fetches
 * thumbnails, picks a featured video and sorts the list before marking itself initialised. The
 * static getters return null until that last step, so lookups made earlier find nothing. PlayVideo
 * shows a loading fade and plays the movie full screen. After the movie it grants a one-time
 * reward on first watch and then invokes the caller's callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VideoDatabase : MonoBehaviour
{
    private static VideoDatabase instance;

    /// <summary>
    /// Parsed in place of the download when loadLocalDatabase is set.
    /// </summary>
    public TextAsset localDatabase;
    public bool loadLocalDatabase;

    public string databaseURL = "http://videos.example/mobilegame/update1/VideoDatabase.csv";
    public bool loadThumbnails = true;

    /// <summary>
    /// Filled by ParseData and reordered by the sort at the end of LoadThumbnails.
    /// </summary>
    public List<VideoData> videoData { get; private set; }
    /// <summary>
    /// The first video visible in the current region, in file order.
    /// </summary>
    public VideoData featured { get; private set; }

    public bool isInitialised { get; private set; }

    /// <summary>
    /// Non-null while a video plays; PlayVideo rejects further calls until the completion coroutine
    /// clears it.
    /// </summary>
    private VideoData currentVideoPlayback;
    public delegate void OnVideoPlaybackComplete(bool firstWatch);
    private OnVideoPlaybackComplete videoPlaybackComplete;

    private void Awake()
    {
        instance = this;
        isInitialised = false;

        videoData = new List<VideoData>();

        if (loadLocalDatabase == true)
        {
            // Parsing starts LoadThumbnails, and isInitialised is only set when that coroutine
            // reaches its end.
            ParseData(localDatabase.text);
        }
        else
        {
            StartCoroutine(LoadDatabase());
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public static bool IsInitialised()
    {
        return (instance != null && instance.isInitialised == true);
    }

    public static List<VideoData> GetVideoList()
    {
        if (instance != null && instance.isInitialised == true)
        {
            return instance.videoData;
        }

        return null;
    }

    public static VideoData GetFeaturedVideo()
    {
        if (instance != null && instance.isInitialised == true)
        {
            return instance.featured;
        }

        return null;
    }

    /// <summary>
    /// Returns the first match in sorted order. ParseData normalised the stored SKUs, so the
    /// caller's string must be in that form; for example "007" is stored as "7".
    /// </summary>
    public static VideoData GetVideoForToySkuNumber(string skuNumber)
    {
        if (instance != null && instance.isInitialised == true)
        {
            foreach(VideoData data in instance.videoData)
            {
                if (data.toySkuNumber == skuNumber)
                {
                    return data;
                }
            }
        }

        return null;
    }

    private IEnumerator LoadDatabase()
    {
        // The random query value gives each request a different URL, so an earlier cached response
        // is not reused. On a download error nothing is parsed and the database never becomes
        // initialised.
        WWW www = new WWW(databaseURL + "?t=" + UnityEngine.Random.value);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            ParseData(www.text);
        }
    }

    /// <summary>
    /// Each line is split on commas with no quoting, so no field can contain a comma; trimming also
    /// removes a trailing carriage return. Blank lines and lines starting with # are skipped.
    /// </summary>
    private void ParseData(string sourceData)
    {
        string[] lines = sourceData.Split('\n');

        for (int i = 0; i < lines.Length; i++)
        {
            string[] parts = lines[i].Trim().Split(',');
            
            for (int j = 0; j < parts.Length; j++)
            {
                parts[j] = parts[j].Trim();
            }

            if (parts.Length == 0 || parts[0] == string.Empty || parts[0][0] == '#')
            {
                continue;
            }

            // Directive lines apply to the most recent video row above them.
            if (parts[0] == "-override-lang")
            {
                VideoData data = videoData[videoData.Count - 1];

                LocManager.Languages language = LocManager.ParseRegionCode(parts[1]);
                // English overrides are dropped, so English always uses the default URL.
                if (language != LocManager.Languages.English)
                {
                    data.languageOverrides.Add(language, parts[2]);
                }
            }
            else if (parts[0] == "-override-region")
            {
                VideoData data = videoData[videoData.Count - 1];
                data.regionOverrides.Add(parts[1].ToLower(), parts[2]);
            }
            else if (parts[0] == "-hidden-region")
            {
                VideoData data = videoData[videoData.Count - 1];
                data.hiddenRegions.Add(parts[1].ToLower());
            }
            else
            {
                // Rows with any other field count are ignored. The fields, in order, are guid,
                // SKU, header, description, reward, new flag ("1" means new), video URL and
                // thumbnail URL.
                if (parts.Length == 8)
                {
                    VideoData video = new VideoData();
                    video.guid = parts[0];
                    // An empty SKU becomes "0", and any other value is normalised through
                    // int.Parse; for example "0042" becomes "42", and a non-numeric SKU throws.
                    video.toySkuNumber = ((string.IsNullOrEmpty(parts[1]) == false) ? int.Parse(parts[1]) : 0).ToString();
                    video.header = parts[2];
                    video.description = parts[3];
                    video.reward = int.Parse(parts[4]);
                    video.isNew = (parts[5] == "1");
                    video.videoURL = parts[6];
                    video.thumbURL = parts[7];
                    videoData.Add(video);
                }
            }
        }

        StartCoroutine(LoadThumbnails());
    }

    private IEnumerator LoadThumbnails()
    {
        if (loadThumbnails == true)
        {
            for (int i = 0; i < videoData.Count; i++)
            {
                // Downloads run one after another, and each yield waits for the current one to
                // finish.
                WWW www = new WWW(videoData[i].thumbURL + "?t=" + UnityEngine.Random.value);
                yield return www;

                // each read of www.texture makes a new texture, so it is read once and destroyed
                Texture2D thumb = www.texture;
                if (thumb != null)
                {
                    // Copies the image into an RGB24 texture without mipmaps and destroys the
                    // temporary texture. The sprite's pivot is its bottom-left corner.
                    Texture2D tex = new Texture2D(thumb.width, thumb.height, TextureFormat.RGB24, false);
                    www.LoadImageIntoTexture(tex);
                    Destroy(thumb);

                    www.Dispose();
                    www = null;

                    videoData[i].thumbSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                }
            }    
        }

        // Featured is chosen before sorting, so it is the first region-visible row in file order,
        // or null if every video is hidden.
        featured = null;

        for (int i = 0; i < videoData.Count; i++)
        {
            if (videoData[i].IsVisibleInCurrentRegion())
            {
                featured = videoData[i];
                break;
            }
        }

        // The resulting order is the featured video first, then videos with SKU "0" by header,
        // then the rest by numeric SKU. For example, SKUs 0 ("B"), 12, 0 ("A") and 7 with none
        // featured sort as A, B, 7, 12.
        videoData.Sort(delegate(VideoData video0, VideoData video1)
            {
                // force featured to the top of the list
                if (video0 == featured)
                {
                    return video1 == featured ? 0 : -1;
                }
                if (video1 == featured)
                {
                    return 1;
                }

                bool zero0 = (video0.toySkuNumber == "0");
                bool zero1 = (video1.toySkuNumber == "0");

                // order those unlocked using header id
                if (zero0)
                {
                    if (zero1)
                    {
                        return video0.header.CompareTo(video1.header);
                    }
                }

                // order those with toysku id using that
                if (!zero0 && !zero1)
                {
                    return int.Parse(video0.toySkuNumber).CompareTo(int.Parse(video1.toySkuNumber));
                }

                // force items without toysku to the front
                if (zero0 && !zero1)
                {
                    return -1;
                }
                return 1;
            });

        isInitialised = true;
        Debug.Log("[VideoDatabase] loaded: " + videoData.Count);
    }

    public static void PlayVideo(VideoData videoData, OnVideoPlaybackComplete cb)
    {
        // A call made while a video is playing is ignored, and its callback is never invoked.
        if (instance.currentVideoPlayback != null)
        {
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // When offline, only a popup is shown; the callback is neither stored nor called.
            LegoBatmanUI.ShowPopupNeedInternet();
        }
        else
        {
            instance.currentVideoPlayback = videoData;
            instance.videoPlaybackComplete = cb;

            FullScreenFadeOut.ShowLoading();
            instance.StartCoroutine(instance.StartVideoPlayback());
        }
    }

    /// <summary>
    /// After a short delay, the movie plays with no controls on first watch and with full controls
    /// once the video has been watched.
    /// </summary>
    private IEnumerator StartVideoPlayback()
    {
        yield return new WaitForSeconds(0.2f);

        FullScreenMovieControlMode controlMode = FullScreenMovieControlMode.Hidden;

        if (PlayerSaveData.HasWatchedVideo(currentVideoPlayback) == true)
        {
            controlMode = FullScreenMovieControlMode.Full;
        }

        // Unity pauses while a full-screen movie plays, so the completion coroutine only advances
        // after playback returns.
        Handheld.PlayFullScreenMovie(instance.currentVideoPlayback.VideoURL(), Color.black, controlMode);
        instance.StartCoroutine(instance.HackVideoComplete());
    }

    /// <summary>
    /// The reward is paid only when the video is not yet recorded as watched. VideoWatched then
    /// records it, so later plays pay nothing.
    /// </summary>
    private IEnumerator HackVideoComplete()
    {
        yield return new WaitForEndOfFrame();

        bool firstWatch = false;

        if (PlayerSaveData.HasWatchedVideo(currentVideoPlayback) == false)
        {
            // video has been watched, display reward popup
            string body = LocManager.BuildString("{number} Studs!", currentVideoPlayback.reward);
            LegoBatmanUI.ShowPopupGeneric(LocManager.Translate("REWARD", LocManager.Category.Game), body);

            // add currency
            PlayerSaveData.AddCurrency(PlayerSaveData.CurrencyType.Coins, currentVideoPlayback.reward);
            PlayerSaveData.VideoWatched(currentVideoPlayback);

            firstWatch = true;
        }

        FullScreenFadeOut.Hide();
        // Cleared before the callback runs, so the callback can start another video.
        instance.currentVideoPlayback = null;
        instance.videoPlaybackComplete(firstWatch);
    }

    public static bool IsPlayingVideo()
    {
        return (instance.currentVideoPlayback != null);
    }
}
