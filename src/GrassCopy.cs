/*
 * Copies the main and no-grass textures, the main scale and the projected shadow colour from
 * matToCopy into mainMat and, when it is assigned, into mainMatMac. The copy runs on Start and on
 * every OnEnable, and also in the editor because of ExecuteInEditMode, so the target materials
 * pick up the source's values after each enable.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GrassCopy : MonoBehaviour
{
    public Material mainMat;
    public Material mainMatMac;
    public Material matToCopy;

    private void Start()
    {
        CopyTextures();
    }

    private void OnEnable()
    {
        CopyTextures();
    }

    private void CopyTextures()
    {
        mainMat.SetTexture("_MainTex", matToCopy.GetTexture("_MainTex"));
        mainMat.SetTexture("_NoGrassTex", matToCopy.GetTexture("_NoGrassTex"));
        mainMat.SetFloat("_MainScale", matToCopy.GetFloat("_MainScale"));
        mainMat.SetColor("_ProjectedShadowColor", matToCopy.GetColor("_ProjectedShadowColor"));
        
        if (mainMatMac != null)
        {
            mainMatMac.SetTexture("_MainTex", matToCopy.GetTexture("_MainTex"));
            mainMatMac.SetTexture("_NoGrassTex", matToCopy.GetTexture("_NoGrassTex"));
            mainMatMac.SetFloat("_MainScale", matToCopy.GetFloat("_MainScale"));
            mainMatMac.SetColor("_ProjectedShadowColor", matToCopy.GetColor("_ProjectedShadowColor"));
        }
    }
}
