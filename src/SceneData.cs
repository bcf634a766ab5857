/*
 * Holds one loaded scene's camera, lighting, fog, post-processing and player settings and hands
 * them to SceneTransitionManager and ParticleEffectManager. The first SceneData to start becomes
 * Instance and is applied at once through SetFirstScene. Any later one waits for GameManager's
 * onNewSceneLoaded event and then, in LoadData, transitions from the current Instance to itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

public class SceneData : MonoBehaviour
{
    public static SceneData Instance { get; private set; }

    public PostProcessProfile sceneProfile;

    public List<UnityEngine.Object> postLists;
    public GameObject camGO;
    private GameObject camGOCopy;

    public Transform posPlayer;

    [Header("Environment")]
    public Light light; // Main light source in the scene
    public Color skyColor;
    public Color equatorColor;
    public Color groundColor;
    public bool useFog;
    public float fogStart = 0f;
    public float fogEnd;
    public Color fogColor;
    public float transitionRotation;
    public float shadowDrawDistance = 500;
    public float RTCamSize = 25;
    public float RTCamAddSize = 100;

    public GameObject sceneRoot;
    public GameObject sceneDataHolder;
    public Transform sceneStart;
    public Transform sceneEnd;

    public Material skybox;

    public List<ParticleSystem> effectsToBall;
    public List<ParticleSystem> effectsToPlane;

    public List<ParticleSystem> groundToBall;
    public List<ParticleSystem> groundToPlane;

    public Material playerBallMat;
    public Material playerPlaneMat;

    public List<NoteManagerV2> noteRewardsInScene;

    public SceneSmoothEnabler sSE;

    private void Awake()
    {
        camGOCopy = new GameObject();
    }

    void Start()
    {
        // A set Instance means another scene is already active, so this one defers until the
        // scene-loaded event fires.
        if (Instance != null)
        {
            GameManager.Instance.onNewSceneLoaded.AddListener(LoadData);
        }
        else
        {
            SceneTransitionManager.Instance.SetFirstScene(this);
            ParticleEffectManager.Instance.SetupParticles(effectsToBall, effectsToPlane, groundToBall, groundToPlane);
            Instance = this;
        }

    }

    void LoadData()
    {
        sSE.LoadTheScene();

        // Both calls read SceneData.Instance as the outgoing scene, so Instance must be replaced
        // only after them.
        SceneTransitionManager.Instance.MoveNewScene(SceneData.Instance, this);
        SceneTransitionManager.Instance.TransitionScene(SceneData.Instance, this);

        ParticleEffectManager.Instance.SetupParticles(effectsToBall, effectsToPlane, groundToBall, groundToPlane);

        Instance = this;
        
        // Removing the listener makes LoadData run once for this scene.
        GameManager.Instance.onNewSceneLoaded.RemoveListener(LoadData);
    }
}
