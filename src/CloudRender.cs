/*
 * Keeps a camera's render texture the same size as the screen and hands it to a material as
 * _CloudRT, and lets other code set that material's _Weight. Awake sets the static Instance so
 * other code can reach this component.
 */
using UnityEngine;
using MG;

public class CloudRender : MonoBehaviour
{
    public Camera cam;
    public Material cloudPost;
    

    public static CloudRender Instance { get; private set; }
    private int oldWidth, oldHeight;

    private void Awake()
    {
        Instance = this;
    }

    public void Update()
    {
        var scrWidth = Screen.width;
        var scrHeight = Screen.height;

        // The texture is handed to the material before the size check, so a texture created in
        // this Update reaches the material on the next Update.
        if (cam.targetTexture != null)
        {
            cloudPost.SetTexture("_CloudRT", cam.targetTexture);
        }

        // oldWidth and oldHeight start at zero, so the first Update with a nonzero screen size
        // always creates the texture.
        if (scrWidth == oldWidth && oldHeight == scrHeight) return;

        oldWidth = scrWidth;
        oldHeight = scrHeight;

        // always destroy the render texture
        if(cam.targetTexture != null)
        {
            RenderTexture.active = null;
            Destroy(cam.targetTexture);
        }
        // create the render texture
        var rt = new RenderTexture(scrWidth, scrHeight, 24);
        cam.targetTexture = rt;
    }

    public void SetOverlayWeight(float value)
    {
        cloudPost.SetFloat("_Weight", value);
    }
}
