/*
 * Moves a character with a CharacterController from Move and Jump actions. Callbacks store the
 * stick vector and a jump request. Update moves horizontally relative to the main camera and turns
 * toward that direction, then applies any jump impulse and gravity in a second Move. The
 * controller and velocity fields are protected for subclasses.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(CharacterController))]
public class SimpleCharacterController : MonoBehaviour
{
    [Header("Movement")]
    public float moveSpeed = 5f;
    public float jumpHeight = 2f;
    public float rotationSpeed = 10f;

    [Header("Physics")]
    public float gravity = -20f;
    public float groundCheckDistance = 0.1f;
    public LayerMask groundMask = 1; // Default layer

    protected CharacterController controller;
    private PlayerInput playerInput;
    private Vector2 moveInput;
    private bool jumpInput;
    protected Vector3 velocity;
    private bool isGrounded;

    private void Awake()
    {
        controller = GetComponent<CharacterController>();
        playerInput = GetComponent<PlayerInput>();
    }

    private void OnEnable()
    {
        if (playerInput != null)
        {
            playerInput.actions["Move"].performed += OnMovePerformed;
            playerInput.actions["Move"].canceled += OnMoveCanceled;
            // Jump has no canceled handler; the request stays set until a grounded frame consumes
            // it.
            playerInput.actions["Jump"].performed += OnJumpPerformed;
        }
    }

    private void OnDisable()
    {
        if (playerInput != null)
        {
            playerInput.actions["Move"].performed -= OnMovePerformed;
            playerInput.actions["Move"].canceled -= OnMoveCanceled;
            playerInput.actions["Jump"].performed -= OnJumpPerformed;
        }
        // A release while disabled is not heard, so a held direction is dropped here.
        moveInput = Vector2.zero;
    }

    private void Update()
    {
        // Check if grounded
        isGrounded = controller.isGrounded;

        // Reset vertical velocity when grounded
        if (isGrounded && velocity.y < 0)
        {
            // Using -2 instead of 0 keeps a small push into the ground while standing.
            velocity.y = -2f;
        }

        // Calculate movement direction in world space
        Vector3 moveDirection = new Vector3(moveInput.x, 0, moveInput.y);
        
        // Make movement relative to camera if one exists
        if (Camera.main != null)
        {
            Vector3 camForward = Camera.main.transform.forward;
            Vector3 camRight = Camera.main.transform.right;
            camForward.y = 0f;
            camRight.y = 0f;
            camForward.Normalize();
            camRight.Normalize();
            // The stick vector is not normalized here, so its length scales speed: half tilt moves
            // at half moveSpeed.
            moveDirection = camForward * moveInput.y + camRight * moveInput.x;
        }

        // Apply horizontal movement
        controller.Move(moveDirection * moveSpeed * Time.deltaTime);

        // Rotate character to face movement direction
        if (moveDirection != Vector3.zero)
        {
            // LookRotation needs a non-zero vector, hence the check; rotationSpeed is a Slerp rate
            // per second.
            Quaternion targetRotation = Quaternion.LookRotation(moveDirection);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
        }

        // Handle jumping
        if (jumpInput && isGrounded)
        {
            // v = sqrt(-2gh) gives the speed that peaks at jumpHeight: with h 2 and g -20 that is
            // sqrt(80), about 8.94.
            velocity.y = Mathf.Sqrt(jumpHeight * -2f * gravity);
            // A press made in the air stays queued and fires on the next grounded frame.
            jumpInput = false;
        }

        // Apply gravity
        velocity.y += gravity * Time.deltaTime;
        // Gravity is added after any jump, so the first frame already loses a little upward speed.
        controller.Move(velocity * Time.deltaTime);
    }

    private void OnMovePerformed(InputAction.CallbackContext context)
    {
        moveInput = context.ReadValue<Vector2>();
    }

    private void OnMoveCanceled(InputAction.CallbackContext context)
    {
        moveInput = Vector2.zero;
    }

    private void OnJumpPerformed(InputAction.CallbackContext context)
    {
        jumpInput = true;
    }
}
