/*
 * Applies a scene's rendering setup to the one persistent main camera and crossfades between
 * scenes. SetFirstScene copies a SceneData's camera, antialiasing, far clip, shadow distance,
 * player materials and post-processing components onto the main camera at once. For later scenes,
 * SceneData calls MoveNewScene to line the new scene up with the old one and then TransitionScene.
 * That call copies the new settings and blends volumes, lights, ambient colours, fog, shadow
 * distance and post-effect weights over a quarter second before destroying the old pieces. Both
 * paths reapply quality options one frame later.
 */
using DG.Tweening;
using FidelityFX;
using FidelityFX.FSR3;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;

public class SceneTransitionManager : MonoBehaviour
{
    public static SceneTransitionManager Instance { get; private set; }

    private Tween sceneTween;
    private Material skyboxCopy;
    public Fsr3UpscalerAssets FSRAsset;
    public Fsr3UpscalerImageEffectHelper FSRHelper;

    [HideInInspector]
    public bool canResumePlay;

    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // The finished event is raised as soon as this manager starts, and canResumePlay becomes
        // true only when onNewSceneFinishedLoading fires.
        GameManager.Instance.onNewSceneFinished.Invoke();

        GameManager.Instance.onNewSceneFinishedLoading.AddListener(ResumePlay);
    }

    void ResumePlay()
    {
        canResumePlay = true;
    }

    /// <summary>
    /// Used for the first scene only: values are copied straight across with no blending.
    /// </summary>
    public void SetFirstScene(SceneData fromScene)
    {
        GameObject saveCam = GameManager.Instance.mainCamera.gameObject;

        #region Camera copy
        // The main camera takes the scene's profile through the shared volume, and the scene's own
        // camGO is only read as a template.
        GameManager.Instance.camVolume.profile = fromScene.sceneProfile;
        saveCam.GetComponent<Camera>().clearFlags = fromScene.camGO.GetComponent<Camera>().clearFlags;
        saveCam.GetComponent<Camera>().renderingPath = fromScene.camGO.GetComponent<Camera>().renderingPath;

        saveCam.GetComponent<PostProcessLayer>().antialiasingMode = fromScene.camGO.GetComponent<PostProcessLayer>().antialiasingMode;
        // TAA settings are copied only when the source uses TAA; otherwise the main camera keeps
        // its previous TAA values.
        if (fromScene.camGO.GetComponent<PostProcessLayer>().antialiasingMode == PostProcessLayer.Antialiasing.TemporalAntialiasing)
        {
            saveCam.GetComponent<PostProcessLayer>().temporalAntialiasing.jitterSpread = fromScene.camGO.GetComponent<PostProcessLayer>().temporalAntialiasing.jitterSpread;
            saveCam.GetComponent<PostProcessLayer>().temporalAntialiasing.stationaryBlending = fromScene.camGO.GetComponent<PostProcessLayer>().temporalAntialiasing.stationaryBlending;
            saveCam.GetComponent<PostProcessLayer>().temporalAntialiasing.motionBlending = fromScene.camGO.GetComponent<PostProcessLayer>().temporalAntialiasing.motionBlending;
            saveCam.GetComponent<PostProcessLayer>().temporalAntialiasing.sharpness = fromScene.camGO.GetComponent<PostProcessLayer>().temporalAntialiasing.sharpness;
        }

        // Both the plane and the ball virtual cameras get the template camera's far clip plane.
        GameManager.Instance.VcamPlane.m_Lens.FarClipPlane = fromScene.camGO.GetComponent<Camera>().farClipPlane;
        GameManager.Instance.VcamBall.m_Lens.FarClipPlane = fromScene.camGO.GetComponent<Camera>().farClipPlane;

        CameraEffectManager.Instance.mainInter.SetNewValues(fromScene.RTCamSize);
        CameraEffectManager.Instance.addInter.SetNewValues(fromScene.RTCamAddSize);

        #endregion

        QualitySettings.shadowDistance = fromScene.shadowDrawDistance;

        #region Player copy
        // A null material leaves the player's current material in place.
        if (fromScene.playerBallMat != null)
        {
            PlayerManager.Instance.mRBall.material = fromScene.playerBallMat;

        }

        if (fromScene.playerPlaneMat != null)
        {
            PlayerManager.Instance.mRPlane.material = fromScene.playerPlaneMat;
        }
        #endregion

        #region PostProcessing
        // For each entry in postLists, a component of the same type is found on camGO and a new
        // one of that type is added to the main camera. The public instance fields of the type,
        // and then those of its base type, are copied across. Properties and non-public fields are
        // not copied.
        var saveLists = new List<UnityEngine.Object>();
        foreach (var go in fromScene.postLists)
        {
            Component postcomponent = fromScene.camGO.GetComponent(go.GetType());
            Component newPostComponent = saveCam.AddComponent(postcomponent.GetType());
            FieldInfo[] fields = postcomponent.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
            Type type = postcomponent.GetType().BaseType;

            foreach (var f in fields)
            {
                f.SetValue(newPostComponent, f.GetValue(postcomponent));
            }

            if (type != null)
            {
                var fieldInfos = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
                foreach (var f in fieldInfos)
                {
                    f.SetValue(newPostComponent, f.GetValue(postcomponent));
                }
            }

            saveLists.Add(newPostComponent);

        }

        // postLists now refers to the copies on the main camera, which TransitionScene later looks
        // up and destroys when this scene is left.
        fromScene.postLists = saveLists;

        #endregion
        StartCoroutine(WaitHelper());
    }

    /// <summary>
    /// Crossfades from fromScene to toScene over 0.25 seconds. Settings that cannot blend switch
    /// immediately: clear flags, rendering path, antialiasing, fog on/off and player materials.
    /// Blendable settings are written on each tween step from x, which runs from 0 to 1.
    /// </summary>
    public void TransitionScene(SceneData fromScene, SceneData toScene)
    {

        #region Camera Copy
        GameObject saveCam = GameManager.Instance.mainCamera.gameObject;

        PostProcessVolume keepVolume = GameManager.Instance.camVolume;
        // A temporary global volume keeps the old profile at full weight while the shared volume
        // takes the new profile at weight 0. The tween then trades their weights, so at x = 0.4
        // the old volume has weight 0.6 and the new one 0.4.
        PostProcessVolume deleteVolume = saveCam.AddComponent<PostProcessVolume>();

        deleteVolume.profile = fromScene.sceneProfile;
        deleteVolume.weight = 1f;
        deleteVolume.isGlobal = true;

        keepVolume.profile = toScene.sceneProfile;
        keepVolume.weight = 0;

        // The old light is switched off straight away, but its values are still read on each step
        // as the blend's starting point, while toScene.light carries the blended result.
        fromScene.light.gameObject.SetActive(false);

        saveCam.GetComponent<Camera>().clearFlags = toScene.camGO.GetComponent<Camera>().clearFlags;
        saveCam.GetComponent<Camera>().renderingPath = toScene.camGO.GetComponent<Camera>().renderingPath;

        saveCam.GetComponent<PostProcessLayer>().antialiasingMode = toScene.camGO.GetComponent<PostProcessLayer>().antialiasingMode;
        if (toScene.camGO.GetComponent<PostProcessLayer>().antialiasingMode == PostProcessLayer.Antialiasing.TemporalAntialiasing)
        {
            saveCam.GetComponent<PostProcessLayer>().temporalAntialiasing.jitterSpread = toScene.camGO.GetComponent<PostProcessLayer>().temporalAntialiasing.jitterSpread;
            saveCam.GetComponent<PostProcessLayer>().temporalAntialiasing.stationaryBlending = toScene.camGO.GetComponent<PostProcessLayer>().temporalAntialiasing.stationaryBlending;
            saveCam.GetComponent<PostProcessLayer>().temporalAntialiasing.motionBlending = toScene.camGO.GetComponent<PostProcessLayer>().temporalAntialiasing.motionBlending;
            saveCam.GetComponent<PostProcessLayer>().temporalAntialiasing.sharpness = toScene.camGO.GetComponent<PostProcessLayer>().temporalAntialiasing.sharpness;
        }

        GameManager.Instance.VcamPlane.m_Lens.FarClipPlane = toScene.camGO.GetComponent<Camera>().farClipPlane;
        GameManager.Instance.VcamBall.m_Lens.FarClipPlane = toScene.camGO.GetComponent<Camera>().farClipPlane;

        #endregion

        #region Player copy
        if (toScene.playerBallMat != null)
        {
            PlayerManager.Instance.mRBall.material = toScene.playerBallMat;

        }

        if (toScene.playerPlaneMat != null)
        {
            PlayerManager.Instance.mRPlane.material = toScene.playerPlaneMat;
        }
        #endregion

        #region PostProcessing
        // fieldsDelete and componentsDelete, like fieldsSave and componentsSave below, are filled
        // in pairs, so index i in one list matches index i in the other during the tween.
        var fieldsDelete = new List<FieldInfo>();
        var componentsDelete = new List<Component>();
        Component deleteComponent;
        List<UnityEngine.Object> copyDeleteLists = new List<UnityEngine.Object>();

        foreach (var go in fromScene.postLists)
        {
            // The outgoing components are the main-camera copies made when fromScene was entered,
            // found again by type.
            deleteComponent = GameManager.Instance.mainCamera.gameObject.GetComponent(go.GetType());
            FieldInfo[] deletefields = deleteComponent.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
            foreach (var f in deletefields)
            {
                f.SetValue(deleteComponent, f.GetValue(deleteComponent));

                // A field named _weight is taken as the effect's blend amount. The outgoing effect
                // is pinned at 1 and then faded to 0.
                if (f.Name == "_weight")
                {
                    f.SetValue(deleteComponent, 1);
                    fieldsDelete.Add(f);
                    componentsDelete.Add(deleteComponent);
                }
            }

            copyDeleteLists.Add(go);

        }

        var saveLists = new List<UnityEngine.Object>();
        var fieldsSave = new List<FieldInfo>();
        var componentsSave = new List<Component>();

        // Incoming components are copied from toScene.camGO the same way as in SetFirstScene,
        // except that _weight starts at 0 and is faded up.
        foreach (var go in toScene.postLists)
        {
            Component saveComponent = toScene.camGO.GetComponent(go.GetType());
            Component newSaveComponent = saveCam.AddComponent(saveComponent.GetType());
            FieldInfo[] fields = saveComponent.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
            Type type = saveComponent.GetType().BaseType;

            foreach (var f in fields)
            {
                f.SetValue(newSaveComponent, f.GetValue(saveComponent));

                if (f.Name == "_weight")
                {
                    f.SetValue(newSaveComponent, 0);
                    fieldsSave.Add(f);
                    componentsSave.Add(newSaveComponent);
                }
            }

            if (type != null)
            {
                var fieldInfos = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
                foreach (var f in fieldInfos)
                {
                    f.SetValue(newSaveComponent, f.GetValue(saveComponent));
                }
            }

            saveLists.Add(newSaveComponent);

        }

        toScene.postLists = saveLists;

        #endregion

        // copyLight is an inactive snapshot of toScene.light's authored values. It is needed
        // because toScene.light itself is overwritten on every step and would otherwise lose its
        // target intensity, colour, shadow settings and rotation.
        Light copyLight = Instantiate(toScene.light);
        copyLight.gameObject.SetActive(false);

        // A copy is assigned, so later changes through RenderSettings.skybox leave the
        // toScene.skybox asset untouched. The previous transition's copy is destroyed.
        if (skyboxCopy != null) Destroy(skyboxCopy);
        skyboxCopy = new Material(toScene.skybox);
        RenderSettings.skybox = skyboxCopy;

        sceneTween = DOTween.To(x =>
        {
            // since these floats are set to 0 and were tweening the weight to 1 this will sometimes be about 0.995, even though DOTween is set to
            // AutoKill, this will sometimes glitch. If about 0.995, set to 1 which will allow for the auto kill
            if (x > 0.995f) { x = 1; }

            deleteVolume.weight = 1 - x;
            keepVolume.weight = x;

            #region Lighting
            // Each light value lerps from the disabled old light to the snapshot. At x = 0
            // toScene.light matches the old light, and at x = 1 it is back to its own authored
            // values.
            toScene.light.intensity = Mathf.Lerp(fromScene.light.intensity, copyLight.intensity, x);
            toScene.light.color = Color.Lerp(fromScene.light.color, copyLight.color, x);
            toScene.light.shadowStrength = Mathf.Lerp(fromScene.light.shadowStrength, copyLight.shadowStrength, x);
            toScene.light.shadowBias = Mathf.Lerp(fromScene.light.shadowBias, copyLight.shadowBias, x);
            toScene.light.shadowNormalBias = Mathf.Lerp(fromScene.light.shadowNormalBias, copyLight.shadowNormalBias, x);
            toScene.light.transform.rotation = Quaternion.Slerp(fromScene.light.transform.rotation, copyLight.transform.rotation, x);

            RenderSettings.ambientSkyColor = Color.Lerp(fromScene.skyColor, toScene.skyColor, x);
            RenderSettings.ambientEquatorColor = Color.Lerp(fromScene.equatorColor, toScene.equatorColor, x);
            RenderSettings.ambientGroundColor = Color.Lerp(fromScene.groundColor, toScene.groundColor, x);

            // Fog on/off switches to the new scene's flag at the first step, and only the
            // distances and colour blend. For example, start distances of 0 and 100 give 50 at x =
            // 0.5.
            RenderSettings.fog = toScene.useFog;
            RenderSettings.fogStartDistance = Mathf.Lerp(fromScene.fogStart, toScene.fogStart, x);
            RenderSettings.fogEndDistance = Mathf.Lerp(fromScene.fogEnd, toScene.fogEnd, x);
            RenderSettings.fogColor = Color.Lerp(fromScene.fogColor, toScene.fogColor, x);

            QualitySettings.shadowDistance = Mathf.Lerp(fromScene.shadowDrawDistance, toScene.shadowDrawDistance, x);
            #endregion

            #region PostProcessing Weight

            // Post-effect weights follow the volumes: new components get x and old ones 1 - x.
            for (int i = 0; i < fieldsSave.Count; i++)
            {
                fieldsSave[i].SetValue(componentsSave[i], x);
            }

            for (int i = 0; i < fieldsDelete.Count; i++)
            {
                fieldsDelete[i].SetValue(componentsDelete[i], 1 - x);
            }

            #endregion

        }, 0, 1, .25f).OnComplete(() =>
        {
            // Cleanup runs only after the blend ends. It removes the temporary volume, the light
            // snapshot (its NGSS_Directional component first) and the old post components on the
            // main camera.
            Destroy(deleteVolume);
            if (copyLight.GetComponent<PI.NGSS.NGSS_Directional>() != null)
            {
                Destroy(copyLight.GetComponent<PI.NGSS.NGSS_Directional>());
            }
            Destroy(copyLight.gameObject);
            for (int i = 0; i < copyDeleteLists.Count; i++)
            {
                Destroy(copyDeleteLists[i]);
            }
        });

        // Any FSR3 image effect on the main camera is removed here, before WaitHelper reapplies
        // quality options next frame.
        if (saveCam.GetComponent<Fsr3UpscalerImageEffect>() != null)
        {
            Destroy(saveCam.GetComponent<Fsr3UpscalerImageEffect>());
        }

        // The old scene root is destroyed after 0.5 seconds, twice the tween's length, so it is
        // still present while the blend runs.
        StartCoroutine(WaitDestroyOldScene(fromScene));

        StartCoroutine(WaitHelper());
    }
    public class AFloat
    {
        public float theFloat;
    }

    /// <summary>
    /// Places sceneRoot and sceneDataHolder at oldScene's sceneEnd plus their offsets from
    /// newScene's sceneStart, with both offsets measured before either object moves. For example, a
    /// root at (0,0,0) with sceneStart at (0,0,-10) has offset (0,0,10), so with the old sceneEnd
    /// at (0,0,200) the root goes to (0,0,210).
    /// </summary>
    public void MoveNewScene(SceneData oldScene, SceneData newScene)
    {

        var newSceneVec = newScene.sceneRoot.transform.position - newScene.sceneStart.position;
        var dataHolderVec = newScene.sceneDataHolder.transform.position - newScene.sceneStart.position;

        newScene.sceneRoot.transform.position = oldScene.sceneEnd.position + newSceneVec;
        newScene.sceneDataHolder.transform.position = oldScene.sceneEnd.position + dataHolderVec;
    }

    void DestroyOldScene(SceneData sceneToDelete)
    {
        Destroy(sceneToDelete.sceneRoot);
    }

    IEnumerator WaitDestroyOldScene(SceneData sceneToDelete)
    {
        yield return new WaitForSeconds(.5f);

        DestroyOldScene(sceneToDelete);
    }

    /// <summary>
    /// Waiting one frame lets this frame's Destroy calls, which Unity defers to the end of the
    /// frame, take effect before OptionManager.ChangeQuality runs.
    /// </summary>
    IEnumerator WaitHelper()
    {
        yield return null;
        OptionManager.Instance.ChangeQuality();
    }
}
