/*
 * Calls the linked object's Interact whenever a Projectile-tagged collider enters this trigger.
 */
using UnityEngine;

public class Target : MonoBehaviour
{
    public Interactable LinkedObject;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Projectile"))
        {
            LinkedObject.Interact();
        }
    }
}
