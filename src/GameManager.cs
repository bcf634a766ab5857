/*
 * A scene-wide singleton holding shared references: the player manager, main camera, both
 * free-look cameras, post-process volume, scene roots and scene events. Awake keeps the first
 * instance and destroys the GameObject of any later one. It also records the active scene's name.
 */
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }
    private void Awake()
    {
        if (Instance != null)
        {
            Debug.LogError("Multiple instances of GameManager detected. Please ensure only one Instance of GameManager is loaded at a time.");
            // This destroys the whole GameObject, including other components on it, such as a
            // FloatingOrigin that relies on GetComponent<GameManager>.
            Destroy(gameObject);
            return;
        }
        
        Instance = this;
        // Read once in Awake from the scene that is active at that moment.
        currentLevelName = SceneManager.GetActiveScene().name;
    }
    
    public UnityEvent onNewSceneLoaded = new UnityEvent();
    /// <summary>
    /// BiomeMetrics.AddBiome and GameModifier.RefreshDefaultValue subscribe to this event.
    /// </summary>
    public UnityEvent onNewSceneFinished = new UnityEvent();
    public UnityEvent onNewSceneFinishedLoading = new UnityEvent();
   
    public PlayerManager pM;
    public Camera mainCamera;
    public CinemachineFreeLook VcamPlane, VcamBall;
    
    public int indexLangue;
    
    
    public PostProcessVolume camVolume;

    public SceneRoot test;

    /// <summary>
    /// FloatingOrigin shifts the transform of each of these roots during a recenter.
    /// </summary>
    public List<SceneRoot> sR;

    public Material grassCullingMat;

    public string currentLevelName;
}
