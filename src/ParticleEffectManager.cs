/*
 * Manages the trail particle systems for the plane and ball forms. SetupParticles takes in four
 * lists of systems, reparents them under particleHolder and starts the plane set. In each physics
 * step, FixedUpdate reads PlayerState. In ball form, it plays the ball systems only while grounded
 * or in water. Otherwise, it places the plane effects ahead of the body and the plane ground
 * effects just above the surface found by a downward raycast. Calling SetupParticles again
 * destroys the previously held systems first.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleEffectManager : MonoBehaviour
{
    public static ParticleEffectManager Instance {get; private set;}
    public PlayerManager pM;
    public Transform particleHolder;
    /// <summary>
    /// These lists are filled only by SetupParticles and emptied by ClearParticles, which also
    /// destroys their game objects.
    /// </summary>
    [HideInInspector]
    public List<ParticleSystem> particlesEffectPlane = new List<ParticleSystem>();
    [HideInInspector]
    public List<ParticleSystem> particlesEffectBall = new List<ParticleSystem>();
    [HideInInspector]
    public List<ParticleSystem> particlesGroundPlane = new List<ParticleSystem>();
    [HideInInspector]
    public List<ParticleSystem> particlesGroundBall = new List<ParticleSystem>();

    void Awake()
    {
        Instance = this;
    }
    void FixedUpdate()
    {
        if (PlayerState.Instance.currentState == PlayerState.playerTransformationState.Ball)
        {
            // In water, the ball effects play even when the ball is not grounded.
            if (pM.pMBall.IsGrounded || PlayerState.Instance.currentEnvironmentState == PlayerState.playerEnvironmentState.Water)
            {
                foreach (var particle in particlesEffectBall)
                {
                    // Checking isEmitting avoids calling Play on every step for a system that is
                    // already running.
                    if (!particle.isEmitting)
                    {
                        particle.Play();
                    }
                }
                foreach (var particle in particlesGroundBall)
                {
                    if (!particle.isEmitting)
                    {
                        particle.Play();
                    }
                }
            }
            else
            {
                foreach (var particle in particlesEffectBall)
                {
                    if (particle.isEmitting)
                    {
                        particle.Stop();
                    }
                }
                foreach (var particle in particlesGroundBall)
                {
                    if (particle.isEmitting)
                    {
                        particle.Stop();
                    }
                }
            }
        }
        else
        {
            foreach (var particle in particlesEffectPlane)
            {
                if (particle != null)
                {
                    // Plane effects are placed in world space 4.5 units ahead of the body on every
                    // step.
                    particle.transform.position = pM.rb.position + pM.rb.transform.forward * 4.5f;
                }
            }

            // Layers 0, 4, 13 and 15 give a mask of 1 + 16 + 8192 + 32768 = 40977.
            int layerMask = (1 << 0) | (1 << 4) | (1 << 13) | (1 << 15);
            // If nothing is hit within 100 units, the ground effects fall back to 0.5 units above
            // the world origin.
            Vector3 hitSurfacePosition = Vector3.zero;
            RaycastHit hitSurface;
            // Casts straight down from 2 units ahead of the body. QueryTriggerInteraction.Collide
            // lets trigger colliders on these layers count as surfaces.
            if (Physics.Raycast(pM.rb.position + pM.rb.transform.forward * 2f, -Vector3.up, out hitSurface, 100f, layerMask, QueryTriggerInteraction.Collide))
            {
                hitSurfacePosition = hitSurface.point;
            }
            foreach (var particle in particlesGroundPlane)
            {
                particle.transform.position = hitSurfacePosition + Vector3.up * 0.5f;
            }
        }
    }

    /// <summary>
    /// The given lists are appended into the held lists and their systems are reparented under
    /// particleHolder, so ClearParticles later destroys them. Any systems held from an earlier call
    /// are destroyed first.
    /// </summary>
    public void SetupParticles(List<ParticleSystem> particlesToBall, List<ParticleSystem> particlesToPlane, List<ParticleSystem> particlesGroundToBall, List<ParticleSystem> particlesGroundToPlane)
    {
        if (particlesEffectBall.Count != 0 || particlesEffectPlane.Count != 0 || particlesGroundBall.Count != 0 || particlesGroundPlane.Count != 0)
        {
            ClearParticles();
        }

        particlesEffectPlane.AddRange(particlesToPlane);
        particlesEffectBall.AddRange(particlesToBall);
        particlesGroundPlane.AddRange(particlesGroundToPlane);
        particlesGroundBall.AddRange(particlesGroundToBall);

        foreach (var particle in particlesEffectPlane)
        {
            var particleEffect = particle.GetComponent<ParticleSystem>();

            particleEffect.gameObject.transform.parent = particleHolder;
            particleEffect.gameObject.transform.localPosition = Vector3.zero;
        }
        foreach (var particle in particlesEffectBall)
        {
            var particleEffect = particle.GetComponent<ParticleSystem>();

            particleEffect.gameObject.transform.parent = particleHolder;
            particleEffect.gameObject.transform.localPosition = Vector3.zero;
        }
        foreach (var particle in particlesGroundToPlane)
        {
            var particleEffect = particle.GetComponent<ParticleSystem>();

            particleEffect.gameObject.transform.parent = particleHolder;
            particleEffect.gameObject.transform.localPosition = Vector3.zero;

            // Each plane ground system also gets a copy under GroundWindEffect's middle holder.
            // The copies are not added to any list, so ClearParticles and the Switch methods never
            // reach them.
            var layeredParticle = GameObject.Instantiate(particleEffect.gameObject);

            layeredParticle.transform.parent = GroundWindEffect.Instance.middleEffectHolder;
            layeredParticle.transform.localPosition = Vector3.zero;
        }
        foreach (var particle in particlesGroundToBall)
        {
            var particleEffect = particle.GetComponent<ParticleSystem>();

            particleEffect.gameObject.transform.parent = particleHolder;
            particleEffect.gameObject.transform.localPosition = Vector3.zero;
        }
        // The manager ends with the plane set playing and the ball set stopped.
        SwitchToPlane();

    }

    /// <summary>
    /// Plays and stops without checking isEmitting. In ball form, FixedUpdate then stops the ball
    /// systems again whenever the ball is airborne and not in water.
    /// </summary>
    public void SwitchToBall()
    {
        foreach (var particle in particlesEffectPlane)
        {
            particle.Stop();
        }
        foreach (var particle in particlesEffectBall)
        {
            particle.Play();
        }
        foreach (var particle in particlesGroundPlane)
        {
            particle.Stop();
        }
        foreach (var particle in particlesGroundBall)
        {
            particle.Play();
        }
    }
    public void SwitchToPlane()
    {
        foreach (var particle in particlesEffectPlane)
        {
            particle.Play();
        }
        foreach (var particle in particlesEffectBall)
        {
            particle.Stop();
        }
        foreach (var particle in particlesGroundPlane)
        {
            particle.Play();
        }
        foreach (var particle in particlesGroundBall)
        {
            particle.Stop();
        }
    }

    /// <summary>
    /// Destroys each held system's GameObject, then empties each list so that SetupParticles starts
    /// from zero entries.
    /// </summary>
    private void ClearParticles()
    {
        for (int i = 0; i < particlesEffectPlane.Count; i++)
        {
            Destroy(particlesEffectPlane[i].gameObject);
        }
        particlesEffectPlane.Clear();
        // TrimExcess releases the spare capacity left after Clear.
        particlesEffectPlane.TrimExcess();

        for (int i = 0; i < particlesEffectBall.Count; i++)
        {
            Destroy(particlesEffectBall[i].gameObject);
        }
        particlesEffectBall.Clear();
        particlesEffectBall.TrimExcess();

        for (int i = 0; i < particlesGroundPlane.Count; i++)
        {
            Destroy(particlesGroundPlane[i].gameObject);
        }
        particlesGroundPlane.Clear();
        particlesGroundPlane.TrimExcess();

        for (int i = 0; i < particlesGroundBall.Count; i++)
        {
            Destroy(particlesGroundBall[i].gameObject);
        }
        particlesGroundBall.Clear();
        particlesGroundBall.TrimExcess();
    }
}
