using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Users;

/// <summary>
/// Switches which player is active using Key for both players' input.
/// Lets you control Player 1 or Player 2 ie Monkey and Spider with the same keyboard.
/// </summary>
public class ActivePlayerSwitcher : MonoBehaviour
{
    [Header("Players")]
    public PlayerInput player1;
    public PlayerInput player2;

    private PlayerInput activePlayer;

    /// <summary>
    /// Player 1 starts as the only user paired with the keyboard and mouse.
    /// </summary>
    void Start()
    {
        activePlayer = player1;
        // Unassigned players are found and paired in Update.
        if (player1 != null)
            SetActivePlayer(player1);
    }

    void Update()
    {
        // If either player is missing, find them dynamically
        if (player1 == null || player2 == null)
        {
            GameObject[] foundPlayers = GameObject.FindGameObjectsWithTag("Player"); // You can change the tag to whatever you use
            // The pair is only adopted when exactly two tagged objects exist; the order comes from
            // the tag search, so which one becomes player 1 is not fixed.
            if (foundPlayers.Length == 2)
            {
                player1 = foundPlayers[0].GetComponent<PlayerInput>();
                player2 = foundPlayers[1].GetComponent<PlayerInput>();
                SetActivePlayer(player1);
            }
            // Switching is skipped on the frame the players are found.
            return;
        }

        if (Keyboard.current.leftCtrlKey.wasPressedThisFrame)
        {
            if (activePlayer == player1)
                SetActivePlayer(player2);
            else
                SetActivePlayer(player1);
        }
    }

    private void SetActivePlayer(PlayerInput newActive)
    {
        if (activePlayer != null)
        {
            // Unpair all devices from current user
            var oldUser = activePlayer.user;
            // The paired devices are copied to an array first because unpairing changes the
            // collection being looped over.
            foreach (var device in oldUser.pairedDevices.ToArray())
            {
                oldUser.UnpairDevice(device);
            }
        }

        activePlayer = newActive;

        // Now pair ALL input devices to the new active player
        var targetUser = activePlayer.user;
        // Both devices go to one user at a time, so only the active character reads keyboard and
        // mouse input.
        InputUser.PerformPairingWithDevice(Keyboard.current, targetUser);
        InputUser.PerformPairingWithDevice(Mouse.current, targetUser);

        Debug.Log($"Now controlling: {activePlayer.name}");
    }
}
