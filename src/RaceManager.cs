/*
 * Pushes the player's ball along world -Z while any RaceTrigger reports an overlap, scaling the
 * push by that trigger's raceSpeed and tapering it as the ball speeds up. RaceTrigger calls
 * AddTrigger from OnTriggerStay, and FixedUpdate consumes and clears the flag each step. The race
 * therefore continues only while a trigger keeps re-arming it, and it stops one physics step after
 * the overlap ends.
 */
using UnityEngine;

public class RaceManager : MonoBehaviour
{
    [HideInInspector] public float raceSpeed = 1;
    public PlayerMovementBall playerBall;
    public static RaceManager Instance { get; private set; }

    /// <summary>
    /// Set by AddTrigger and cleared at the end of every FixedUpdate.
    /// </summary>
    bool triggerRace;
    bool isRacing;
    
    void Awake()
    {
        Instance = this;
    }

    public void AddTrigger()
    {
        triggerRace = true;
    }

    public void FixedUpdate()
    {
        if(!triggerRace)
        {
            isRacing = false;
            playerBall.raceMovementMultiplier = 1;
        }
        else
        {
            isRacing = true;
            // The bands work on the ball's total speed. Below 10 the acceleration is 10; below 40
            // it is 80; below 60 it is 60 with a movement multiplier of .75; from 60 up it is 40
            // with .4. For example, raceSpeed 1.5 at a speed of 30 gives 120 along -Z.
            if (playerBall.rb.velocity.magnitude < 10)
            {
                playerBall.raceMovementMultiplier = 1;
                playerBall.rb.AddForce(new Vector3(0,0,-1) * 10 * raceSpeed, ForceMode.Acceleration );
            } 
            else if (playerBall.rb.velocity.magnitude < 40)
            {
                playerBall.raceMovementMultiplier = 1;
                playerBall.rb.AddForce(new Vector3(0,0,-1) * 80 * raceSpeed, ForceMode.Acceleration );
            } else if (playerBall.rb.velocity.magnitude < 60)
            {
                playerBall.raceMovementMultiplier = 0.75f;
                playerBall.rb.AddForce(new Vector3(0,0,-1) * 60 * raceSpeed, ForceMode.Acceleration );
            }
            else if (playerBall.rb.velocity.magnitude >= 60)
            {
                playerBall.raceMovementMultiplier = 0.4f;
                playerBall.rb.AddForce(new Vector3(0,0,-1) * 40 * raceSpeed, ForceMode.Acceleration );
            }
        }
        // Cleared unconditionally, so a missing AddTrigger on the next step ends the race.
        triggerRace = false;
    }
}
