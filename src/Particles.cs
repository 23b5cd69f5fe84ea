/*
 * Shows a particle effect while this character is airborne and not player-controlled, and removes
 * it otherwise. Each frame it checks PlayerInput and the spider's in-cannon flag, then raycasts
 * downward to decide whether the character is in the air. The spawned effect is parented to the
 * character and scaled smaller on a spider.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class Particles : MonoBehaviour
{
    public GameObject particleEffect;

    private GameObject activeEffect;

    void Start()
    {

    }

    void Update()
    {
        // On an object without SpiderController the ?. gives null, which is not equal to true, so
        // only PlayerInput decides.
        if (gameObject.GetComponent<PlayerInput>().enabled || gameObject.GetComponent<SpiderController>()?.isSpiderIn == true)
        {
            // Destroy the active particle effect while this character is controlled or inside the cannon
            if (activeEffect != null)
            {
                Destroy(activeEffect);
                activeEffect = null;
            }
            return;
        }
        // Check if the character is in the air and spawn the particle effect
        if (IsCharacterInAir())
        {
            // At most one instance exists: it is created on the first airborne frame and kept
            // while airborne.
            if (activeEffect == null)
            {
                activeEffect = Instantiate(particleEffect, transform.position, Quaternion.identity);
                activeEffect.transform.parent = transform;

                if (gameObject.GetComponent<SpiderController>() != null)
                {
                    // Spiders get half scale, other characters 0.8.
                    activeEffect.transform.localScale = Vector3.one * 0.5f;
                }
                else
                {
                    activeEffect.transform.localScale = Vector3.one * 0.8f;
                }
            }
        }
        else
        {
            if (activeEffect != null)
            {
                Destroy(activeEffect);
                activeEffect = null;
            }
        }
    }

    private bool IsCharacterInAir()
    {
        CharacterController characterController = gameObject.GetComponent<CharacterController>();
        // Reaches 0.1 past half the controller height from the pivot, e.g. height 2 gives 1.1; any
        // collider within that range counts as ground.
        float checkDistance = characterController.height / 2 + 0.1f; // Adjust as needed
        return !Physics.Raycast(transform.position, Vector3.down, checkDistance);
    }
}
