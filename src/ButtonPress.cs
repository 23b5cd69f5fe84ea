/*
 * Each time a Player-tagged collider enters this trigger, fires the linked object's Interact and
 * flips the button's look between the pressed and original materials.
 */
using UnityEngine;

public class ButtonPress : MonoBehaviour
{
    public Interactable LinkedObject;
    
    public GameObject ButtonThing;
    
    public Material PressedMaterial;
    public Material originalMaterial;
    
    private Material currentMaterial;
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            LinkedObject.Interact();
            // currentMaterial starts null, so the first entry shows PressedMaterial and each later
            // entry alternates.
            if (currentMaterial != PressedMaterial)
            {
                currentMaterial = PressedMaterial;
                ButtonThing.GetComponent<Renderer>().material = PressedMaterial;
            }
            else
            {
                currentMaterial = originalMaterial;
                ButtonThing.GetComponent<Renderer>().material = originalMaterial;
            }
        }
    }
}
