/*
 * A singleton holding the current game mode; Awake starts in Playing, locks the cursor and sets
 * Instance.
 */
using UnityEngine;

public class GameState : MonoBehaviour
{
    public static GameState Instance { get; private set; }

    public gameState currentState;

    private void Awake()
    {
        currentState = gameState.Playing;
        Cursor.lockState = CursorLockMode.Locked;
        Instance = this;
    }

    public enum gameState
    {
        Playing,
        Menuing,
        CantPause,
        Upgrade,
        Message,
        CinematicLocation
    }
}
