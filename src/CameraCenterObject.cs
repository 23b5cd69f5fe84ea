using UnityEngine;
using UnityEngine.InputSystem;
using Cinemachine;

/// <summary>
/// Keeps a shared target at the players' midpoint for the virtual camera and widens the field of
/// view as they spread apart.
/// </summary>
public class CameraCenterObject : MonoBehaviour
{
    private GameObject[] players;
    public GameObject CenterObject;

    public float zoomPadding = 1.5f;
    public float minFOV = 40f;
    public float maxFOV = 80f;
    public float zoomMultiplier = 4f;
    public bool maintainMinimumSize = true;

    [Header("Camera Offset (Adjustable in Play Mode)")]
    [Tooltip("Adjust in Play Mode to change camera position. X=side, Y=height, Z=distance")]
    public Vector3 cameraOffset = new Vector3(0f, 10f, -10f);
    
    [Tooltip("How quickly the camera moves to the new position")]
    [Range(0.1f, 10f)]
    public float positionSmoothness = 3f;
    
    [Header("Camera Settings")]
    public float groundOffset;
    public CinemachineVirtualCamera virtualCamera;
    public bool singlePlayerView;

    void Start()
    {
        Debug.Log("CameraCenterObject initialized, waiting for players...");
        // We'll initialize the camera in Update once players are found
    }

    /// <summary>
    /// Builds whatever is missing: a center object, then a virtual camera found in the scene or
    /// created with a composer and light noise, then the follow offset.
    /// </summary>
    void InitializeCamera()
    {
        // Create a center point for the camera if it doesn't exist
        if (CenterObject == null)
        {
            CenterObject = new GameObject("CameraCenter");
            Debug.Log("Created CameraCenter object in game scene");
        }
        
        // Find or create virtual camera
        if (virtualCamera == null)
        {
            virtualCamera = FindAnyObjectByType<CinemachineVirtualCamera>();
            if (virtualCamera == null)
            {
                Debug.LogWarning("No CinemachineVirtualCamera found, creating one...");
                GameObject vcamObj = new GameObject("CM vcam");
                virtualCamera = vcamObj.AddComponent<CinemachineVirtualCamera>();
                virtualCamera.m_Lens.FieldOfView = 60f; // Default perspective camera FOV
                
                // Set up default composer component
                var composer = virtualCamera.GetCinemachineComponent<CinemachineComposer>();
                if (composer == null)
                {
                    composer = virtualCamera.AddCinemachineComponent<CinemachineComposer>();
                }
                composer.m_DeadZoneWidth = 0.1f;
                composer.m_DeadZoneHeight = 0.1f;
                
                // Set up noise component for a subtle camera shake
                var noise = virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
                if (noise == null)
                {
                    noise = virtualCamera.AddCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
                }
                noise.m_AmplitudeGain = 0.3f;
                noise.m_FrequencyGain = 0.3f;
                
                Debug.Log("Created new Cinemachine Virtual Camera");
            }
        }
        
        // Configure the virtual camera settings
        if (virtualCamera != null && CenterObject != null)
        {
            // Set follow and look at targets
            virtualCamera.Follow = CenterObject.transform;
            virtualCamera.LookAt = CenterObject.transform;
            
            // Set up the transposer component which controls camera positioning relative to target
            var transposer = virtualCamera.GetCinemachineComponent<CinemachineTransposer>();
            // An existing transposer keeps its own damping; only a newly added one gets damping of
            // 1 on each axis.
            if (transposer != null)
            {
                transposer.m_FollowOffset = cameraOffset; // Use the offset from the inspector
            }
            else
            {
                transposer = virtualCamera.AddCinemachineComponent<CinemachineTransposer>();
                transposer.m_FollowOffset = cameraOffset; // Use the offset from the inspector
                transposer.m_XDamping = 1.0f;  // Adjust for smoother camera movement
                transposer.m_YDamping = 1.0f;
                transposer.m_ZDamping = 1.0f;
            }
            
            Debug.Log($"Camera setup complete: Follow={virtualCamera.Follow?.name}, LookAt={virtualCamera.LookAt?.name}, Offset={cameraOffset}");
        }
        else
        {
            Debug.LogError("Camera setup failed - missing virtual camera or center object");
        }
    }

