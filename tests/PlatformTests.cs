/*
 * Checks the `Interactable` platforms and what drives them: a `Target` hit by a projectile, a
 * `ButtonPress` stepped on by players, and `PlatformAttach` carrying riders. Helpers build a
 * platform of a given type between two points and a Player-tagged crate with a `Rigidbody`. A
 * `Place` step moves an object and then runs 0.1 s, so trigger and collision contacts register
 * before the asserts. Movement checks give platforms about a second to travel, and mid-way checks
 * confirm that they move over time rather than jumping.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Targets, buttons and the platforms they move.
/// </summary>
public class PlatformTests : LevelTest
{
    private static T Platform<T>(Vector3 start, Vector3 end) where T : Component, new()
    {
        var platform = new GameObject(typeof(T).Name);
        platform.transform.position = start;
        T mover = platform.AddComponent<T>();
        // `endPos` is set by name through `Engine.SetField` before any frame runs.
        Engine.SetField(mover, "endPos", end);
        return mover;
    }

    private static GameObject Crate(Vector3 position)
    {
        GameObject crate = Scenes.Box("Crate", position, Vector3.one);
        crate.tag = "Player";
        crate.AddComponent<Rigidbody>();
        return crate;
    }

    private static void Place(GameObject go, Vector3 position)
    {
        go.transform.position = position;
        Engine.Run(0.1f);
    }

    [Fact]
    public void TargetHitByProjectileSendsThePlatformAndBack()
    {
        MovePlatform platform = Platform<MovePlatform>(Vector3.zero, new Vector3(0f, 5f, 0f));
        Target target = Scenes.Box("Target", new Vector3(10f, 0f, 0f), Vector3.one, true).AddComponent<Target>();
        target.LinkedObject = platform;
        GameObject rock = Scenes.Box("Rock", new Vector3(20f, 0f, 0f), Vector3.one * 0.5f);
        rock.AddComponent<Rigidbody>();
        GameObject ball = Scenes.Box("Ball", new Vector3(30f, 0f, 0f), Vector3.one * 0.5f);
        ball.AddComponent<Rigidbody>();
        ball.tag = "Projectile";
        Engine.RunFrame();

        // An untagged rock on the target leaves the platform at the start; only the
        // Projectile-tagged ball counts.
        Place(rock, target.transform.position);
        Engine.Run(1f);
        Near(Vector3.zero, platform.transform.position);

        Place(ball, target.transform.position);
        // Right after the hit the platform is partway up, strictly between 0 and 5, and it reaches
        // `endPos` within the next second.
        Assert.InRange(platform.transform.position.y, 0.01f, 4.99f);
        Engine.Run(1f);
        Near(platform.endPos, platform.transform.position);

        // The ball is pulled away first so the next touch is a fresh hit, which sends the platform
        // back to its start.
        Place(ball, new Vector3(30f, 0f, 0f));
        Place(ball, target.transform.position);
        Engine.Run(1f);
        Near(Vector3.zero, platform.transform.position);
    }

    [Fact]
    public void PlatformsMoveBetweenStartAndEnd()
    {
        MovePlatform move = Platform<MovePlatform>(Vector3.zero, new Vector3(0f, 5f, 0f));
        MovingPlatform moving = Platform<MovingPlatform>(new Vector3(10f, 0f, 0f), new Vector3(10f, 5f, 0f));
        Engine.RunFrame();
        move.Interact();
        moving.Move();
        Engine.Run(0.5f);
        // Stopped mid-way, it heads back to the start.
        move.InteractAlternate();
        Engine.Run(1.1f);
        Near(Vector3.zero, move.transform.position);
        Near(moving.endPos, moving.transform.position);
        // Each `Move` call reverses direction: the first went to `endPos`, and this one brings the
        // platform back to x 10.
        moving.Move();
        Engine.Run(1.1f);
        Near(new Vector3(10f, 0f, 0f), moving.transform.position);
    }

    [Fact]
    public void InfinitePlatformShuttlesUntilStopped()
    {
        InfiniteMovePlatform stoppable = Platform<InfiniteMovePlatform>(Vector3.zero, new Vector3(0f, 5f, 0f));
        InfiniteMovePlatform endless = Platform<InfiniteMovePlatform>(new Vector3(10f, 0f, 0f), new Vector3(10f, 5f, 0f));
        endless.stoppable = false;
        Engine.RunFrame();
        stoppable.Interact();
        endless.Interact();
        Engine.Run(0.5f);
        // A second `Interact` should leave the stoppable platform resting at `endPos`, while the
        // endless one keeps shuttling and covers more than a unit in half a second.
        stoppable.Interact();
        endless.Interact();
        Engine.Run(2f);
        Vector3 endlessAt = endless.transform.position;
        Near(stoppable.endPos, stoppable.transform.position);
        Engine.Run(0.5f);
        Near(stoppable.endPos, stoppable.transform.position);
        Assert.True(Vector3.Distance(endlessAt, endless.transform.position) > 1f);
    }

    [Fact]
    public void PlatformCarriesRidersWhileTheyAreOnIt()
    {
        MovingPlatform mover = Platform<MovingPlatform>(Vector3.zero, new Vector3(6f, 0f, 0f));
        GameObject platform = mover.gameObject;
        // Two colliders: the solid 4 × 1 × 4 body, and a trigger of the same size one unit higher
        // where riders are detected.
        platform.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 4f);
        BoxCollider riders = platform.AddComponent<BoxCollider>();
        riders.isTrigger = true;
        riders.center = new Vector3(0f, 1f, 0f);
        riders.size = new Vector3(4f, 1f, 4f);
        platform.AddComponent<PlatformAttach>();
        GameObject rider = Scenes.Character("Rider", new Vector3(0f, 1.5f, 0f), 2f);
        rider.SetActive(true);
        var holder = new GameObject("Holder");
        GameObject crate = Crate(new Vector3(1f, 1f, 1f));
        crate.transform.SetParent(holder.transform);
        Engine.Run(0.1f);
        // The crate, a Player-tagged `Rigidbody`, is reparented from Holder to the platform. The
        // rider character stays unparented but is still expected to travel with the platform.
        Assert.Same(platform.transform, crate.transform.parent);
        Assert.Null(rider.transform.parent);

        mover.Move();
        Engine.Run(1.1f);
        Near(new Vector3(6f, 1.5f, 0f), rider.transform.position);
        // Both riders shift by the platform's 6 units along x: the rider from (0,1.5,0) to
        // (6,1.5,0) and the crate from (1,1,1) to (7,1,1).
        Near(new Vector3(7f, 1f, 1f), crate.transform.position);

        Place(crate, new Vector3(20f, 1f, 1f));
        // Once it leaves, the crate goes back under Holder rather than to no parent.
        Assert.Same(holder.transform, crate.transform.parent);
    }

    [Fact]
    public void WithoutTriggerPlatformAttachesThroughCollisions()
    {
        GameObject platform = Scenes.Box("Platform", Vector3.zero, new Vector3(4f, 1f, 4f));
        BoxCollider riders = platform.AddComponent<BoxCollider>();
        riders.isTrigger = true;
        riders.size = new Vector3(4f, 6f, 4f);
        // With `useTrigger` off, the tall trigger is ignored and only touching the solid box
        // counts.
        platform.AddComponent<PlatformAttach>().useTrigger = false;
        GameObject crate = Crate(new Vector3(0f, 2f, 0f));
        Engine.Run(0.1f);
        // At y 2 the crate's bottom is at 1.5, clear of the box top at 0.5. At y 1 the two meet
        // and the crate attaches; at y 5 it detaches to no parent, since it had none before.
        Assert.Null(crate.transform.parent);

        Place(crate, new Vector3(0f, 1f, 0f));
        Assert.Same(platform.transform, crate.transform.parent);
        Place(crate, new Vector3(0f, 5f, 0f));
        Assert.Null(crate.transform.parent);
    }

    [Fact]
    public void ButtonTogglesOnEachPlayerEntry()
    {
        Probe door = new GameObject("Door").AddComponent<Probe>();
        GameObject button = Scenes.Box("Button", Vector3.zero, Vector3.one, true);
        Renderer look = button.AddComponent<Renderer>();
        ButtonPress press = button.AddComponent<ButtonPress>();
        press.LinkedObject = door;
        press.ButtonThing = button;
        press.PressedMaterial = new Material();
        press.originalMaterial = new Material();
        GameObject player = Scenes.Character("Player", new Vector3(10f, 0f, 0f), 1f);
        GameObject stranger = Scenes.Character("Stranger", new Vector3(-10f, 0f, 0f), 1f);
        stranger.tag = "Untagged";
        player.SetActive(true);
        stranger.SetActive(true);

        Place(stranger, Vector3.zero);
        // An untagged character triggers nothing, and the renderer keeps no material.
        Assert.Equal(0, door.interacts);
        Assert.Null(look.material);

        Place(player, Vector3.zero);
        // Each entry by the Player-tagged character calls `Interact`, and the material alternates
        // between pressed and original, starting with pressed.
        Assert.Equal(1, door.interacts);
        Assert.Same(press.PressedMaterial, look.material);
        Place(player, new Vector3(10f, 0f, 0f));
        Place(player, Vector3.zero);
        Assert.Equal(2, door.interacts);
        Assert.Same(press.originalMaterial, look.material);
        Place(player, new Vector3(10f, 0f, 0f));
        Place(player, Vector3.zero);
        Assert.Same(press.PressedMaterial, look.material);
    }
}
