/*
 * Checks the camera rig against worked numbers: a centre target that follows the players and
 * widens the lens as they spread, a zone that switches the rig to one player, `FitTargetsInView`
 * lens sizing, and a turning sky. Each test builds its objects, steps the engine with `RunFrame`
 * or `Run`, and compares positions or lens values within a tolerance.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>
/// The shared camera target, its zones and lens fitting, and the sky.
/// </summary>
public class CameraTests : LevelTest
{
    private static GameObject Player(string name, Vector3 position, bool controlled)
    {
        GameObject player = Scenes.Character(name, position, 1f);
        player.SetActive(true);
        // Only a player with `PlayerInput` enabled counts as the controlled one, and the zone test
        // relies on this to tell the active player from the idle one.
        player.GetComponent<PlayerInput>().enabled = controlled;
        return player;
    }

    [Fact]
    public void CenterFollowsThePlayersAndZoomWidensWithTheirSpread()
    {
        Player("A", new Vector3(-8f, 0f, 0f), true);
        GameObject b = Player("B", new Vector3(8f, 0f, 0f), false);
        CameraCenterObject view = new GameObject("CameraController").AddComponent<CameraCenterObject>();
        view.groundOffset = 2f;
        Engine.RunFrame();
        CinemachineVirtualCamera vcam = UnityEngine.Object.FindAnyObjectByType<CinemachineVirtualCamera>();
        Assert.Same(view.CenterObject.transform, vcam.Follow);
        Near(new Vector3(0f, 2f, 0f), view.CenterObject.transform.position);

        // Farthest player sqrt(8 * 8 + 2 * 2) away, times padding 1.5 and multiplier 4.
        Engine.Run(3f);
        // Traced: the centre is (0,0,0) raised to y 2, so the farthest player is sqrt(68) ≈ 8.246
        // away; 8.246 × 1.5 ≈ 12.37, and 12.37 × 4 ≈ 49.48 degrees.
        Near(49.48f, vcam.m_Lens.FieldOfView, 0.05f);
        b.transform.position = new Vector3(30f, 0f, 0f);
        Engine.Run(3f);
        // With B at x 30 the centre moves to x 11 and the farthest distance becomes sqrt(19² + 2²)
        // ≈ 19.1. The same formula would give about 114.6, so the expected 80 means the zoom stops
        // there.
        Near(80f, vcam.m_Lens.FieldOfView, 0.05f);

        view.singlePlayerView = true;
        Engine.RunFrame();
        // In single-player view the target sits on the controlled player A, still raised by
        // `groundOffset`.
        Near(new Vector3(-8f, 2f, 0f), view.CenterObject.transform.position);
    }

    [Fact]
    public void ZoneSetsSinglePlayerViewForTheActivePlayerOnly()
    {
        CameraCenterObject view = new GameObject("CameraController").AddComponent<CameraCenterObject>();
        Scenes.Box("Zone", Vector3.zero, new Vector3(4f, 4f, 4f)).AddComponent<SinglePlayerViewZone>();
        GameObject idle = Player("Idle", new Vector3(20f, 0f, 0f), false);
        GameObject active = Player("Active", new Vector3(-20f, 0f, 0f), true);
        Engine.RunFrame();

        idle.transform.position = Vector3.zero;
        Engine.Run(0.1f);
        // An idle player in the zone changes nothing. The view turns on only for the player with
        // input enabled, and it stays on until that player leaves, whatever the idle one does.
        Assert.False(view.singlePlayerView);
        active.transform.position = Vector3.zero;
        Engine.Run(0.1f);
        Assert.True(view.singlePlayerView);
        idle.transform.position = new Vector3(20f, 0f, 0f);
        Engine.Run(0.1f);
        Assert.True(view.singlePlayerView);
        active.transform.position = new Vector3(-20f, 0f, 0f);
        Engine.Run(0.1f);
        Assert.False(view.singlePlayerView);
    }

    [Fact]
    public void FitTargetsInViewSizesTheLens()
    {
        CinemachineVirtualCamera vcam = new GameObject("vcam").AddComponent<CinemachineVirtualCamera>();
        vcam.transform.position = new Vector3(0f, 0f, -10f);
        var left = new GameObject("Left").transform;
        var right = new GameObject("Right").transform;
        left.position = new Vector3(-20f, 0f, 0f);
        right.position = new Vector3(20f, 0f, 0f);
        // 40 wide plus padding 1.5, half of it over the 16:9 aspect.
        vcam.FitTargetsInView(new[] { left, right });
        // 41.5 / 2 = 20.75, divided by about 1.778 gives an orthographic size near 11.67.
        Near(20.75f / (1920f / 1080f), vcam.m_Lens.OrthographicSize);

        left.position = new Vector3(-5f, 0f, 0f);
        right.position = new Vector3(5f, 0f, 0f);
        // 11.5 across at distance 10: 2 * atan(0.575).
        vcam.FitTargetsInView(new[] { left, right }, isOrthographic: false);
        Near(59.80f, vcam.m_Lens.FieldOfView, 0.05f);
    }

    [Fact]
    public void SkyTurnsAtItsSpeed()
    {
        SkyRotate sky = new GameObject("Sky").AddComponent<SkyRotate>();
        Engine.SetField(sky, "rotationSpeed", 10f);
        Engine.Run(2f);
        // Ten degrees a second for two seconds gives 20 degrees about the vertical axis.
        Near(20f, sky.transform.eulerAngles.y, 0.1f);
    }
}
