using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A small flock that flies with the player around PlayerManager.boidPos: each bird matches the
/// player's velocity, closes on the target and keeps apart from its neighbours.
/// </summary>
public class BoidManager : MonoBehaviour
{
    public static BoidManager Instance { get; private set; }

    public List<Transform> boids;
    public float maxSpeed = 120f;
    public float targetWeight = 1.5f;
    public float separationDistance = 3f;
    public float separationWeight = 4f;
    public float turnRate = 3f;

    private readonly List<Vector3> velocities = new List<Vector3>();

    void Awake()
    {
        Instance = this;
        foreach (var boid in boids)
        {
            velocities.Add(Vector3.zero);
        }
    }

    void Update()
    {
        Vector3 target = PlayerManager.Instance.boidPos.position;
        Vector3 flockVelocity = PlayerManager.Instance.rb.velocity;

        for (int i = 0; i < boids.Count; i++)
        {
            Vector3 position = boids[i].position;
            Vector3 desired = flockVelocity + (target - position) * targetWeight;
            for (int j = 0; j < boids.Count; j++)
            {
                Vector3 away = position - boids[j].position;
                if (j != i && away.magnitude < separationDistance)
                {
                    desired += away.normalized * (separationDistance - away.magnitude) * separationWeight;
                }
            }

            velocities[i] = Vector3.Lerp(velocities[i], Vector3.ClampMagnitude(desired, maxSpeed), turnRate * Time.deltaTime);
            boids[i].position = position + velocities[i] * Time.deltaTime;
            if (velocities[i].sqrMagnitude > 0.01f)
            {
                boids[i].rotation = Quaternion.LookRotation(velocities[i], Vector3.up);
            }
        }
    }

    /// <summary>
    /// Turns the flock off when the player leaves the flying path.
    /// </summary>
    public void DisableBoids()
    {
        // Also called while a scene unloads, when the birds may already be gone.
        foreach (var boid in boids)
        {
            if (boid != null)
                boid.gameObject.SetActive(false);
        }
        enabled = false;
    }
}
