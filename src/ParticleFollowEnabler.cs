/*
 * Turns particleFollow on while the PlayerManager rigidbody is within 1200 units of this object
 * and off when it is farther away. The check runs on Start, on each enable, and then every two to
 * five seconds in a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BezierSolution;

public class ParticleFollowEnabler : MonoBehaviour
{
    public ParticlesFollowBezier particleFollow;
    private float distance = 1200f;
    void Start()
    {
        CheckIfEnable();
        // On the first activation, both OnEnable and Start run, so each of them starts its own
        // checking loop.
        StartCoroutine(WaitRandomEnabler());
    }
    void OnEnable()
    {
        CheckIfEnable();
        StartCoroutine(WaitRandomEnabler());
    }

    void CheckIfEnable()
    {
        // The check is skipped until a PlayerManager instance exists.
        if (PlayerManager.Instance == null)
        {
            return;
        }

        // This local shadows the field, so this.distance below refers to the 1200-unit limit.
        float distance = Vector3.Distance(PlayerManager.Instance.rb.position, transform.position);
        if (distance < this.distance && !particleFollow.enabled)
        {
            particleFollow.enabled = true;
        }
        else if (distance >= this.distance && particleFollow.enabled)
        {
            particleFollow.enabled = false;
        }
    }

    private IEnumerator WaitRandomEnabler()
    {
        while (true)
        {
            // Each wait is drawn anew between 2 and 5 seconds.
            yield return new WaitForSeconds(Random.Range(2f, 5f));
            CheckIfEnable();
        }
    }
}
