/*
 * Registers the menu and level builders under build indices 0 and 1, then drives one scripted
 * playthrough. Each step calls a game script, presses a key or holds an action, lets time pass,
 * and prints a state line through Report, so each step relies on the ones before it.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

/// <summary>
/// Plays the engine's part on the stand-in: builds the two scenes from the game's scripts as the
/// scene files would hold them, then runs frames with a scripted player's input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Engine.RegisterScene(0, Scenes.BuildMainMenu);
        Engine.RegisterScene(1, Scenes.BuildLevel);
        SceneManager.LoadScene(0);
        // LoadScene only records the index, and the menu is built at the start of the next frame,
        // so GameObject.Find can see it only after this frame.
        Engine.RunFrame();
        Report("main menu loaded");

        var menu = GameObject.Find("Menu").GetComponent<MenuManager>();
        menu.ShowCredits();
        // Run rounds seconds times 60 to whole frames, so 1 s is 60 frames and 0.5 s is 30.
        Engine.Run(1f);
        Report("credits shown");
        menu.HideCredits();
        Engine.RunFrame();
        Report("credits hidden");

        // The menu's Play button.
        SceneController.instance.GoToScene(1);
        Engine.Run(0.5f);
        Report("level loaded");

        Scenes.Hold("Cannon", "Move", new Vector2(1f, 0f), 1f);
        Engine.Run(1f);
        Report("cannon driven right, then released");

        Keyboard.current.Press(Key.LeftCtrl);
        // Press has already performed the bound actions; scripts read the key as pressed during
        // this frame, and the frame's end clears it.
        Engine.RunFrame();
        Report("Left Ctrl: spider selected");
        Scenes.Hold("Spider", "Move", new Vector2(1f, 0f), 1f);
        Report("spider walked right into the cannon zone");

        Keyboard.current.Press(Key.LeftCtrl);
        Engine.RunFrame();
        Report("Left Ctrl: cannon selected");
        Scenes.Hold("Cannon", "BarrelRotate", 1f, 1f);
        Report("barrel raised");

        // Perform and then Cancel run before any frame does, giving a press with value 1 and its
        // release in the same instant.
        Scenes.Input("Cannon", "Shoot").Perform(1f);
        Scenes.Input("Cannon", "Shoot").Cancel();
        Engine.RunFrame();
        Report("shot");
        Engine.Run(3f);
        Report("spider landed");

        Scenes.Hold("Spider", "Move", new Vector2(1f, 0f), 0.5f);
        Engine.Run(1f);
        Report("spider on the hold button, the platform rising");

        Keyboard.current.Press(Key.Escape);
        // Frames still run while paused, but the fixed time owed grows by seconds times
        // Time.timeScale, so at a scale of 0 no FixedUpdate or physics step runs.
        Engine.Run(0.5f);
        Report("Escape: paused, the platform stands still");
        Keyboard.current.Press(Key.Escape);
        Engine.Run(1.5f);
        Report("Escape: resumed, the platform at the top");

        // The pause menu's button.
        UnityEngine.Object.FindAnyObjectByType<PauseMenu>().BackToMainMenu();
        Engine.RunFrame();
        Report("back to the main menu");

        GameObject.Find("Menu").GetComponent<MenuManager>().QuitGame();
        Console.WriteLine($"quit: {Engine.HasQuit}");
    }

    private static void Report(string step)
    {
        string state = $"scene {SceneManager.GetActiveScene().buildIndex}, timeScale {Time.timeScale}";
        GameObject credits = GameObject.Find("Credits");
        if (credits != null)
        {
            var video = GameObject.Find("Menu").GetComponent<VideoPlayer>();
            state += $", credits alpha {credits.GetComponent<CanvasGroup>().alpha}, video playing {video.isPlaying} at {video.time:F2} s";
        }
        GameObject cannon = GameObject.Find("Cannon");
        if (cannon != null)
        {
            GameObject spider = GameObject.Find("Spider");
            Transform barrel = cannon.GetComponent<CannonController>().CannonBarrel.transform;
            // The local forward axis, turned by the barrel's local rotation, has a y part equal to
            // the sine of its elevation; Asin gives the angle back, e.g. y 0.5 gives 30.0 degrees.
            double elevation = Math.Asin((barrel.localRotation * Vector3.forward).y) * 180.0 / Math.PI;
            var switcher = GameObject.Find("InputManager").GetComponent<CharacterSwitcher>();
            state += $", active {(switcher.IsCannonActive() ? "cannon" : "spider")}"
                + $", cannon {cannon.transform.position} facing {cannon.transform.eulerAngles.y:F0}, barrel {elevation:F1} deg"
                + $", spider {spider.transform.position} in cannon {spider.GetComponent<SpiderController>().isSpiderIn}"
                + $", platform {GameObject.Find("Platform").transform.position}"
                + $", scenery {(GameObject.Find("PostApocalypticScenery") != null ? "post-apocalyptic" : "medieval")}"
                + $", pause menu {(GameObject.Find("PauseMenuUI") != null ? "shown" : "hidden")}";
        }
        Console.WriteLine($"== {step}: {state}");
    }
}
