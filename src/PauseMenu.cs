/*
 * Toggles a pause state from the Escape key by setting the global time scale to zero or one and
 * showing or hiding the pause panel.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PauseMenu : MonoBehaviour
{
    public GameObject pauseMenuUI;

    private InputAction pauseAction;

    private void Awake()
    {
        // Create input action for pause
        pauseAction = new InputAction("Pause", type: InputActionType.Button, binding: "<Keyboard>/escape");
    }

    private void OnEnable()
    {
        // Awake runs before OnEnable, so the action exists here; OnDisable undoes both steps in
        // reverse.
        pauseAction.Enable();
        pauseAction.performed += OnPausePressed;
    }

    private void OnDisable()
    {
        pauseAction.performed -= OnPausePressed;
        pauseAction.Disable();
    }

    private void OnPausePressed(InputAction.CallbackContext context)
    {
        // Any time scale other than exactly 1 counts as paused, so Escape then resumes.
        if (Time.timeScale == 1f)
            PauseGame();
        else
            ResumeGame();
    }

    public void PauseGame()
    {
        Time.timeScale = 0f;
        pauseMenuUI.SetActive(true);
    }

    public void ResumeGame()
    {
        Time.timeScale = 1f;
        pauseMenuUI.SetActive(false);
    }
    public void BackToMainMenu()
    {
        Time.timeScale = 1f; // Unpause the game before switching scene
        pauseMenuUI.SetActive(false);
        SceneController.instance.GoToScene(0); // Assuming main menu is scene index 0
    }
    private void OnDestroy()
    {
        // Disposing frees the action's input system resources.
        pauseAction?.Dispose();
    }
}
