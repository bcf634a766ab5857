/*
 * Paints and fades vertex colours on a ball mesh, and exposes the component through the static
 * Instance set in Awake. Each frame, ballRaycast copies the position and rotation of ballToCopy.
 * PaintInk casts a ray against layer 10 and tints a run of triangles green, starting at the hit
 * triangle, on top of the starting colours. RecoverInk fades the colours of ballToCopy's mesh back
 * toward those starting colours. colorArray is the working colour set shared by both paths.
 * colorOrigin keeps the baseline read from ballMesh in Start, so Start must run before either
 * path.
 */
using System.Collections;
using UnityEngine;

public class MeshPainter : MonoBehaviour
{
    public GameObject ballToCopy;
    public GameObject ballRaycast;
    public MeshFilter meshToCopy;
    public Mesh ballMesh;
    Color[] colorArray;
    Color[] colorOrigin;
    Coroutine recoverCor;
    public static MeshPainter Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    public void Start()
    {
        // Mesh.colors returns a fresh array on each read, so colorArray and colorOrigin are
        // separate copies and painting never alters the baseline.
        colorArray = ballMesh.colors;
        colorOrigin = ballMesh.colors;
    }

    private void Update()
    {
        FollowBall();
    }

    public void FollowBall()
    {
        ballRaycast.transform.position = ballToCopy.transform.position;
        ballRaycast.transform.rotation = ballToCopy.transform.rotation;
    }

    public void PaintInk(Vector3 paintDirection, int numberVoisin)
    {
        // A fade still running would overwrite the new paint on its next step, so it is stopped
        // first.
        if (recoverCor != null) StopCoroutine(recoverCor);
        int layerMask = 1 << 10;
        RaycastHit hitPoint;

        // The ray starts 2 units behind the ball, against the paint direction, and reaches up to
        // 20 units.
        if (Physics.Raycast(ballToCopy.transform.position - paintDirection.normalized * 2f, paintDirection.normalized, out hitPoint, 20f, layerMask))
        {
            Mesh newMesh = meshToCopy.mesh;
            int[] triangles = ballMesh.triangles;
            for (int i = 0; i < numberVoisin; i++)
            {
                // Example: hit triangle 5 with numberVoisin 3 tints triangles 5, 6 and 7, which
                // are index entries 15 to 23. The check below stops the loop at the end of the
                // triangle list.
                int tri = (hitPoint.triangleIndex + i);
                if (triangles.Length <= tri * 3 + 2) break;

                int index0 = triangles[tri * 3 + 0];

                int index1 = triangles[tri * 3 + 1];

                int index2 = triangles[tri * 3 + 2];

                colorArray[index0] = Color.green + colorOrigin[index0];
                colorArray[index1] = Color.green + colorOrigin[index1];
                colorArray[index2] = Color.green + colorOrigin[index2];
            }
            newMesh.colors = colorArray;
            meshToCopy.mesh = newMesh;
        }
    }

    public void RecoverInk()
    {
        recoverCor = StartCoroutine(RecoverInkLerp());
    }

    IEnumerator RecoverInkLerp()
    {
        Mesh newMesh = ballToCopy.GetComponent<MeshFilter>().mesh;
        Color[] colorArrayRecover = newMesh.colors;
        Color[] colorArrayCurrent = newMesh.colors;
        for (int i = 0; i < 20; i++)
        {
            // The blend fraction steps through 0, 0.05 and so on up to 0.95, one step every 0.1
            // seconds.
            float a = i / 20f;

            for (int j = 0; j < colorArrayRecover.Length; j++)
            {
                colorArrayCurrent[j] = Color.Lerp(colorArrayRecover[j], colorOrigin[j], a);
            }

            newMesh.colors = colorArrayCurrent;
            // Keeping colorArray in step means a later PaintInk builds on the partly faded
            // colours.
            colorArray = colorArrayCurrent;
            ballToCopy.GetComponent<MeshFilter>().mesh = newMesh;

            yield return new WaitForSeconds(.1f);
        }
    }
}
