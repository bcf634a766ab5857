/*
 * Drives a full-screen cloud effect. Each physics step it casts rays toward every registered cloud
 * collider on layer 15 and turns the results into a cutoff value, a smoothed cloud direction and
 * an overall amount. It writes these into the material that OnRenderImage blits the camera image
 * through. Other code registers colliders through AddCloud and RemoveCloud and reaches the
 * component through the static Instance set in Awake. The particle systems in cloudCasts play
 * while a close cloud is hit and stop otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class CloudPost : MonoBehaviour
{
    public static CloudPost Instance { get; private set; }


    public Transform playerTr;

    public Material mat;
    private Camera cam;

    /// <summary>
    /// Built up in 0.1-length steps on every FromWorldToScreen call and never reset in this class.
    /// </summary>
    Vector2 selectAxis = Vector2.zero;
    private List<Collider> cloudCols = new List<Collider>();

    private float timeT;

    private Vector3 cloudDirection = Vector3.zero;

    private float finalCloudValue;

    private float cloudOverall;

    public GameObject cloudParticle;
    public GameObject cloudCastGO;
    public List<ParticleSystem> cloudCasts;

    private void Awake()
    {
        Instance = this;
        mat.SetFloat("_Cutoff", 0);
        cam = GetComponent<Camera>();
        foreach (var item in cloudCasts)
        {
            item.Stop();
        }
    }


    void FixedUpdate()
    {
        CheckRaycastCloud();
    }

    void CheckRaycastCloud()
    {
        int layerMask = 1 << 15;
        RaycastHit hit;
        float finalValue = 0;
        
        // All casts stop first, so they play only when some cloud in this step wins the distance
        // test below.
        foreach (ParticleSystem item in cloudCasts)
        {
            item.Stop();
        }
        foreach (var cloudOb in cloudCols)
        {
            
            var dir = (cloudOb.transform.position - playerTr.position).normalized;

            // The ray starts 100 units behind the player along dir and runs 200, so it crosses the
            // player's position and dist measures from the surface hit to the player.
            if (Physics.Raycast(playerTr.position-(dir*100), dir, out hit, 200, layerMask))
            {
                float dist = Vector3.Distance(hit.point, playerTr.position);
                Debug.DrawRay(playerTr.position, cloudOb.transform.position - playerTr.position, Color.yellow, 3);
                // A true result takes the full-cutoff path and stops the casts.
                if (CheckIfItsBelow(dir))
                {
                    cloudDirection = Vector3.Lerp(cloudDirection, Vector3.zero, 0.1f);
                    cloudOverall = Mathf.Lerp(cloudOverall, 1, 0.1f);
                    finalValue = 1;
                    foreach (ParticleSystem item in cloudCasts)
                    {
                        item.Stop();
                    }
                    continue;
                }
                else
                {
                    // Mathf.Lerp clamps, so at 20 units or more this is 0; a nearer cloud gives a
                    // higher value and wins. Once finalValue is 1, no later cloud passes this test.
                    if (Mathf.Lerp(1, 0, dist / 20) > finalValue)
                    {
                        // Within half a unit of the surface, a particle spawns at the hit point
                        // facing the player's movement.
                        if (dist < 0.5f)
                        {
                            InstantiateCloudParticle(hit.point, PlayerManager.Instance.rb.velocity.normalized);
                        }
                        // Each winning step moves the direction 10% of the way toward the side the
                        // cloud lies on.
                        cloudDirection = Vector3.Lerp(cloudDirection, -dir, 0.1f);
                        cloudOverall = Mathf.Lerp(cloudOverall, 0, 0.1f);
                        // For example, dist 5 gives 1 - 5/20 = 0.75.
                        finalValue = Mathf.Lerp(1, 0, dist / 20);
                        foreach (ParticleSystem item in cloudCasts)
                        {
                            if (!item.isEmitting)
                            {
                                item.Play();
                            }
                        }
                    }
                }
            }
            else
            {
                // A miss gives the same full cutoff as the below case.
                cloudDirection = Vector3.Lerp(cloudDirection, Vector3.zero, 0.1f);
                cloudOverall = Mathf.Lerp(cloudOverall, 0, 0.1f);
                finalValue = 1;
                foreach (ParticleSystem item in cloudCasts)
                {
                    item.Stop();
                }
            }
        }
        // With no registered clouds, the loop does not run and the cutoff stays 0.
        finalCloudValue = finalValue;
        mat.SetFloat("_Cutoff", finalCloudValue);
        mat.SetVector("_CloudDirection", new Vector4(cloudDirection.x, cloudDirection.y, cloudDirection.z, cloudOverall));
        SetWindValue(cloudDirection);
    }

    bool CheckIfItsBelow(Vector3 dirRaycast)
    {
        var layerMask = 1 << 15;
        RaycastHit hit;

        // Physics.Raycast ignores a collider that contains its origin, so this also returns true
        // when the player stands inside a cloud collider.
        if (Physics.Raycast(playerTr.position, dirRaycast, out hit, 100, layerMask))
        {
            return false;
        }

        return true;
    }

    public void SetWindValue(Vector3 windDirection)
    {
        FromWorldToScreen(windDirection);
       
        mat.SetVector("_WindDirection", selectAxis);

    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {

        // Runs every rendered frame, so the shader uses whatever values the latest physics step
        // set.
        Graphics.Blit(source, destination, mat);
    }

    Vector2 FromWorldToScreen(Vector3 windDirection)
    {
        timeT += Time.deltaTime;
        // Only the camera-space x and z are kept, giving a screen-plane direction for the wind
        // vector.
        Vector3 cameraWindDirection = cam.transform.InverseTransformDirection(windDirection);
        selectAxis += new Vector2(-cameraWindDirection.x, -cameraWindDirection.z).normalized * 0.1f;
        return selectAxis;
    }
    void InstantiateCloudParticle(Vector3 pos, Vector3 dir)
    {
        var cloud = Instantiate(cloudParticle);
        cloud.transform.position = pos;
        cloud.transform.rotation = Quaternion.LookRotation(dir,Vector3.up);
    }

    public void AddCloud(Collider col)
    {
        // A collider already in the list is not added again, so it is cast against only once per
        // step.
        if (!cloudCols.Contains(col))
        {
            cloudCols.Add(col);
        }
    }
        public void RemoveCloud(Collider col)
    {
        if (cloudCols.Contains(col))
        {
            cloudCols.Remove(col);
        }
    }
}
