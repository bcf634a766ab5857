/*
 * Holds the player's current form (Plane, Ball or Boat) and surroundings (Regular, Water or Flag)
 * and exposes them through a static Instance; GroundWindEffect reads the form.
 */
using UnityEngine;

public class PlayerState : MonoBehaviour
{
    public static PlayerState Instance { get; private set; }
    public enum playerTransformationState { Plane, Ball, Boat };

    public playerTransformationState currentState;

    public enum playerEnvironmentState { Regular, Water, Flag };

    public playerEnvironmentState currentEnvironmentState;

    void Awake()
    {
        Instance = this;
    }
}
