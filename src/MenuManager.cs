/*
 * Shows and hides a credits panel by toggling its canvas group's visibility and input, with a
 * video that plays only while it is shown.
 */
using UnityEngine;
using UnityEngine.Video;

public class MenuManager : MonoBehaviour
{
    [SerializeField] CanvasGroup credits;
    [SerializeField] VideoPlayer videoPlayer;

    public void ShowCredits()
    {
        credits.alpha = 1;
        credits.interactable = true;
        credits.blocksRaycasts = true;
        // Stopping before Play restarts the video from the beginning.
        videoPlayer.Stop();
        videoPlayer.Play();
    }
    public void HideCredits()
    {
        videoPlayer.Stop();
        credits.alpha = 0;
        credits.interactable = false;
        credits.blocksRaycasts = false;
    }
    public void QuitGame()
    {
        Debug.Log("Quitting game...");
        Application.Quit();
    }
}
