using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries players on a moving platform: a CharacterController is moved by the platform's per-frame
/// delta, and any other player is parented.
/// </summary>
public class PlatformAttach : MonoBehaviour
{
    [Tooltip("If true, the platform collider should be set to 'isTrigger'. Otherwise use normal collisions.")]
    public bool useTrigger = true;

    // store original parents so players can reclaim them
    private Dictionary<Transform, Transform> originalParents = new Dictionary<Transform, Transform>();

    // track the player that was attached (if using CharacterController)
    private Transform attachedPlayer;
    /// <summary>
    /// Only one CharacterController rider is tracked; a second one replaces the first, though both
    /// stay in the dictionary.
    /// </summary>
    private CharacterController attachedController;

    // track last platform world position to compute delta for CharacterController
    private Vector3 lastPlatformPosition;

    void Start()
    {
        lastPlatformPosition = transform.position;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!useTrigger) return;
        TryAttach(other.transform);
    }

    void OnTriggerExit(Collider other)
    {
        if (!useTrigger) return;
        TryDetach(other.transform);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (useTrigger) return;
        TryAttach(collision.transform);
    }

    void OnCollisionExit(Collision collision)
    {
        if (useTrigger) return;
        TryDetach(collision.transform);
    }

    void TryAttach(Transform t)
    {
        if (!t.CompareTag("Player")) return;
        // Repeated enter events for the same player are ignored, so the stored parent is not
        // overwritten by the platform.
        if (originalParents.ContainsKey(t)) return; // already attached

        // store the original parent so we can restore later
        originalParents[t] = t.parent;

        CharacterController cc = t.GetComponent<CharacterController>();
        if (cc != null)
        {
            // Do NOT set parent for CharacterController (parenting causes the controller to fight transform changes)
            attachedPlayer = t;
            attachedController = cc;
            // no immediate move needed; we'll feed platform deltas in LateUpdate
        }
        else
        {
            // For non-CC players (or scripted transforms) we can simply parent them to the platform.
            // This makes them move with the platform instantly and cleanly.
            t.SetParent(this.transform, true);
        }
    }

    void TryDetach(Transform t)
    {
        if (!t.CompareTag("Player")) return;

        // Players that were never attached are ignored, so an exit without an entry does nothing.
        if (!originalParents.TryGetValue(t, out Transform originalParent)) return;

        // If we attached them via CharacterController path, they weren't parented.
        if (attachedPlayer == t)
        {
            attachedPlayer = null;
            attachedController = null;
        }
        else
        {
            // restore original parent (for parented players)
            t.SetParent(originalParent, true);
        }

        // remove from dictionary
        originalParents.Remove(t);
    }

    /// <summary>
    /// Runs after Update so the platform's movement for this frame is already included in the
    /// delta.
    /// </summary>
    void LateUpdate()
    {
        // If we have a player attached to a CharacterController, move them by the platform delta each frame.
        if (attachedPlayer != null && attachedController != null)
        {
            // With the platform moving 0.2 units between frames, the rider is moved those same 0.2
            // units.
            Vector3 delta = transform.position - lastPlatformPosition;
            if (delta != Vector3.zero)
            {
                // Move the CharacterController by the same delta so it rides the platform.
                attachedController.Move(delta);
            }
        }

        // Updated every frame, even with no rider, so a player who gets on later does not receive
        // movement from before they arrived.
        lastPlatformPosition = transform.position;
    }
}
