/*
 * Builds each scene's objects in the order a scene load would wake them. Objects whose scripts
 * need their fields are kept inactive while the fields are set and are activated last, since
 * activation is what runs Awake and OnEnable. Input and Hold give the scripted player a
 * character's PlayerInput actions by object name and action name.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Video;

/// <summary>
/// The two scenes built from the game's scripts as the scene files would hold them, and the
/// scripted player's hand on a character's controls.
/// </summary>
public static class Scenes
{
    public static InputAction Input(string player, string action) =>
        GameObject.Find(player).GetComponent<PlayerInput>().actions[action];

    /// <summary>
    /// Holds a control of the player's for some seconds, then lets it go.
    /// </summary>
    public static void Hold(string player, string action, object value, float seconds)
    {
        // The value reaches the scripts through CallbackContext.ReadValue, which gives default
        // when the type asked for differs, so a value of the wrong type reads as zero.
        Input(player, action).Perform(value);
        Engine.Run(seconds);
        Input(player, action).Cancel();
    }

    public static GameObject Box(string name, Vector3 position, Vector3 size, bool trigger = false)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    public static void BuildMainMenu()
    {
        new GameObject("SceneController").AddComponent<SceneController>();
        var menu = new GameObject("Menu");
        // The menu stays inactive until MenuManager's private fields are set, so its Awake and
        // OnEnable run only at SetActive(true), with credits and videoPlayer already in place.
        menu.SetActive(false);
        var credits = new GameObject("Credits").AddComponent<CanvasGroup>();
        credits.alpha = 0f;
        credits.interactable = false;
        credits.blocksRaycasts = false;
        MenuManager manager = menu.AddComponent<MenuManager>();
        Engine.SetField(manager, "credits", credits);
        Engine.SetField(manager, "videoPlayer", menu.AddComponent<VideoPlayer>());
        menu.SetActive(true);
    }

    /// <summary>
    /// A character with its PlayerInput's actions; the scripts are added while it is inactive and
    /// wake together, as on a scene load.
    /// </summary>
    public static GameObject Character(string name, Vector3 position, float height, params string[] actions)
    {
        var go = new GameObject(name) { tag = "Player" };
        // The character is inactive from the start, so PlayerInput's OnEnable, which enables the
        // actions, waits for BuildLevel's SetActive(true), as do the scripts added later.
        go.SetActive(false);
        go.transform.position = position;
        CharacterController controller = go.AddComponent<CharacterController>();
        controller.height = height;
        PlayerInput input = go.AddComponent<PlayerInput>();
        foreach (string action in actions)
        {
            // The asset is not enabled yet, so each action stays disabled until PlayerInput's
            // OnEnable enables the asset.
            input.actions.AddAction(action);
        }
        return go;
    }

    public static void BuildLevel()
    {
        Box("Ground", new Vector3(0f, -0.5f, 0f), new Vector3(200f, 1f, 200f));
        var dust = new GameObject("Dust");

        // At y 1 with height 2 the cannon reaches down to the ground's top at y 0, and so does the
        // spider at y 0.5 with height 1.
        GameObject cannon = Character("Cannon", new Vector3(0f, 1f, 0f), 2f, "Move", "BarrelRotate", "Shoot");
        var barrel = new GameObject("Barrel");
        barrel.transform.SetParent(cannon.transform);
        barrel.transform.localPosition = new Vector3(0f, 1f, 0f);
        CannonController cannonController = cannon.AddComponent<CannonController>();
        cannonController.CannonBarrel = barrel;
        cannon.AddComponent<Particles>().particleEffect = dust;

        GameObject spider = Character("Spider", new Vector3(-6f, 0.5f, 0f), 1f, "Move", "Jump");
        spider.AddComponent<SpiderController>();
        spider.AddComponent<Particles>().particleEffect = dust;

        // A trigger 2 wide centred at x -3 covers x -4 to -2, between the spider at -6 and the
        // cannon at 0.
        CannonZone zone = Box("CannonZone", new Vector3(-3f, 1f, 0f), new Vector3(2f, 2f, 2f), true).AddComponent<CannonZone>();
        zone.cannonPlayer = cannon;
        zone.cannonController = cannon;
        zone.spider = spider;

        var medieval = new GameObject("MedievalScenery");
        var postApocalyptic = new GameObject("PostApocalypticScenery");
        postApocalyptic.SetActive(false);
        var inputManager = new GameObject("InputManager");
        // The switcher wakes only after both characters have been activated, so their Awake and
        // OnEnable have run before its own.
        inputManager.SetActive(false);
        CharacterSwitcher switcher = inputManager.AddComponent<CharacterSwitcher>();
        switcher.cannonCharacter = cannon;
        switcher.spiderCharacter = spider;
        switcher.MedievalScenery = medieval;
        switcher.PostApocalypticScenery = postApocalyptic;
        cannonController.inputManager = inputManager;

        var mainCamera = new GameObject("Main Camera") { tag = "MainCamera" };
        mainCamera.transform.position = new Vector3(0f, 10f, -10f);
        mainCamera.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
        mainCamera.AddComponent<Camera>();
        new GameObject("CameraController").AddComponent<CameraCenterObject>();

        // The solid box spans y 0 to 0.5, and MovePlatform's end position is 2.75 higher, with a
        // move time of 2 s.
        GameObject platform = Box("Platform", new Vector3(38f, 0.25f, 0f), new Vector3(3f, 0.5f, 3f));
        BoxCollider riders = platform.AddComponent<BoxCollider>();
        riders.isTrigger = true;
        // This trigger sits on the solid box: a local centre of 0.5 and height 1 put it from y
        // 0.25 to 1.25, reaching above the top at 0.5.
        riders.center = new Vector3(0f, 0.5f, 0f);
        riders.size = new Vector3(3f, 1f, 3f);
        MovePlatform move = platform.AddComponent<MovePlatform>();
        move.endPos = new Vector3(38f, 3f, 0f);
        move.moveDuration = 2f;
        platform.AddComponent<PlatformAttach>();

        // The button is a trigger from x 33 to 35 and y 0 to 1, ending three units before the
        // platform's edge.
        GameObject button = Box("HoldButton", new Vector3(34f, 0.5f, 0f), new Vector3(2f, 1f, 2f), true);
        button.AddComponent<Renderer>();
        HoldButtonPress hold = button.AddComponent<HoldButtonPress>();
        hold.LinkedObject = move;
        hold.ButtonThing = button;
        hold.PressedMaterial = new Material { name = "Pressed" };
        hold.originalMaterial = new Material { name = "Original" };
        hold.Spider = spider;
        hold.Cannon = cannon;

        new GameObject("Sky").AddComponent<SkyRotate>();
        var pauseUI = new GameObject("PauseMenuUI");
        pauseUI.SetActive(false);
        new GameObject("PauseMenu").AddComponent<PauseMenu>().pauseMenuUI = pauseUI;

        cannon.SetActive(true);
        spider.SetActive(true);
        inputManager.SetActive(true);
    }
}
