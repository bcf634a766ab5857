/*
 * Sets the cursor's lock and visibility from the state held by GameState, both on demand through
 * SetCursor and when the window regains focus. Losing focus changes nothing.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour
{
    public static CursorManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus && GameState.Instance.currentState == GameState.gameState.Playing)
        {
            Cursor.lockState = CursorLockMode.Locked;
        }
        else if (hasFocus && GameState.Instance.currentState == GameState.gameState.Menuing)
        {
            Cursor.lockState = CursorLockMode.None;
        }
    }

    /// <summary>
    /// Index 0 or the Menuing state frees and shows the cursor and is checked first, so Menuing
    /// wins even over index 1; otherwise index 1 or Playing locks and hides it.
    /// </summary>
    public void SetCursor(int index)
    {
        if(index == 0 || GameState.Instance.currentState == GameState.gameState.Menuing)
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
        else if(index == 1 || GameState.Instance.currentState == GameState.gameState.Playing)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }
}
