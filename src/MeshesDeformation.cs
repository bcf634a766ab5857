using UnityEngine;

/// <summary>
/// On the player: while enabled (plane form), a hard hit crumples the paper through the
/// deformation blend shape; RestoreMeshInstant smooths it out again.
/// </summary>
public class MeshesDeformation : MonoBehaviour
{
    public float hardHitSpeed = 20f;

    private void OnCollisionEnter(Collision collision)
    {
        // Collision messages also reach disabled components, so the form is checked here.
        if (!enabled)
            return;

        if (collision.relativeVelocity.magnitude > hardHitSpeed)
        {
            PaperShapeKey.Instance.FrontHit();
        }
    }

    /// <summary>
    /// Puts blend shape 0 (deformation) back to 0 at once on the plane and its upgrade parts.
    /// </summary>
    public void RestoreMeshInstant()
    {
        PaperShapeKey.Instance.skinnedMesh.SetBlendShapeWeight(0, 0f);
        foreach (var part in PaperShapeKey.Instance.upgradePartsMesh)
        {
            part.SetBlendShapeWeight(0, 0f);
        }
    }
}
