/*
 * Drives the example level through its cannon, its spider and the `CharacterSwitcher` that hands
 * control between them, then tests movement relative to the camera and the keyboard and mouse
 * pairing of `ActivePlayerSwitcher`. `CannonTests` builds the level in its constructor for each
 * test and looks up the shared objects. Each test then presses keys, holds input actions through
 * `Scenes`, or calls the switcher directly, and steps the engine before asserting. Left Ctrl flips
 * control at every press, so several sequences depend on how many presses came before.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Users;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The cannon, the spider and the switch between them, in the example's level.
/// </summary>
public class CannonTests : LevelTest
{
    private readonly GameObject cannon;
    private readonly GameObject spider;
    private readonly CannonZone zone;
    private readonly CharacterSwitcher switcher;

    public CannonTests()
    {
        Engine.RegisterScene(1, Scenes.BuildLevel);
        SceneManager.LoadScene(1);
        // The load takes effect only once a frame runs, so the frame must come before the
        // `GameObject.Find` lookups.
        Engine.RunFrame();
        cannon = GameObject.Find("Cannon");
        spider = GameObject.Find("Spider");
        zone = Find<CannonZone>("CannonZone");
        switcher = Find<CharacterSwitcher>("InputManager");
    }

    /// <summary>
    /// Elevation of the barrel in degrees, read from its local rotation: the forward vector's
    /// height against its horizontal length. 0 is level and 90 points straight up.
    /// </summary>
    private float BarrelAngle()
    {
        Vector3 aim = cannon.GetComponent<CannonController>().CannonBarrel.transform.localRotation * Vector3.forward;
        return Mathf.Atan2(aim.y, new Vector3(aim.x, 0f, aim.z).magnitude) * Mathf.Rad2Deg;
    }

    [Fact]
    public void SpiderWalkingIntoTheZoneSitsInTheCannon()
    {
        GameObject other = Scenes.Character("Other", zone.transform.position, 1f);
        other.SetActive(true);
        Engine.Run(0.1f);
        // A character other than the spider standing in the zone must neither start the cannon nor
        // be parented to anything.
        Assert.False(cannon.GetComponent<CannonController>().IsShooting());
        Assert.Null(other.transform.parent);

        // One Left Ctrl press hands control to the spider; holding Move to the right for a second
        // then walks it into the zone.
        Keyboard.current.Press(Key.LeftCtrl);
        Engine.RunFrame();
        Scenes.Hold("Spider", "Move", new Vector2(1f, 0f), 1f);

        // Seated means: a child of the cannon at the zone's offset, both its own controller and
        // its `CharacterController` disabled, and the cannon in shooting mode.
        Assert.Same(cannon.transform, spider.transform.parent);
        Near(zone.spiderPositionOffset, spider.transform.localPosition);
        Assert.False(spider.GetComponent<SpiderController>().enabled);
        Assert.False(spider.GetComponent<CharacterController>().enabled);
        Assert.True(spider.GetComponent<SpiderController>().isSpiderIn);
        Assert.True(cannon.GetComponent<CannonController>().IsShooting());
    }

    [Fact]
    public void ZoneWithoutItsCannonLeavesTheSpiderAlone()
    {
        zone.cannonPlayer = null;
        string log = Logged(() =>
        {
            spider.transform.position = zone.transform.position;
            Engine.Run(0.1f);
        });
        // With no cannon set, the zone is expected to log this message and leave the spider
        // unparented with its `CharacterController` still on.
        Assert.Contains("CannonPlayer reference is not set", log);
        Assert.Null(spider.transform.parent);
        Assert.True(spider.GetComponent<CharacterController>().enabled);
    }

    [Fact]
    public void ShootLaunchesTheSpiderAtTheBarrelAngle()
    {
        CannonController controller = cannon.GetComponent<CannonController>();
        InputAction shoot = Scenes.Input("Cannon", "Shoot");
        // Shooting with nobody seated only logs.
        Assert.Contains("No spider to launch", Logged(() => shoot.Perform(1f)));

        // The two presses below work in turn: the first gives the spider control to walk in, and
        // the second returns control to the cannon so that `BarrelRotate` is read. Capping at 45
        // means the 1.5 s hold ends exactly at the cap.
        controller.maxBarrelAngle = 45f;
        Keyboard.current.Press(Key.LeftCtrl);
        Engine.RunFrame();
        Scenes.Hold("Spider", "Move", new Vector2(1f, 0f), 1f);
        Keyboard.current.Press(Key.LeftCtrl);
        Engine.RunFrame();
        Scenes.Hold("Cannon", "BarrelRotate", 1f, 1.5f);
        Near(45f, BarrelAngle(), 0.1f);

        shoot.Perform(1f);
        // The expected step is one 1/60 s frame of the launch velocity. Gravity of 20 is taken off
        // the vertical speed before the move, so 19.142 becomes 19.142 − 20/60.
        Vector3 start = spider.transform.position;
        Engine.RunFrame();
        // 20 * cos 45 forward and 20 * sin 45 + 5 up, less one frame of gravity.
        Near(new Vector3(0f, (19.142f - 20f / 60f) / 60f, 14.142f / 60f), spider.transform.position - start, 0.002f);
        // Launching unseats the spider and gives it control, which also brings up the
        // post-apocalyptic scenery.
        Assert.False(spider.GetComponent<SpiderController>().isSpiderIn);
        Assert.True(switcher.IsSpiderActive());
        Assert.True(switcher.PostApocalypticScenery.activeSelf);
        Assert.False(switcher.MedievalScenery.activeSelf);

        Engine.Run(4f);
        Vector3 landed = spider.transform.position;
        // After four seconds the spider should be on the ground at height 0.5, past z 20, and
        // should stay put through the next second.
        Near(0.5f, landed.y);
        Assert.True(landed.z > 20f);
        Engine.Run(1f);
        Near(landed, spider.transform.position);

        // Back on the cannon after `StopShooting`, a half-second downward hold is expected to
        // leave the barrel at 45 degrees.
        switcher.SwitchToCannon();
        controller.StopShooting();
        Scenes.Hold("Cannon", "BarrelRotate", -1f, 0.5f);
        Near(45f, BarrelAngle(), 0.1f);
    }

    [Fact]
    public void SpiderOnTheHoldButtonPressesItUntilItLeaves()
    {
        HoldButtonPress button = Find<HoldButtonPress>("HoldButton");
        Probe probe = new GameObject("Probe").AddComponent<Probe>();
        button.LinkedObject = probe;
        // With the spider in control the cannon controller is off. Standing on the button should
        // call `Interact` once, show the pressed material and turn the cannon controller on;
        // stepping off reverses all three through `InteractAlternate`.
        switcher.SwitchToSpider();
        Engine.RunFrame();
        Assert.False(cannon.GetComponent<CannonController>().enabled);

        spider.transform.position = button.transform.position;
        Engine.Run(0.1f);
        Assert.Equal(1, probe.interacts);
        Assert.Same(button.PressedMaterial, button.GetComponent<Renderer>().material);
        Assert.True(cannon.GetComponent<CannonController>().enabled);

        spider.transform.position = new Vector3(30f, 0.5f, 0f);
        Engine.Run(0.1f);
        Assert.Equal(1, probe.alternates);
        Assert.Same(button.originalMaterial, button.GetComponent<Renderer>().material);
        Assert.False(cannon.GetComponent<CannonController>().enabled);
    }

    [Fact]
    public void LeftCtrlSwitchesControlAndScenery()
    {
        // A character counts as in control only when both its `PlayerInput` and its controller are
        // enabled.
        bool CannonOn() => cannon.GetComponent<PlayerInput>().enabled && cannon.GetComponent<CannonController>().enabled;
        bool SpiderOn() => spider.GetComponent<PlayerInput>().enabled && spider.GetComponent<SpiderController>().enabled;
        Assert.True(CannonOn() && !SpiderOn() && switcher.IsCannonActive());

        // Each press flips control; the spider comes with the post-apocalyptic scenery and the
        // cannon with the medieval one.
        Keyboard.current.Press(Key.LeftCtrl);
        Engine.RunFrame();
        Assert.True(SpiderOn() && !CannonOn() && switcher.IsSpiderActive());
        Assert.True(switcher.PostApocalypticScenery.activeSelf && !switcher.MedievalScenery.activeSelf);

        Keyboard.current.Press(Key.LeftCtrl);
        Engine.RunFrame();
        Assert.True(CannonOn() && !SpiderOn());
        Assert.True(switcher.MedievalScenery.activeSelf && !switcher.PostApocalypticScenery.activeSelf);

        // Direct calls take effect at once, without running a frame.
        switcher.SwitchToSpider();
        Assert.True(SpiderOn() && !switcher.IsCannonActive());
        switcher.SwitchToCannon();
        Assert.True(CannonOn() && switcher.IsCannonActive());
    }

    [Fact]
    public void InactiveCharacterInTheAirShowsDust()
    {
        // After the first press the cannon is idle. Lifting it five units should spawn a dust
        // clone parented to it at scale 0.8, which is gone once the cannon is back down.
        Keyboard.current.Press(Key.LeftCtrl);
        Engine.RunFrame();
        cannon.transform.position += Vector3.up * 5f;
        Engine.RunFrame();
        GameObject dust = GameObject.Find("Dust(Clone)");
        Assert.Same(cannon.transform, dust.transform.parent);
        Near(Vector3.one * 0.8f, dust.transform.localScale);
        cannon.transform.position -= Vector3.up * 5f;
        Engine.RunFrame();
        Assert.Null(GameObject.Find("Dust(Clone)"));

        // With the cannon in control again, the idle spider in the air gets dust at scale 0.5.
        // Sitting in the cannon removes it, and so does becoming the controlled character.
        Keyboard.current.Press(Key.LeftCtrl);
        Engine.RunFrame();
        spider.transform.position += Vector3.up * 5f;
        Engine.RunFrame();
        Near(Vector3.one * 0.5f, GameObject.Find("Dust(Clone)").transform.localScale);
        spider.GetComponent<SpiderController>().isSpiderIn = true;
        Engine.RunFrame();
        Assert.Null(GameObject.Find("Dust(Clone)"));
        spider.GetComponent<SpiderController>().isSpiderIn = false;
        Engine.RunFrame();
        switcher.SwitchToSpider();
        Engine.RunFrame();
        Assert.Null(GameObject.Find("Dust(Clone)"));
    }
}

/// <summary>
/// Driving the cannon and walking a character, relative to the camera.
/// </summary>
public class MovementTests : LevelTest
{
    [Fact]
    public void CannonAcceleratesAlongTheCameraTurnsAndStops()
    {
        Ground();
        // A camera yaw of 90 makes its ground-forward +x, so the forward input (0,1) should move
        // the cannon along x.
        MainCamera(90f);
        GameObject cannon = Scenes.Character("Cannon", new Vector3(0f, 3f, 0f), 2f, "Move", "BarrelRotate", "Shoot");
        cannon.AddComponent<CannonController>();
        cannon.SetActive(true);
        Engine.Run(1f);
        // Dropped from y 3, the cannon should come to rest at y 1 within a second.
        Near(1f, cannon.transform.position.y);

        Scenes.Input("Cannon", "Move").Perform(new Vector2(0f, 1f));
        Engine.Run(0.5f);
        // After half a second it has covered less than 0.5, so speed builds up instead of starting
        // at full.
        Assert.True(cannon.transform.position.x < 0.5f);
        Engine.Run(1.5f);
        Vector3 before = cannon.transform.position;
        Engine.Run(0.5f);
        // Once at speed, half a second covers 1.5 along x, a steady 3 units a second, with the
        // body turned to yaw 90.
        Near(new Vector3(1.5f, 0f, 0f), cannon.transform.position - before, 0.02f);
        Near(90f, cannon.transform.eulerAngles.y, 1f);

        // Cancelling the input should bring the cannon to rest within a second.
        Scenes.Input("Cannon", "Move").Cancel();
        Engine.Run(1f);
        before = cannon.transform.position;
        Engine.Run(0.5f);
        Near(before, cannon.transform.position);
    }

    [Fact]
    public void CharacterWalksAlongTheCameraAndJumps()
    {
        Ground();
        MainCamera(90f);
        GameObject walker = Scenes.Character("Walker", new Vector3(0f, 1f, 0f), 2f, "Move", "Jump");
        walker.AddComponent<SimpleCharacterController>();
        walker.SetActive(true);
        Scenes.Hold("Walker", "Move", new Vector2(0f, 1f), 1f);
        // One second of forward input covers 5 along x at constant height.
        Near(new Vector3(5f, 1f, 0f), walker.transform.position, 0.1f);

        Scenes.Input("Walker", "Jump").Perform(1f);
        // The walker should be above y 2 a quarter-second after the jump and back at y 1 by 1.75
        // s.
        Engine.Run(0.25f);
        Assert.True(walker.transform.position.y > 2f);
        Engine.Run(1.5f);
        Near(1f, walker.transform.position.y);
    }
}

/// <summary>
/// Which player the keyboard and mouse are paired with.
/// </summary>
public class ActivePlayerSwitcherTests : LevelTest
{
    private static PlayerInput Player(string name)
    {
        // Tagged Player so that the switcher can find it when its fields are left unset.
        var player = new GameObject(name) { tag = "Player" };
        return player.AddComponent<PlayerInput>();
    }

    /// <summary>
    /// True only when the player's user is paired with both the current keyboard and the current
    /// mouse.
    /// </summary>
    private static bool Holds(PlayerInput player) =>
        player.user.pairedDevices.Contains(Keyboard.current) && player.user.pairedDevices.Contains(Mouse.current);

    [Fact]
    public void LeftCtrlMovesTheDevicesBetweenPlayers()
    {
        ActivePlayerSwitcher switcher = new GameObject("Switcher").AddComponent<ActivePlayerSwitcher>();
        switcher.player1 = Player("Monkey");
        switcher.player2 = Player("Spider");
        // The first frame should pair both devices with `player1` and none with `player2`; each
        // Left Ctrl press then moves the whole pairing to the other player.
        Engine.RunFrame();
        Assert.True(Holds(switcher.player1));
        Assert.Empty(switcher.player2.user.pairedDevices);

        Keyboard.current.Press(Key.LeftCtrl);
        Engine.RunFrame();
        Assert.True(Holds(switcher.player2));
        Assert.Empty(switcher.player1.user.pairedDevices);

        Keyboard.current.Press(Key.LeftCtrl);
        Engine.RunFrame();
        Assert.True(Holds(switcher.player1));
        Assert.Empty(switcher.player2.user.pairedDevices);
    }

    [Fact]
    public void UnassignedPlayersAreFoundByTag()
    {
        PlayerInput first = Player("Monkey");
        PlayerInput second = Player("Spider");
        ActivePlayerSwitcher switcher = new GameObject("Switcher").AddComponent<ActivePlayerSwitcher>();
        // Created before the switcher and in this order, the two players should fill `player1` and
        // `player2` respectively, with no exception logged during the first frame.
        Assert.DoesNotContain("Exception", Logged(() => Engine.RunFrame()));
        Assert.Same(first, switcher.player1);
        Assert.Same(second, switcher.player2);
        Assert.True(Holds(first));
        Assert.Empty(second.user.pairedDevices);

        Keyboard.current.Press(Key.LeftCtrl);
        Engine.RunFrame();
        Assert.True(Holds(second));
        Assert.Empty(first.user.pairedDevices);
    }
}
