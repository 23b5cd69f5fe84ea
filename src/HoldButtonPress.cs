/*
 * Acts as a pressure plate held down by a player: entering calls Interact, shows the pressed
 * material and enables a controller, and leaving calls InteractAlternate, restores the original
 * material and disables that same controller.
 */
using UnityEngine;

public class HoldButtonPress : MonoBehaviour
{
    public Interactable LinkedObject;
    
    public GameObject ButtonThing;
    
    public Material PressedMaterial;
    public Material originalMaterial;
    
    public GameObject Spider;
    public GameObject Cannon;

    private Material currentMaterial;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            LinkedObject.Interact();
            currentMaterial = PressedMaterial;
            ButtonThing.GetComponent<Renderer>().material = PressedMaterial;
            // When the Spider steps on the plate the Cannon's controller is switched on; any other
            // Player-tagged object switches on the Spider's controller instead.
            if (other.gameObject == Spider)
            {
                Cannon.GetComponent<CannonController>().enabled = true;
            }
            else
            {
                Spider.GetComponent<SpiderController>().enabled = true;
            }
        }
    }

    /// <summary>
    /// Runs for every Player-tagged exit, with no count of who is still on the plate.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Exit turns off the controller that entry turned on.
            LinkedObject.InteractAlternate();
            currentMaterial = originalMaterial;
            ButtonThing.GetComponent<Renderer>().material = originalMaterial;
            
            if (other.gameObject == Spider)
            {
                Cannon.GetComponent<CannonController>().enabled = false;
            }
            else
            {
                Spider.GetComponent<SpiderController>().enabled = false;
            }
        }
    }

}