    /// <summary>
    /// This also destroys a center object assigned in the inspector, not just one this script
    /// created.
    /// </summary>
    void OnDestroy()
    {
        // Clean up game objects created by this script
        if (CenterObject != null)
            Destroy(CenterObject);
    }
    void Update()
    {
        // Find all players with the Player tag
        players = GameObject.FindGameObjectsWithTag("Player");
        if (players.Length == 0)
        {
            // Silently return if no players found, no need for debug spam
            return;
        }
            
        // Safety check for CenterObject and virtualCamera
        if (CenterObject == null || virtualCamera == null)
        {
            // More aggressive camera setup - don't wait for next frame
            InitializeCamera();
        }
            
        // Calculate the center point between all players (or just follow the single player)
        Vector3 center = Vector3.zero;
        foreach (var player in players)
        {
            if (player == null) continue;
            center += player.transform.position;
        }
        // Divides by the full array length, including any entries skipped as null.
        center /= players.Length;

        // If single player view is enabled, just focus on the active player
        // This allows using same keyboard controls for both players sequentially
        if (singlePlayerView)
        {
            foreach (var player in players)
            {
                var input = player.GetComponent<PlayerInput>();
                if (input != null && input.enabled)
                {
                    center = player.transform.position;
                    break;
                }
            }
        }

        // Added after the single player choice, so the height lift applies in both modes.
        center.y += groundOffset; // Adjust the center position
        CenterObject.transform.position = center;
        
        // Adjust camera zoom based on player positions
        if (virtualCamera != null && players.Length > 0 && !singlePlayerView)
        {
            // Ensure the camera is still following the center object
            if (virtualCamera.Follow != CenterObject.transform || 
                virtualCamera.LookAt != CenterObject.transform)
            {
                virtualCamera.Follow = CenterObject.transform;
                virtualCamera.LookAt = CenterObject.transform;
                Debug.Log("Re-established camera targets");
            }
            
            AdjustCameraToFitAllPlayers();
            UpdateCameraPositionFromInspector();
        }
    }

    /// <summary>
    /// Lets the inspector offset be changed during play; the transposer eases toward it instead of
    /// jumping.
    /// </summary>
    void UpdateCameraPositionFromInspector()
    {
        if (virtualCamera == null) return;
        
        // Get the transposer component
        var transposer = virtualCamera.GetCinemachineComponent<CinemachineTransposer>();
        if (transposer == null) return;
        
        // Only update if it different
        if (transposer.m_FollowOffset != cameraOffset)
        {
            // Each frame closes deltaTime × smoothness of the gap; at 60 fps and smoothness 3 that
            // is about 5% per frame.
            transposer.m_FollowOffset = Vector3.Lerp(
                transposer.m_FollowOffset, 
                cameraOffset, 
                Time.deltaTime * positionSmoothness
            );
        }
    }

    void AdjustCameraToFitAllPlayers()
    {
        if (players.Length == 0 || virtualCamera == null) return;
        
        // Calculate the maximum distance from the center to any player
        float maxDistance = 0f;
        foreach (var player in players)
        {
            if (player == null) continue;
            
            // Measured from the center after the ground offset was added, so the vertical lift
            // also counts toward the distance.
            float distance = Vector3.Distance(CenterObject.transform.position, player.transform.position);
            maxDistance = Mathf.Max(maxDistance, distance);
        }
        
        // Apply zoom padding
        maxDistance *= zoomPadding;
        
        // Calculate FOV based on the furthest player distance
        // The multiplier controls how much FOV changes with distance
        float targetFOV = Mathf.Clamp(maxDistance * zoomMultiplier, minFOV, maxFOV);
        
        // If only one player AND maintainMinimumSize is TRUE, use a smaller FOV
        if (maintainMinimumSize && players.Length <= 1)
        {
            targetFOV = minFOV; // Use minimum FOV for single player
        }
        
        // Apply the FOV with smooth transition
        virtualCamera.m_Lens.FieldOfView = Mathf.Lerp(
            virtualCamera.m_Lens.FieldOfView, 
            targetFOV, 
            Time.deltaTime * 3f
        );
        
        // Debug visualization
        Debug.DrawLine(
            CenterObject.transform.position, 
            CenterObject.transform.position + Vector3.up * 5f, 
            Color.green
        );
    }
}
