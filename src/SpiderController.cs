using UnityEngine;

/// <summary>
/// The spider walks and jumps as SimpleCharacterController does, sits in the cannon and flies when
/// the cannon shoots it.
/// </summary>
public class SpiderController : SimpleCharacterController
{
    [Header("Cannon")]
    [Tooltip("True while the spider sits in the cannon; CannonZone sets it and a launch clears it")]
    public bool isSpiderIn;

    private bool isFlying;

    /// <summary>
    /// The spider flies along launchVelocity under gravity and keeps its horizontal part until it
    /// lands.
    /// </summary>
    public void LaunchFromCannon(Vector3 launchVelocity)
    {
        isSpiderIn = false;
        isFlying = true;
        velocity = launchVelocity;
        Debug.Log($"Spider flies with velocity {launchVelocity}");
    }

    /// <summary>
    /// Runs after this frame's moves, so the landing stops the flight at once.
    /// </summary>
    private void LateUpdate()
    {
        if (isFlying && controller.isGrounded)
        {
            isFlying = false;
            velocity.x = 0f;
            velocity.z = 0f;
            Debug.Log("Spider landed");
        }
    }
}
