/*
 * Removes a fixed set of image-effect components from theCam once at start and then every five
 * seconds. Start launches WaitForCheckPost, whose endless loop calls CheckIfAnyPost and then
 * yields, so the first check runs inside Start itself before the first yield. Each pass looks up
 * eleven component types and destroys any instance it finds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RemoveAllPostProcess : MonoBehaviour
{
    public GameObject theCam;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(WaitForCheckPost());
    }

    /// <summary>
    /// GetComponent returns one component per type, so if the camera carries two of the same type,
    /// the second is removed on the next pass five seconds later. Destroy takes effect at the end
    /// of the frame.
    /// </summary>
    private void CheckIfAnyPost()
    {
        if (theCam.GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessVolume>() != null)
        {
            Destroy(theCam.GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessVolume>());
        }
        if (theCam.GetComponent<WindPost>() != null)
        {
            Destroy(theCam.GetComponent<WindPost>());
        }
        if (theCam.GetComponent<PencilContour>() != null)
        {
            Destroy(theCam.GetComponent<PencilContour>());
        }
        if (theCam.GetComponent<PencilContourV2>() != null)
        {
            Destroy(theCam.GetComponent<PencilContourV2>());
        }
        if (theCam.GetComponent<UnityStandardAssets.ImageEffects.ContrastStretch>() != null)
        {
            Destroy(theCam.GetComponent<UnityStandardAssets.ImageEffects.ContrastStretch>());
        }
        if (theCam.GetComponent<UnityStandardAssets.ImageEffects.ContrastEnhance>() != null)
        {
            Destroy(theCam.GetComponent<UnityStandardAssets.ImageEffects.ContrastEnhance>());
        }
        if (theCam.GetComponent<UnityStandardAssets.ImageEffects.TiltShift>() != null)
        {
            Destroy(theCam.GetComponent<UnityStandardAssets.ImageEffects.TiltShift>());
        }
        if (theCam.GetComponent<PaintPostProcess>() != null)
        {
            Destroy(theCam.GetComponent<PaintPostProcess>());
        }
        if (theCam.GetComponent<Wilberforce.Colorbleed.Colorbleed>() != null)
        {
            Destroy(theCam.GetComponent<Wilberforce.Colorbleed.Colorbleed>());
        }
        if (theCam.GetComponent<IL3DN.IL3DN_Fog>() != null)
        {
            Destroy(theCam.GetComponent<IL3DN.IL3DN_Fog>());
        }
        if (theCam.GetComponent<Kino.Fog>() != null)
        {
            Destroy(theCam.GetComponent<Kino.Fog>());
        }
    }

    private IEnumerator WaitForCheckPost()
    {
        // The loop never ends on its own; it stops only when Unity stops the coroutine, as when
        // this object is deactivated or destroyed.
        while (true)
        {
            CheckIfAnyPost();
            yield return new WaitForSeconds(5f);
        }
       
    }
}
