using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the videos visible in the player's region, one row each; a row's button plays its video.
/// </summary>
public class VideoMenu : MonoBehaviour
{
    // A row's texts are, in order, the header, the description, the reward and a "watched" label;
    // its image is the thumbnail.
    public GameObject rowPrefab;
    public GameObject rowParent;

    private MovieMenu movieMenu;
    private List<VideoData> videos;

    public void Launch(MovieMenu movieMenu)
    {
        this.movieMenu = movieMenu;
        videos = VideoDatabase.GetVideoList().FindAll(video => video.IsVisibleInCurrentRegion());

        gameObject.SetActive(true);
        ShowRows();
    }

    void Update()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackButtonPressed();
        }
    }

    private void ShowRows()
    {
        UnityUtil.DestroyAllChildren(rowParent);

        for (int i = 0; i < videos.Count; i++)
        {
            GameObject row = Instantiate(rowPrefab);
            row.name = "Video" + i;
            row.transform.SetParent(rowParent.transform, false);

            Text[] texts = row.GetComponentsInChildren<Text>(true);
            texts[0].text = videos[i].Header();
            texts[1].text = LocManager.Translate(videos[i].description, LocManager.Category.Videos);
            texts[2].text = videos[i].reward.ToString();
            texts[3].gameObject.SetActive(PlayerSaveData.HasWatchedVideo(videos[i]));
            row.GetComponentInChildren<Image>(true).sprite = videos[i].thumbSprite;
        }
    }

    public void OnVideoPressed(int index)
    {
        AudioController.Play("UI_Select");
        VideoDatabase.PlayVideo(videos[index], OnVideoPlaybackComplete);
    }

    private void OnVideoPlaybackComplete(bool firstWatch)
    {
        ShowRows();
    }

    public void OnBackButtonPressed()
    {
        AudioController.Play("UI_Back");
        movieMenu.ReturnFromSubscreen();
    }
}
