/*
 * Hands player control to one of two characters, cannon or spider, by toggling each one's
 * PlayerInput and its CannonController or SpiderController, and swaps two scenery roots to match.
 * Start selects the cannon. A press of switchKey, or CannonController after a launch, toggles to
 * the other character and then updates scenery, while SwitchToCannon and SwitchToSpider set the
 * state without touching scenery.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class CharacterSwitcher : MonoBehaviour
{
    [Header("Characters")]
    [Tooltip("The cannon character GameObject")]
    public GameObject cannonCharacter;
    
    [Tooltip("The spider character GameObject")]
    public GameObject spiderCharacter;
    
    [Header("Switch Settings")]
    [Tooltip("Key to switch between characters")]
    public Key switchKey = Key.LeftCtrl;
    
    /// <summary>
    /// Only offsets the spider gizmo; it moves no character.
    /// </summary>
    [Tooltip("Distance to place characters apart")]
    public float characterDistance = 3f;
    
    private enum ActiveCharacter { Cannon, Spider }
    private ActiveCharacter currentCharacter;

    public GameObject MedievalScenery;
    public GameObject PostApocalypticScenery;

    void Start()
    {
        // Start with cannon as default
        SetActiveCharacter(ActiveCharacter.Cannon);
    }

    void Update()
    {
        // Check for character switch input using new Input System
        if (Keyboard.current[switchKey].wasPressedThisFrame)
        {
            SwitchCharacter();
            // ChangeScenery reads the state SwitchCharacter has just set, so it must run second.
            ChangeScenery();
        }
    }

    public void SwitchCharacter()
    {
        ActiveCharacter newCharacter = currentCharacter == ActiveCharacter.Cannon ? 
                                      ActiveCharacter.Spider : ActiveCharacter.Cannon;
        SetActiveCharacter(newCharacter);
        
        string characterName = newCharacter == ActiveCharacter.Cannon ? "Cannon" : "Spider";
        Debug.Log($"Switched to {characterName}");
    }

    /// <summary>
    /// The outgoing character is disabled before the incoming one is enabled.
    /// </summary>
    private void SetActiveCharacter(ActiveCharacter character)
    {
        currentCharacter = character;
        
        if (character == ActiveCharacter.Cannon)
        {
            // Enable cannon character, disable spider character
            EnableCharacterInput(spiderCharacter, false);
            EnableCharacterInput(cannonCharacter, true);
        }
        else
        {
            // Enable spider character, disable cannon character
            EnableCharacterInput(cannonCharacter, false);
            EnableCharacterInput(spiderCharacter, true);
        }
    }

    /// <summary>
    /// A null character is skipped. Only CannonController and SpiderController are toggled, so
    /// other scripts such as Particles keep running and can read PlayerInput.enabled.
    /// </summary>
    private void EnableCharacterInput(GameObject character, bool enabled)
    {
        if (character != null)
        {
            // Try to enable PlayerInput component if it exists
            PlayerInput playerInput = character.GetComponent<PlayerInput>();
            if (playerInput != null)
            {
                playerInput.enabled = enabled;
            }
            
            // Also enable/disable the controller scripts directly
            MonoBehaviour[] controllers = character.GetComponents<MonoBehaviour>();
            foreach (MonoBehaviour controller in controllers)
            {
                if (controller is CannonController || controller is SpiderController)
                {
                    controller.enabled = enabled;
                }
            }
        }
    }

    /// <summary>
    /// Used by the gizmo drawing to mark the active character.
    /// </summary>
    GameObject GetActiveCharacter()
    {
        return currentCharacter == ActiveCharacter.Cannon ? cannonCharacter : spiderCharacter;
    }

    /// <summary>
    /// These set state directly, with no log and no scenery change.
    /// </summary>
    public void SwitchToCannon()
    {
        SetActiveCharacter(ActiveCharacter.Cannon);
    }

    public void SwitchToSpider()
    {
        SetActiveCharacter(ActiveCharacter.Spider);
    }

    public bool IsCannonActive()
    {
        return currentCharacter == ActiveCharacter.Cannon;
    }

    public bool IsSpiderActive()
    {
        return currentCharacter == ActiveCharacter.Spider;
    }
    /// <summary>
    /// Medieval scenery goes with the cannon and post-apocalyptic with the spider; both fields are
    /// dereferenced without checks.
    /// </summary>
    public void ChangeScenery()
    {
        Debug.Log("Scenery change triggered.");
        if (IsCannonActive())
        {
            MedievalScenery.SetActive(true);
            PostApocalypticScenery.SetActive(false);

        }
        else
        {
            MedievalScenery.SetActive(false);
            PostApocalypticScenery.SetActive(true);
        }
    }

    /// <summary>
    /// Editor markers around this switcher's own position, not the characters': blue for the
    /// cannon, red characterDistance to the right for the spider, and a green cube 2 units above
    /// the active character.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        // Draw gizmos to show character positions
        if (cannonCharacter != null)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.position, 0.5f);
        }
        
        if (spiderCharacter != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position + Vector3.right * characterDistance, 0.5f);
        }
        
        // Draw a cube above the active character
        GameObject active = GetActiveCharacter();
        if (active != null)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(active.transform.position + Vector3.up * 2f, Vector3.one);
        }
    }
}
