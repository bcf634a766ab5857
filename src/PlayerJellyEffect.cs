/*
 * Drives a jelly deformation shader on the player mesh. Strong collisions and JumpUpdate calls
 * record an impact origin in the material and start a coroutine that shrinks impactScaleModifier
 * along the impact normal. Each physics step multiplies that modifier by a velocity stretch and
 * writes the product as _WorldScale, along with a timer that restarts on every impact. Instance
 * holds the most recently awakened component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerJellyEffect : MonoBehaviour
{
    public MeshRenderer meshRenderer;
    public int materialIndex;

    public float impactDistance = 0.5f;

    [Range(0.1f, 5)]
    public float deltaTimeImpactScaleMultiplier = 2.5f;

    public float maxImpactScaleModifier = 0.7f;
    Vector3 impactScaleModifier = Vector3.one;

    float controlTime;

    [Space]
    public float velocityDivider = 30f;

    public float minVelocityScale = 0.5f;
    public float maxVelocityScale = 1f;
    Vector3 velocityScaleModifier = Vector3.one;

    new Rigidbody rigidbody;
    bool IsOnBoss;
    Vector3 BossVelocity;

    public static PlayerJellyEffect Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        rigidbody = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Each axis becomes one minus the absolute component of the normalized normal, so an upward
    /// jump (0,1,0) gives (1,0,1) and squashes sideways, using a fixed force of 900 out of the 2000
    /// cap.
    /// </summary>
    public void JumpUpdate(Vector3 jumpNormal)
    {
        UpdateJellyMaterial(                               
            new Vector3(1 - Mathf.Abs(jumpNormal.normalized.x),
                        1 - Mathf.Abs(jumpNormal.normalized.y),
                        1 - Mathf.Abs(jumpNormal.normalized.z)),
        Vector3.zero);

        RegisterImpactScale(
            new Vector3(1 - Mathf.Abs(jumpNormal.normalized.x),
                        1 - Mathf.Abs(jumpNormal.normalized.y),
                        1 - Mathf.Abs(jumpNormal.normalized.z)), 900);
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step.
        controlTime += Time.deltaTime;

        meshRenderer.materials[materialIndex].SetFloat("_ControlTime", controlTime);

        // Example: a velocity of 15 on an axis over the divider of 30 gives 0.5, which is clamped
        // to [0.5,1] and doubled to 1, so each axis ranges from 1 to 2.
        if (!IsOnBoss)
            velocityScaleModifier = 2 * new Vector3(
                Mathf.Clamp(Mathf.Abs(rigidbody.velocity.x / velocityDivider), minVelocityScale, maxVelocityScale),
                Mathf.Clamp(Mathf.Abs(rigidbody.velocity.y / velocityDivider), minVelocityScale, maxVelocityScale),
                Mathf.Clamp(Mathf.Abs(rigidbody.velocity.z / velocityDivider), minVelocityScale, maxVelocityScale)
                );
        else
        {
            velocityScaleModifier = 2 * new Vector3(
                Mathf.Clamp(Mathf.Abs((rigidbody.velocity.x - BossVelocity.x) / velocityDivider), minVelocityScale, maxVelocityScale),
                Mathf.Clamp(Mathf.Abs((rigidbody.velocity.y - BossVelocity.y) / velocityDivider), minVelocityScale, maxVelocityScale),
                Mathf.Clamp(Mathf.Abs((rigidbody.velocity.z - BossVelocity.z) / velocityDivider), minVelocityScale, maxVelocityScale)
                );
        }

        Vector3 worldScale = impactScaleModifier;

        // Only a fifth of the stretch is kept, so a full 2 on an axis becomes 1.2.
        worldScale.Scale(Vector3.Lerp(Vector3.one, velocityScaleModifier, 0.2f));

        Vector3 result = Vector3.one;

        result.Scale(worldScale);

        meshRenderer.materials[materialIndex].SetVector("_WorldScale", result);
    }

    void UpdateJellyMaterial(Vector3 impactNormal, Vector3 JumpNormal)
    {
        controlTime = 0;

        meshRenderer.materials[materialIndex].SetVector("_ModelOrigin", transform.position);
        meshRenderer.materials[materialIndex].SetVector("_NormalOrigin", JumpNormal);
        // Sets the impact origin impactDistance opposite the normal, starting from the player's
        // position nudged by 0.01 on each axis.
        meshRenderer.materials[materialIndex].SetVector("_ImpactOrigin",
            new Vector3(transform.position.x + 0.01f, transform.position.y + 0.01f, transform.position.z + 0.01f) + (-impactNormal * impactDistance));
    }

    void RegisterImpactScale(Vector3 impactNormal, float force)
    {
        // Drops any running impact animation, so a new impact replaces the old one instead of
        // stacking on it.
        StopAllCoroutines();
        StartCoroutine(ScaleImpact(impactNormal, force));
    }

    #region collisions
    private void OnCollisionEnter(Collision collision)
    {
        // Dividing the impulse by the fixed step gives the contact force. Only forces above 600
        // deform the mesh, and the force is capped at 2000.
        var speed = (collision.impulse/Time.fixedDeltaTime).magnitude;

        if(speed > 600)
        {
            UpdateJellyMaterial(collision.contacts[0].normal, collision.contacts[0].normal);

            RegisterImpactScale(collision.contacts[0].normal, Mathf.Clamp(speed, 0, 2000));
        }
    }

    public void ResetEverything()
    {
        meshRenderer.materials[materialIndex].SetVector("_Position", Vector3.zero);
        meshRenderer.materials[materialIndex].SetVector("_PrevPosition", Vector3.zero);
        meshRenderer.materials[materialIndex].SetFloat("_VelocityPJ", 0);
        meshRenderer.materials[materialIndex].SetVector("_WorldScale", Vector3.one);
    }
    #endregion

    IEnumerator ScaleImpact(Vector3 impactNormal, float force)
    {
        float time = 0f;

        // At the 2000 cap this reaches 1, and 900 gives 0.45.
        float scaledForce = force / 2000;

        while (time <= 1)
        {
            yield return new WaitForEndOfFrame();

            // The squash factor falls from maxImpactScaleModifier to 0.2. With 0.7 and 0.45, an
            // axis fully along the normal starts at 1 − 0.315 = 0.685.
            float dividend = Mathf.Lerp(maxImpactScaleModifier, 0.2f, time);

            var normal = impactNormal;

            impactScaleModifier = Vector3.one;
            impactScaleModifier -= new Vector3(dividend * Mathf.Abs(normal.x) * scaledForce,
                                               dividend * Mathf.Abs(normal.y) * scaledForce,
                                               dividend * Mathf.Abs(normal.z) * scaledForce);

            // With a multiplier of 2.5, this phase lasts about 0.4 s and the half-speed phase
            // about 0.8 s.
            time += Time.deltaTime * deltaTimeImpactScaleMultiplier;
            yield return null;
        }

        while (time <= 2)
        {
            yield return new WaitForEndOfFrame();

            float dividend = 0.2f;

            // The squash direction blends towards straight up, so once the loop ends the modifier
            // stays flattened on y.
            var normal = Vector3.Lerp(impactNormal, new Vector3(0,1,0), time - 1);

            impactScaleModifier = Vector3.one;
            impactScaleModifier -= new Vector3(dividend * Mathf.Abs(normal.x) * scaledForce,
                                               dividend * Mathf.Abs(normal.y) * scaledForce,
                                               dividend * Mathf.Abs(normal.z) * scaledForce);

            time += Time.deltaTime * deltaTimeImpactScaleMultiplier / 2;
            yield return null;
        }
    }
}
