/*
 * Tests the main menu and the pause flow on top of scene loading: the constructor registers a
 * builder for scene 0 and loads it. The pause test registers a small scene 1 and reaches it
 * through `SceneController.instance`. It checks that pausing freezes time, that resuming or going
 * back to the menu restores it, and that the controller survives the change. The credits test
 * checks the canvas group, the video player and the quit flag.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using Xunit;

/// <summary>
/// The main menu, the pause menu and moving between scenes.
/// </summary>
public class MenuTests : LevelTest
{
    public MenuTests()
    {
        Engine.RegisterScene(0, Scenes.BuildMainMenu);
        SceneManager.LoadScene(0);
        Engine.RunFrame();
    }

    [Fact]
    public void PauseMenuPausesResumesAndGoesBackToTheMainMenu()
    {
        Engine.RegisterScene(1, () =>
        {
            var ui = new GameObject("PauseMenuUI");
            ui.SetActive(false);
            new GameObject("PauseMenu").AddComponent<PauseMenu>().pauseMenuUI = ui;
            new GameObject("Platform").AddComponent<MovePlatform>().endPos = new Vector3(0f, 5f, 0f);
        });
        SceneController controller = SceneController.instance;
        controller.GoToScene(1);
        Engine.RunFrame();
        PauseMenu menu = Find<PauseMenu>("PauseMenu");
        MovePlatform platform = Find<MovePlatform>("Platform");
        platform.Interact();
        // `Interact` starts the platform toward `endPos`, so 0.3 s later it is mid-move and any
        // motion during the pause would show.
        Engine.Run(0.3f);

        Keyboard.current.Press(Key.Escape);
        Engine.RunFrame();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(menu.pauseMenuUI.activeSelf);
        Vector3 still = platform.transform.position;
        Engine.Run(0.5f);
        // Zero tolerance: with `timeScale` at 0 the platform must not move at all.
        Near(still, platform.transform.position, 0f);

        Keyboard.current.Press(Key.Escape);
        Engine.RunFrame();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(menu.pauseMenuUI.activeSelf);
        menu.PauseGame();
        menu.ResumeGame();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(menu.pauseMenuUI.activeSelf);

        menu.PauseGame();
        // Going back to the menu restores normal time and hides the pause UI at once; the scene
        // itself changes on the next frame.
        menu.BackToMainMenu();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(menu.pauseMenuUI.activeSelf);
        Engine.RunFrame();
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Null(GameObject.Find("PauseMenu"));
        // The same controller instance survives, and exactly one object named `SceneController`
        // exists, so reloading the menu must not create a second one.
        Assert.Same(controller, SceneController.instance);
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), go => go.name == "SceneController");
    }

    [Fact]
    public void CreditsPlayFromTheStartAndHide()
    {
        var menu = Find<MenuManager>("Menu");
        var video = Find<VideoPlayer>("Menu");
        var credits = Find<CanvasGroup>("Credits");
        menu.ShowCredits();
        // One second lets the credits become fully visible and interactive.
        Engine.Run(1f);
        Assert.True(credits.alpha == 1f && credits.interactable && credits.blocksRaycasts);
        Assert.True(video.isPlaying);
        menu.ShowCredits();
        // Right after the second call the video time is 0 while it still plays, so showing the
        // credits again restarts the video from the start.
        Assert.Equal(0, video.time);
        Assert.True(video.isPlaying);

        menu.HideCredits();
        // Hiding takes effect immediately and stops the video.
        Assert.True(credits.alpha == 0f && !credits.interactable && !credits.blocksRaycasts);
        Assert.False(video.isPlaying);
        menu.QuitGame();
        Assert.True(Engine.HasQuit);
    }
}
