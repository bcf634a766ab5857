/*
 * Drives the ground-skimming effects of the plane form. Update feeds the player's position and
 * heading into the wind materials each frame. FixedUpdate raycasts down from the plane, places
 * left and right particle emitters on the ground or water surface ahead, emits occasional puffs,
 * charges the boost when flying low and sets the below-plane sound volume. Outside the plane form,
 * below speed 20, or with no surface within 15 units, the particles are stopped.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroundWindEffect : MonoBehaviour
{
    public static GroundWindEffect Instance { get; private set; }

    public ParticleSystem particleGroundRight;
    public ParticleSystem particleGroundLeft;
    public Rigidbody airplanePhysicsTransform;
    /// <summary>
    /// Emission modules are handles to their particle systems, so setting rateOverTime on these
    /// cached copies changes the live systems.
    /// </summary>
    private ParticleSystem.EmissionModule emitModuleRight;
    private ParticleSystem.EmissionModule emitModuleLeft;
    public Transform middleEffectHolder;

    public List<Material> windEffectMats = new List<Material>();

    /// <summary>
    /// Cache of the water component; it is looked up again only when the hit object's name changes.
    /// </summary>
    string oldWaterName;
    WaterPositionY waterPosition;

    void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        emitModuleRight = particleGroundRight.emission;
        emitModuleLeft = particleGroundLeft.emission;
    }

    void Update()
    {
        foreach (var item in windEffectMats)
        {
            item.SetVector("PlayerPos", airplanePhysicsTransform.position);
            item.SetVector("PlayerDirection", airplanePhysicsTransform.transform.forward);
        }
    }

    /// <summary>
    /// The plane's height above the last hit surface; it is written each step, read by randomTarget
    /// on the next step, and starts at 10.
    /// </summary>
    float lastHitDistance = 10;

    /// <summary>
    /// Gives the chance of a visible puff, from 0 to 0.06: speed adds up to 0.03 between 30 and 70,
    /// and low height adds up to 0.03 as height drops from 7 to 2. Speed 50 with height 4.5 gives
    /// 0.015 + 0.015 = 0.03.
    /// </summary>
    float randomTarget()
    {
        return 0.0f + Mathf.Lerp(0, 0.03f, Mathf.Clamp01((PlayerManager.Instance.rb.velocity.magnitude - 30) / 40)) + Mathf.Lerp(0.03f, 0, Mathf.Clamp01((lastHitDistance - 2) / 5));
    }

    public void FixedUpdate()
    {
        // The volume fades by 0.01 each step and is only raised again at the end of a successful
        // ground hit.
        SoundManager.Instance.planeBelow.volume = Mathf.Clamp01(SoundManager.Instance.planeBelow.volume - 0.01f);
        if (PlayerState.Instance.currentState != PlayerState.playerTransformationState.Plane)
        {
            if (particleGroundRight.isPlaying)
            {
                particleGroundRight.Stop();
                particleGroundLeft.Stop();
            }
            return;
        }

        // Rays hit layers 0, 4 and 19; hits on layer 4 are treated as water further down.
        int layerMask = 1 << 19;
        layerMask = layerMask | (1 << 0);
        layerMask = layerMask | (1 << 4);
        float rayCastLenght = 15;

        float speedModif = airplanePhysicsTransform.velocity.magnitude;

        // This is the same test as speed under 20.
        if ((speedModif - 20) / 10 < 0)
        {
            particleGroundRight.Stop();
            particleGroundLeft.Stop();
            return;
        }

        // The ray points down along the plane's own up axis, so it tilts with roll; trigger
        // colliders count for this ray.
        if (Physics.Raycast(airplanePhysicsTransform.position, -airplanePhysicsTransform.transform.up, out RaycastHit hit, rayCastLenght, layerMask, QueryTriggerInteraction.Collide))
        {
            var forward = airplanePhysicsTransform.transform.forward;
            forward = forward.normalized;
            var forwardVelocity = forward;
            // The forward vector is flattened but not renormalized, so offsets ahead shrink as the
            // plane pitches; a forward pitched 60° is left with length 0.5.
            forwardVelocity.y = 0;

            // A second ray starts 4 units ahead and 4 up; if it hits, that ground ahead replaces
            // the first hit.
            if (Physics.Raycast(hit.point + forwardVelocity * 4 + Vector3.up * 4, -airplanePhysicsTransform.transform.up, out RaycastHit hitGround, rayCastLenght, layerMask))
            {
                hit = hitGround;
            }

            if (hit.transform.gameObject.layer == 4)
            {
                if (oldWaterName != hit.transform.name)
                {
                    oldWaterName = hit.transform.name;
                    waterPosition = hit.transform.gameObject.GetComponent<WaterPositionY>();
                }
                // Raises the point to the water surface height that WaterPositionY reports at that
                // spot.
                hit.point = new Vector3(hit.point.x, hit.point.y + waterPosition.CheckPosition(hit.point).y, hit.point.z);
            }

            // Places the right emitter 2 units ahead and 0.2 to the plane's right, with the
            // plane's rotation, and then snaps its height to the hit.
            particleGroundRight.transform.position = hit.point + forwardVelocity * 2 + Vector3.up;
            particleGroundRight.transform.position += airplanePhysicsTransform.transform.right * 0.2f;
            particleGroundRight.transform.rotation = airplanePhysicsTransform.transform.rotation;
            particleGroundRight.transform.position = new Vector3(particleGroundRight.transform.position.x, hit.point.y, particleGroundRight.transform.position.z);
            // Probes again from 8 units above the emitter, so the emitter sits 0.5 above the
            // actual surface beneath it, water included.
            if (Physics.Raycast(particleGroundRight.transform.position + Vector3.up * 8, Vector3.down, out RaycastHit hitRight, rayCastLenght, layerMask))
            {
                if (hitRight.transform.gameObject.layer == 4)
                {
                    hitRight.point = new Vector3(hitRight.point.x, hitRight.point.y + hitRight.transform.GetComponent<WaterPositionY>().CheckPosition(hitRight.point).y, hitRight.point.z);
                }
                particleGroundRight.transform.position = new Vector3(hitRight.point.x, hitRight.point.y + 0.5f, hitRight.point.z);
            }
            emitModuleRight.rateOverTime = 300;

            particleGroundLeft.transform.position = hit.point + forwardVelocity * 2 + Vector3.up;
            particleGroundLeft.transform.position -= airplanePhysicsTransform.transform.right * 0.2f;
            particleGroundLeft.transform.rotation = airplanePhysicsTransform.transform.rotation;
            particleGroundLeft.transform.position = new Vector3(particleGroundLeft.transform.position.x, hit.point.y, particleGroundLeft.transform.position.z);

            if (Physics.Raycast(particleGroundLeft.transform.position + Vector3.up * 8, Vector3.down, out RaycastHit hitLeft, rayCastLenght, layerMask))
            {
                if (hitLeft.transform.gameObject.layer == 4)
                {
                    hitLeft.point = new Vector3(hitLeft.point.x, hitLeft.point.y + hitLeft.transform.GetComponent<WaterPositionY>().CheckPosition(hitLeft.point).y, hitLeft.point.z);
                }
                particleGroundLeft.transform.position = new Vector3(hitLeft.point.x, hitLeft.point.y + 0.5f, hitLeft.point.z);
            }
            emitModuleLeft.rateOverTime = 300;

            // One manually emitted particle per side each step; its size is 0 unless a random roll
            // beats randomTarget, so visible puffs stay rare.
            var emitParams = new ParticleSystem.EmitParams();
            emitParams.position = particleGroundLeft.transform.position;
            emitParams.angularVelocity = 0;

            if (Random.value < randomTarget())
            {
                emitParams.startSize = Random.Range(2f, 4.5f);
            }
            else {
                emitParams.startSize = 0;
            }
            emitParams.rotation3D = new Vector3(0, 90, 0);
            particleGroundLeft.Emit(emitParams, 1);

            var emitParams2 = new ParticleSystem.EmitParams();
            emitParams2.position = particleGroundRight.transform.position;
            emitParams2.angularVelocity = 0;
            if (Random.value < randomTarget())
            {
                emitParams2.startSize = Random.Range(2f, 4.5f);
            }
            else
            {
                emitParams2.startSize = 0;
            }
            emitParams2.rotation3D = new Vector3(0, 90, 0);
            particleGroundRight.Emit(emitParams2, 1);
            // Ground clearance, used by the next randomTarget call and by the boost and sound
            // below.
            lastHitDistance = airplanePhysicsTransform.position.y - hit.point.y;

            // Below 6 units of clearance, ChargeBoost receives a third of the step time on every
            // step.
            if (lastHitDistance < 6)
            {
                BoostReloadManager.Instance.ChargeBoost(Time.deltaTime / 3);
            }

            // The sound is louder when fast and low: speed 25 gives 0.5 at ground level, about
            // 0.25 at clearance 3, and silence from about 6 up because Lerp clamps.
            SoundManager.Instance.planeBelow.volume = Mathf.Lerp(Mathf.Lerp(0.1f, 0.9f, speedModif/ 50), 0, (lastHitDistance - 0.01f) / 6);
            // The centre effect sits midway between the two emitters.
            middleEffectHolder.transform.position = (particleGroundRight.transform.position + particleGroundLeft.transform.position) / 2;
        }
        else
        {
            // With nothing within 15 units below, both effects stop.
            particleGroundRight.Stop();
            particleGroundLeft.Stop();
        }
    }
}
