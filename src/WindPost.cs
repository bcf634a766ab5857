/*
 * Applies a full-screen image effect whose material gets a wind strength cutoff and a screen-space
 * wind direction from SetWindValue, while OnRenderImage draws the camera image through that
 * material. Awake registers the static Instance and resets the cutoff to zero.
 */
using UnityEngine;

public class WindPost : MonoBehaviour
{
   public static WindPost Instance { get; private set; }
   public Material mat;
   private Camera cam;
   Vector2 selectAxis = Vector2.zero;

   private float timeT;

   private void Awake()
   {
      Instance = this;
      mat.SetFloat("_Cutoff", 0);
      cam = GetComponent<Camera>();
   }

   public void SetWindValue(float windValue, Vector3 windDirection)
   {
      // Maps a windValue of 0 to 0 and 1 to 0.3, so 0.5 gives 0.15.
      mat.SetFloat("_Cutoff", Mathf.Lerp(0, .3f, windValue));
      FromWorldToScreen(windDirection);
      mat.SetVector("_WindDirection", selectAxis);
   }

   void OnRenderImage(RenderTexture source, RenderTexture destination)
   {
      Graphics.Blit(source, destination, mat);
   }

   Vector2 FromWorldToScreen(Vector3 windDirection)
   {
      timeT += Time.deltaTime;
      
      var inverseDir = cam.transform.InverseTransformDirection(windDirection);
      // The sign-flipped camera-space x and z are normalized, scaled by 0.1 and added to
      // selectAxis, so the direction accumulates across calls.
      selectAxis += new Vector2(-inverseDir.x, -inverseDir.z).normalized * 0.1f;

      return selectAxis;
   }
   
}
