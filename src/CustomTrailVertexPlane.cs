/*
 * Moves this transform, or customPos, in each physics step so that it follows a bone's drift
 * relative to refTr, plus a sine wobble driven by the displacement properties read from planeMat.
 * Start records the resting local position and the bone's starting point in refTr space.
 * MatchPosition then adds the bone's movement since Start to that rest position, and adds two sine
 * terms on each axis. The material's speed value acts only as a phase offset.
 */
using UnityEngine;

public class CustomTrailVertexPlane : MonoBehaviour
{
    public Material planeMat;
    public Transform customPos;
    public Transform boneTr;
    public Transform refTr;
    private Vector3 localPos; //starting position
    private Vector3 originalPos;

    void Start()
    {
        if (customPos != null)
        {
            localPos = customPos.transform.localPosition;
        }
        else
        {
            localPos = transform.localPosition;
        }

        // This is the bone's point in refTr space at startup, which later frames are measured
        // against.
        originalPos = refTr.InverseTransformPoint(boneTr.position);
    }

    void FixedUpdate()
    {
        MatchPosition();
    }

    void MatchPosition()
    {
        float frequency = planeMat.GetFloat("_DisplacementFrequency");
        float speed = planeMat.GetFloat("_DisplacementSpeed");
        float strength = planeMat.GetFloat("_DisplacementStrength");
        float lerp = planeMat.GetFloat("_DisplacementLerp");

        // With _DisplacementLerp at 0, displace is 0.575 and displace2 is 0.625. At 1 they become
        // 1.725 and 3.125, so this one property scales both the wave frequency and the amplitude.
        float displace = (lerp + 0.5f) * 1.15f;
        float displace2 = (lerp + 0.25f) * 2.5f;
        // This is originalPos minus the current point, so subtracting it on the next line adds the
        // bone's movement since Start to the rest position.
        Vector3 displacedPosition = (originalPos - refTr.InverseTransformPoint(boneTr.position));

        Vector3 v = localPos - displacedPosition;
        v.x += Mathf.Sin(localPos.x * frequency * displace * 2f + (-speed * 0.15f)) * strength * displace2 * 0.25f;
        v.x += Mathf.Sin(localPos.x * frequency * displace * 1f + (-speed * 2f)) * strength * displace2 * 0.2f;

        v.y += Mathf.Sin(localPos.y * frequency * displace * 0.85f + (speed * 0.76f)) * strength * 0.874f * displace2;
        v.y += Mathf.Sin(localPos.y * frequency * displace * 1.3f + (speed * 2.2f)) * strength * 1.4f * displace2;

        v.z += Mathf.Sin(localPos.z * frequency * displace * 1.212f + (-speed * 0.67f)) * strength * 0.5f * displace2;
        v.z += Mathf.Sin(localPos.z * frequency * displace * 0.25f + (-speed * 0.7f)) * strength * 0.2f * displace2;
        //applying
        if (customPos != null)
        {
            // When customPos is set, the wobble is applied in customPos's parent space, and this
            // transform copies the resulting world position.
            customPos.localPosition = v;
            transform.position = customPos.position;
        }
        else
        {
            transform.localPosition = v;
        }
    }
}
