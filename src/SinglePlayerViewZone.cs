using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Switches the camera controller to single player view while the active player stands in this
/// trigger.
/// </summary>
public class SinglePlayerViewZone : MonoBehaviour
{
    public GameObject CameraController;
    private bool playerInZone;
    
    // Start is called before the first frame update
    void Start()
    {
        // Find the camera controller if not assigned
        if (CameraController == null)
        {
            CameraController = GameObject.Find("CameraController");
            if (CameraController == null)
            {
                Debug.LogError("CameraController not found. Make sure it exists in the scene.");
            }
        }
        
        // Make sure the collider is set as trigger
        Collider collider = GetComponent<Collider>();
        if (collider != null && !collider.isTrigger)
        {
            Debug.LogWarning("Zone collider should be set as a trigger. Setting it now.");
            // Trigger callbacks only fire on a trigger collider, so a solid collider is converted
            // at start.
            collider.isTrigger = true;
        }
    }
    
    private void OnTriggerEnter(Collider other)
    {
        // Check if the player entered the zone - check for both players
        if (other.CompareTag("Player"))
        {
            // Only respond to the player with the active input
            PlayerInput playerInput = other.GetComponent<PlayerInput>();
            // Only players with an enabled PlayerInput count, so an inactive character passing
            // through does not change the camera.
            if (playerInput != null && playerInput.enabled)
            {
                Debug.Log("Player entered the single player view zone.");
                playerInZone = true;
                UpdateCameraMode();
            }
        }
    }
    
    private void OnTriggerExit(Collider other)
    {
        // Check if the player exited the zone
        if (other.CompareTag("Player"))
        {
            // Only respond to the player with the active input
            PlayerInput playerInput = other.GetComponent<PlayerInput>();
            if (playerInput != null && playerInput.enabled)
            {
                Debug.Log("Player exited the single player view zone.");
                // Any qualifying exit clears the flag, even if another qualifying player is still
                // inside.
                playerInZone = false;
                UpdateCameraMode();
            }
        }
    }
    
    private void UpdateCameraMode()
    {
        // Update the camera controller
        if (CameraController != null)
        {
            CameraCenterObject cameraController = CameraController.GetComponent<CameraCenterObject>();
            if (cameraController != null)
            {
                cameraController.singlePlayerView = playerInZone;
            }
        }
    }
}
