/*
 * Drives a cannon character on a CharacterController. Input callbacks store the move and barrel
 * values. Update turns the model toward the camera-relative move direction, optionally tilting it
 * onto the ground normal found by a downward raycast, and FixedUpdate eases horizontal velocity
 * toward that direction, adds gravity and moves. While shooting is on (set from outside by
 * StartShooting), the barrel angle follows the rotate input within its limits. A shoot press
 * launches the object last given to SetSpiderInside, splitting launch speed by the barrel angle,
 * then asks the CharacterSwitcher on inputManager to swap characters and scenery.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(CharacterController))]
public class CannonController : MonoBehaviour
{
    [Header("Movement")]
    [Tooltip("Acceleration of the cannon - lower values for heavier feel.")]
    public float acceleration = 2f;
    
    [Tooltip("Maximum speed the cannon can move.")]
    public float maxSpeed = 3f;
    
    [Tooltip("How quickly the model rotates to face movement direction (seconds). Larger = slower rotation.")]
    public float rotationSmoothTime = 0.25f;

    [Tooltip("How quickly the cannon slows down when not moving (deceleration).")]
    public float deceleration = 5f;

    [Header("Cannon Abilities")]
    [Tooltip("Should the cannon adapt to surface angles/slopes?")]
    public bool adaptToSurface = true;
    
    [Tooltip("How quickly the cannon rotates to match surface angles.")]
    public float surfaceAdaptationSpeed = 3f;
    
    [Tooltip("Distance to check for ground surface.")]
    public float groundCheckDistance = 2f;

    [Header("Physics")]
    [Tooltip("Gravity applied to the cannon.")]
    public float gravity = -20f;
    
    [Header("Barrel Rotation")]
    [Tooltip("Reference to the cannon barrel for shooting")]
    public GameObject CannonBarrel;
    
    [Tooltip("Speed of barrel rotation when shooting")]
    public float barrelRotationSpeed = 45f;
    
    [Tooltip("Minimum angle the barrel can rotate (typically 0 degrees)")]
    public float minBarrelAngle = 0f;
    
    [Tooltip("Maximum angle the barrel can rotate (0 to 90 degrees)")]
    public float maxBarrelAngle = 90f;
    
    [Header("Spider Launch")]
    [Tooltip("Force applied to launch the spider")]
    public float launchForce = 20f;
    
    [Tooltip("Additional upward force for the launch")]
    public float upwardForce = 5f;

    /// <summary>
    /// Base local Euler pose of the barrel; HandleBarrelRotation rebuilds the barrel rotation from
    /// this value each frame instead of accumulating onto the current one.
    /// </summary>
    private Vector3 _defaultRotation = new Vector3(0, 90, -90);
    /// <summary>
    /// Gates barrel aiming in Update; LaunchSpider does not read it and depends only on
    /// spiderInside and CannonBarrel.
    /// </summary>
    private bool _isShooting;
    private CharacterController controller;
    /// <summary>
    /// State that SmoothDampAngle carries between frames, used only on the path without surface
    /// adaptation.
    /// </summary>
    private float rotationVelocity;
    private PlayerInput playerInput;
    /// <summary>
    /// Last Move value, written by the input callbacks and read by both Update and FixedUpdate.
    /// </summary>
    private Vector2 moveInput;
    
    /// <summary>
    /// Horizontal velocity that FixedUpdate eases toward the target, which gives the slow start and
    /// the coast-out.
    /// </summary>
    private Vector3 currentVelocity;
    /// <summary>
    /// Only Y is used: it accumulates gravity while airborne and is pinned to -2 while grounded.
    /// </summary>
    private Vector3 verticalVelocity;
    
    private float barrelRotationInput;
    /// <summary>
    /// Barrel elevation in degrees, kept between minBarrelAngle and maxBarrelAngle; StopShooting
    /// does not reset it, so the next loading starts from the last angle.
    /// </summary>
    private float currentBarrelAngle;
    /// <summary>
    /// Object to launch; it is cleared after a launch or by StopShooting.
    /// </summary>
    private GameObject spiderInside;

    private void Awake()
    {
        controller = GetComponent<CharacterController>();
        // If there is no PlayerInput, OnEnable and OnDisable subscribe nothing and the cannon gets
        // no input.
        playerInput = GetComponent<PlayerInput>();
    }

    private void OnEnable()
    {
        if (playerInput != null)
        {
            // Both performed and canceled are hooked so that each stored value falls back to zero
            // when the control is released.
            var moveAction = playerInput.actions["Move"];
            var barrelRotateAction = playerInput.actions["BarrelRotate"];
            var shootAction = playerInput.actions["Shoot"];
            
            if (moveAction != null)
            {
                moveAction.performed += OnMovePerformed;
                moveAction.canceled += OnMoveCanceled;
            }
            
            if (barrelRotateAction != null)
            {
                barrelRotateAction.performed += OnBarrelRotatePerformed;
                barrelRotateAction.canceled += OnBarrelRotateCanceled;
            }
            
            if (shootAction != null)
            {
                shootAction.performed += OnShootPerformed;
                shootAction.canceled += OnShootCanceled;
            }
        }
    }

    private void OnDisable()
    {
        if (playerInput != null)
        {
            // Removes exactly the handlers OnEnable added, so disabling this component through
            // CharacterSwitcher stops input reaching it; moveInput keeps whatever value it had.
            var moveAction = playerInput.actions["Move"];
            var barrelRotateAction = playerInput.actions["BarrelRotate"];
            var shootAction = playerInput.actions["Shoot"];
            
            if (moveAction != null)
            {
                moveAction.performed -= OnMovePerformed;
                moveAction.canceled -= OnMoveCanceled;
            }
            
            if (barrelRotateAction != null)
            {
                barrelRotateAction.performed -= OnBarrelRotatePerformed;
                barrelRotateAction.canceled -= OnBarrelRotateCanceled;
            }
            
            if (shootAction != null)
            {
                shootAction.performed -= OnShootPerformed;
                shootAction.canceled -= OnShootCanceled;
            }
        }
    }

    private void Update()
    {
        // Handle rotation - smoothly rotate to face movement direction
        HandleRotation();
        
        // Handle barrel rotation if shooting
        if (_isShooting)
        {
            HandleBarrelRotation();
        }
    }

    private void HandleRotation()
    {
        // The stick's vertical axis becomes Z so input lies on the ground plane; normalizing gives
        // diagonal and partial input unit length.
        var inputDir = new Vector3(moveInput.x, 0f, moveInput.y);
        inputDir = inputDir.normalized;

        // Fetched before the branch for the surface path; it is world up while airborne.
        Vector3 surfaceNormal = GetSurfaceNormal();

        if (inputDir.sqrMagnitude >= 0.0001f)
        {
            Vector3 moveDirection;
            if (Camera.main != null)
            {
                Transform camera = Camera.main.transform;
                Vector3 camForward = camera.forward;
                Vector3 camRight = camera.right;
                // Camera axes are flattened and then renormalized so camera pitch neither tilts
                // nor shortens the direction, e.g. forward (0,-0.71,0.71) becomes (0,0,0.71) and
                // then (0,0,1).
                camForward.y = 0f;
                camRight.y = 0f;
                camForward.Normalize();
                camRight.Normalize();
                moveDirection = camForward * inputDir.z + camRight * inputDir.x;
            }
            else
            {
                // With no main camera, input is taken in world axes.
                moveDirection = new Vector3(inputDir.x, 0, inputDir.z);
            }

            // Adapt to surface
            if (adaptToSurface)
            {
                // Project the movement direction onto the surface plane
                Vector3 surfaceMoveDir = Vector3.ProjectOnPlane(moveDirection, surfaceNormal).normalized;
                
                // A direction parallel to the surface normal projects to zero, which would give
                // LookRotation no usable forward, so the turn is skipped in that case.
                if (surfaceMoveDir.sqrMagnitude > 0.01f)
                {
                    Quaternion targetRotation = Quaternion.LookRotation(surfaceMoveDir, surfaceNormal);
                    // The Slerp factor is 1/rotationSmoothTime per second: with 0.25 at 60 fps
                    // that is about 0.067 of the remaining angle per frame, so a larger value
                    // turns more slowly but does not set a fixed duration.
                    transform.rotation = Quaternion.Slerp(
                        transform.rotation, 
                        targetRotation, 
                        (1f / rotationSmoothTime) * Time.deltaTime);
                }
            }
            else
            {
                // Standard rotation without surface adaptation
                float targetAngle = Mathf.Atan2(moveDirection.x, moveDirection.z) * Mathf.Rad2Deg;
                // SmoothDampAngle takes the short way around 360 degrees.
                float smoothedAngle = Mathf.SmoothDampAngle(
                    transform.eulerAngles.y, 
                    targetAngle, 
                    ref rotationVelocity, 
                    rotationSmoothTime);
                
                // Pitch and roll are forced to zero here, so any surface tilt is dropped as soon
                // as the cannon moves with adaptToSurface off.
                transform.rotation = Quaternion.Euler(0f, smoothedAngle, 0f);
            }
        }
        else if (adaptToSurface)
        {
            // Even when not moving, adapt to surface if grounded
            AdaptToSurfaceOnly();
        }
    }

    /// <summary>
    /// Keeps the current heading but re-levels the model onto the ground while idle, using
    /// surfaceAdaptationSpeed as the Slerp rate; does nothing while airborne.
    /// </summary>
    private void AdaptToSurfaceOnly()
    {
        if (controller.isGrounded)
        {
            Vector3 surfaceNormal = GetSurfaceNormal();
            Vector3 currentForward = transform.forward;
            
            // Project current forward direction onto surface
            Vector3 surfaceForward = Vector3.ProjectOnPlane(currentForward, surfaceNormal).normalized;
            
            if (surfaceForward.sqrMagnitude > 0.01f)
            {
                Quaternion targetRotation = Quaternion.LookRotation(surfaceForward, surfaceNormal);
                transform.rotation = Quaternion.Slerp(
                    transform.rotation, 
                    targetRotation, 
                    surfaceAdaptationSpeed * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Raycasts only when the CharacterController reported ground contact on its last Move. The ray
    /// starts 0.1 above the pivot and reaches groundCheckDistance down with no layer mask. Returns
    /// world up when airborne or when nothing is hit.
    /// </summary>
    private Vector3 GetSurfaceNormal()
    {
        RaycastHit hit;
        if (controller.isGrounded)
        {
            // Cast ray downward to find surface normal
            Vector3 rayStart = transform.position + Vector3.up * 0.1f;
            if (Physics.Raycast(rayStart, Vector3.down, out hit, groundCheckDistance))
            {
                return hit.normal;
            }
        }
        // Default to world up if no surface found
        return Vector3.up;
    }

    /// <summary>
    /// Movement runs on the fixed step while rotation runs per frame in Update, and each derives
    /// the camera-relative direction from moveInput on its own.
    /// </summary>
    private void FixedUpdate()
    {
        // Calculate movement direction relative to camera
        var inputDir = new Vector3(moveInput.x, 0f, moveInput.y);
        inputDir = inputDir.normalized;

        Vector3 moveDirection = Vector3.zero;
        if (inputDir.sqrMagnitude >= 0.0001f)
        {
            if (Camera.main != null)
            {
                Transform camera = Camera.main.transform;
                Vector3 camForward = camera.forward;
                Vector3 camRight = camera.right;
                camForward.y = 0f;
                camRight.y = 0f;
                camForward.Normalize();
                camRight.Normalize();
                moveDirection = camForward * inputDir.z + camRight * inputDir.x;
            }
            else
            {
                moveDirection = inputDir;
            }
            // The target length is maxSpeed for any non-zero input, because the input was
            // normalized above.
            moveDirection = moveDirection.normalized * maxSpeed;
        }

        // Apply acceleration/deceleration
        float accelerationToUse = moveDirection.magnitude > 0.01f ? acceleration : deceleration;
        currentVelocity = Vector3.MoveTowards(currentVelocity, moveDirection, accelerationToUse * Time.fixedDeltaTime);

        // Apply gravity
        if (controller.isGrounded && verticalVelocity.y < 0)
        {
            // A small constant downward speed keeps the controller pressed to the ground rather
            // than letting gravity build up while standing.
            verticalVelocity.y = -2f;
        }
        else
        {
            verticalVelocity.y += gravity * Time.fixedDeltaTime;
        }

        Vector3 finalVelocity = currentVelocity + verticalVelocity;
        // Velocity times fixedDeltaTime gives this step's displacement; the isGrounded read above
        // reflects the previous step's Move.
        controller.Move(finalVelocity * Time.fixedDeltaTime);
    }

    private void OnMovePerformed(InputAction.CallbackContext context)
    {
        moveInput = context.ReadValue<Vector2>();
    }

    private void OnMoveCanceled(InputAction.CallbackContext context)
    {
        moveInput = Vector2.zero;
    }

    private void OnBarrelRotatePerformed(InputAction.CallbackContext context)
    {
        // A 1D axis whose sign sets whether the barrel angle grows or shrinks.
        barrelRotationInput = context.ReadValue<float>();
    }

    private void OnBarrelRotateCanceled(InputAction.CallbackContext context)
    {
        barrelRotationInput = 0f;
    }

    private void OnShootPerformed(InputAction.CallbackContext context)
    {
        // Fires on every shoot press whatever _isShooting is; LaunchSpider checks for a loaded
        // spider itself.
        LaunchSpider();
    }

    private void OnShootCanceled(InputAction.CallbackContext context)
    {
    }

    /// <summary>
    /// With input 1 and barrelRotationSpeed 45, the angle changes by 45 degrees per second, so
    /// going from 0 to 90 takes 2 s.
    /// </summary>
    private void HandleBarrelRotation()
    {
        if (CannonBarrel != null && _isShooting)
        {
            // Update barrel angle based on input and clamp to allowed range (0 to 90 degrees)
            float angleChange = barrelRotationInput * barrelRotationSpeed * Time.deltaTime;
            currentBarrelAngle += angleChange;
            
            // Clamp the angle to ensure it never exceeds 90 degrees
            currentBarrelAngle = Mathf.Clamp(currentBarrelAngle, minBarrelAngle, maxBarrelAngle);
            
            // Apply the rotation to the barrel using the stored default rotation
            Vector3 rotation = _defaultRotation + new Vector3(-currentBarrelAngle, 0, 0);
            // The angle is subtracted on X, e.g. 30 degrees gives local Euler (-30, 90, -90).
            CannonBarrel.transform.localRotation = Quaternion.Euler(rotation);
        }
    }

    /// <summary>
    /// Only enables aiming; the object to launch is stored separately by SetSpiderInside.
    /// </summary>
    public void StartShooting()
    {
        _isShooting = true;
    }

    public void StopShooting()
    {
        _isShooting = false;
        // With the reference cleared, a later shoot press logs the warning instead of launching.
        spiderInside = null;
    }

    public bool IsShooting()
    {
        return _isShooting;
    }

    public void SetSpiderInside(GameObject spider)
    {
        spiderInside = spider;
    }

    /// <summary>
    /// Horizontal speed is launchForce times cos(angle) along the cannon's forward, vertical is
    /// launchForce times sin(angle), and upwardForce is added on top. E.g. at 30 degrees with 20
    /// and 5, horizontal is about 17.3 and vertical is 10 + 5 = 15.
    /// </summary>
    private void LaunchSpider()
    {
        if (spiderInside != null && CannonBarrel != null)
        {
            // Calculate launch direction based on barrel angle and cannon's forward direction
            Vector3 cannonForward = transform.forward;
            float angleInRadians = currentBarrelAngle * Mathf.Deg2Rad;
            
            // Calculate the launch direction using the barrel angle
            Vector3 launchDirection = cannonForward * Mathf.Cos(angleInRadians) * launchForce;
            // Assigning instead of adding discards any Y that a surface-tilted forward
            // contributed, so the vertical part depends only on the barrel angle.
            launchDirection.y = Mathf.Sin(angleInRadians) * launchForce; // Use barrel angle for vertical component
            
            // Add additional upward force
            launchDirection.y += upwardForce;
            
            // Move spider to launch position
            spiderInside.transform.SetParent(null); // Detach from cannon
            
            // Position spider at the end of the barrel
            Vector3 barrelPosition = CannonBarrel.transform.position;
            Vector3 barrelDirection = launchDirection.normalized;
            // The spider is placed 2 units from the barrel's position along the normalized launch
            // direction.
            Vector3 spiderLaunchPosition = barrelPosition + barrelDirection * 2f; // Move spider forward out of barrel
            spiderInside.transform.position = spiderLaunchPosition;
            
            // Re-enable spider physics
            CharacterController spiderController = spiderInside.GetComponent<CharacterController>();
            if (spiderController != null)
            {
                // CannonZone switched this off when loading; it is turned back on before the
                // spider script receives the launch.
                spiderController.enabled = true;
            }
            
            // Get the spider's controller and apply launch force
            SpiderController spiderScript = spiderInside.GetComponent<SpiderController>();
            if (spiderScript != null)
            {
                spiderScript.LaunchFromCannon(launchDirection);
                Debug.Log($"Launched spider from position: {spiderLaunchPosition} with direction: {launchDirection}");
            }
            else
            {
                Debug.LogWarning("Spider does not have SpiderController component!");
            }
            
            // Clear the spider reference
            spiderInside = null;
            // SwitchCharacter toggles the active character and ChangeScenery reads that new state,
            // so the order of these two calls matters.
            inputManager.GetComponent<CharacterSwitcher>().SwitchCharacter();
            inputManager.GetComponent<CharacterSwitcher>().ChangeScenery();
        }
        else
        {
            Debug.LogWarning("No spider to launch or cannon barrel not assigned!");
        }
    }
    
    /// <summary>
    /// Holds the CharacterSwitcher used after a launch; it is looked up with GetComponent on each
    /// launch.
    /// </summary>
    public GameObject inputManager;
}
