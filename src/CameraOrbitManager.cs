/*
 * Drives the orbit height and radius of a FreeLook camera's three rigs, and their composer screen
 * Y. Start caches each rig's composer and takes the starting orbits and screen Y as defaults.
 * Unless a style change is running, each Update eases the stored default orbits and then writes
 * them into the camera. While the player is airborne they ease toward the remembered start values.
 * While the player is grounded and slow they ease toward the crashed values. ChangeOrbitStyle
 * tweens from the camera's current values to either the default or the message targets, and
 * isEvent pauses Update meanwhile.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;

public class CameraOrbitManager : MonoBehaviour
{
  [SerializeField] public CinemachineFreeLook vCam;
  /// <summary>
  /// Filled in Start from rigs 0, 1 and 2, so ChangeOrbitStyle must not run before Start.
  /// </summary>
  private CinemachineComposer composerTop;
  private CinemachineComposer composerMid;
  private CinemachineComposer composerBot;

  public static CameraOrbitManager Instance {get; private set;}
  /// <summary>
  /// Read once in Start; these are the screen Y targets for a transition back to Default.
  /// </summary>
  private float defaultScreenYTop;
  private float defaultScreenYMid;
  private float defaultScreenYBot;
  public float messageScreenYTop = 0.5f;
  public float messageScreenYMid = 0.5f;
  public float messageScreenYBot = 0.5f;
  private float currentScreenYTop = 0.5f;
  private float currentScreenYMid = 0.5f;
  private float currentScreenYBot = 0.5f;
  /// <summary>
  /// These start as the Start snapshot, but Update rewrites them every frame it runs. A Default
  /// transition therefore returns to whatever Update last computed, not to the first values.
  /// </summary>
  private CinemachineFreeLook.Orbit defaultOrbitTop;
  private CinemachineFreeLook.Orbit defaultOrbitMid;
  private CinemachineFreeLook.Orbit defaultOrbitBot;
  public CinemachineFreeLook.Orbit messageOrbitTop;
  public CinemachineFreeLook.Orbit messageOrbitMid;
  public CinemachineFreeLook.Orbit messageOrbitBot;
  private CinemachineFreeLook.Orbit currentOrbitTop;
  private CinemachineFreeLook.Orbit currentOrbitMid;
  private CinemachineFreeLook.Orbit currentOrbitBot;
  public enum OrbitStyle
  {
    Default,
    Message
  }
  /// <summary>
  /// In each crashed Vector2, x is the rig height and y is the rig radius. These are the grounded,
  /// slow-speed targets.
  /// </summary>
  public Vector2 topRigCrashed;
  public Vector2 midRigCrashed;
  public Vector2 botRigCrashed;
  /// <summary>
  /// The start height (x) and radius (y) of each rig. They are set only in GetDefaultParams and
  /// serve as the airborne targets.
  /// </summary>
  private Vector2 defaultTopRigMem;
  private Vector2 defaultMidRigMem;
  private Vector2 defaultBotRigMem;
  private Tween orbitTween;
  private bool isEvent;
  /// <summary>
  /// Starts as Default, the enum's first value, so an early ChangeOrbitStyle to Default returns
  /// without doing anything.
  /// </summary>
  private OrbitStyle currentStyle;
  private void Awake()
  {
    Instance = this;
  }

  private void Start()
  {
    composerTop = vCam.GetRig(0).GetCinemachineComponent<CinemachineComposer>();
    composerMid = vCam.GetRig(1).GetCinemachineComponent<CinemachineComposer>();
    composerBot = vCam.GetRig(2).GetCinemachineComponent<CinemachineComposer>();
    GetDefaultParams();
  }

  private void Update()
  {
    // Skipped while a tween owns the orbits; otherwise the two would overwrite each other every
    // frame.
    if (isEvent)
    {
      return;
    }
    // Refreshes the current orbits, because each ease step starts from what the camera shows now.
    GetCurrentParams();

    if (!PlayerManager.Instance.isGrounded)
    {
      // Lerp with t equal to deltaTime gives a frame-by-frame exponential approach. At 60 fps this
      // closes about 1.7% of the remaining gap each frame.
      defaultOrbitTop.m_Height = Mathf.Lerp(currentOrbitTop.m_Height, defaultTopRigMem.x, Time.deltaTime);
      defaultOrbitTop.m_Radius = Mathf.Lerp(currentOrbitTop.m_Radius, defaultTopRigMem.y, Time.deltaTime);

      defaultOrbitMid.m_Height = Mathf.Lerp(currentOrbitMid.m_Height, defaultMidRigMem.x, Time.deltaTime);
      defaultOrbitMid.m_Radius = Mathf.Lerp(currentOrbitMid.m_Radius, defaultMidRigMem.y, Time.deltaTime);

      defaultOrbitBot.m_Height = Mathf.Lerp(currentOrbitBot.m_Height, defaultBotRigMem.x, Time.deltaTime);
      defaultOrbitBot.m_Radius = Mathf.Lerp(currentOrbitBot.m_Radius, defaultBotRigMem.y, Time.deltaTime);
    }
    else if (PlayerManager.Instance.isGrounded)
    {
      // When grounded at a speed of 5 or more, neither branch runs, so the default orbits keep
      // their last values.
      if (PlayerManager.Instance.rb.velocity.magnitude < 5f)
      {
        // The 0.33 factor slows this ease to a third of the airborne rate, about 0.55% of the gap
        // per frame at 60 fps.
        defaultOrbitTop.m_Height = Mathf.Lerp(currentOrbitTop.m_Height, topRigCrashed.x, Time.deltaTime * 0.33f);
        defaultOrbitTop.m_Radius = Mathf.Lerp(currentOrbitTop.m_Radius, topRigCrashed.y, Time.deltaTime * 0.33f);

        defaultOrbitMid.m_Height = Mathf.Lerp(currentOrbitMid.m_Height, midRigCrashed.x, Time.deltaTime * 0.33f);
        defaultOrbitMid.m_Radius = Mathf.Lerp(currentOrbitMid.m_Radius, midRigCrashed.y, Time.deltaTime * 0.33f);

        defaultOrbitBot.m_Height = Mathf.Lerp(currentOrbitBot.m_Height, botRigCrashed.x, Time.deltaTime * 0.33f);
        defaultOrbitBot.m_Radius = Mathf.Lerp(currentOrbitBot.m_Radius, botRigCrashed.y, Time.deltaTime * 0.33f);
      }
    }

    // Runs even when no branch changed anything, so the camera always shows the stored default
    // orbits.
    vCam.m_Orbits[0].m_Height = defaultOrbitTop.m_Height;
    vCam.m_Orbits[0].m_Radius = defaultOrbitTop.m_Radius;

    vCam.m_Orbits[1].m_Height = defaultOrbitMid.m_Height;
    vCam.m_Orbits[1].m_Radius = defaultOrbitMid.m_Radius;

    vCam.m_Orbits[2].m_Height = defaultOrbitBot.m_Height;
    vCam.m_Orbits[2].m_Radius = defaultOrbitBot.m_Radius;
  }

  private void GetDefaultParams()
  {
    defaultScreenYTop = composerTop.m_ScreenY;
    defaultScreenYMid = composerMid.m_ScreenY;
    defaultScreenYBot = composerBot.m_ScreenY;

    defaultOrbitTop = vCam.m_Orbits[0];
    defaultOrbitMid = vCam.m_Orbits[1];
    defaultOrbitBot = vCam.m_Orbits[2];

    defaultTopRigMem = new Vector2(defaultOrbitTop.m_Height, defaultOrbitTop.m_Radius);
    defaultMidRigMem = new Vector2(defaultOrbitMid.m_Height, defaultOrbitMid.m_Radius);
    defaultBotRigMem = new Vector2(defaultOrbitBot.m_Height, defaultOrbitBot.m_Radius);
  }

  /// <summary>
  /// Captures the values that the next ease or tween starts from.
  /// </summary>
  private void GetCurrentParams()
  {

    currentScreenYTop = composerTop.m_ScreenY;
    currentScreenYMid = composerMid.m_ScreenY;
    currentScreenYBot = composerBot.m_ScreenY;

    currentOrbitTop = vCam.m_Orbits[0];
    currentOrbitMid = vCam.m_Orbits[1];
    currentOrbitBot = vCam.m_Orbits[2];


  }

  /// <summary>
  /// If orbitStyle is already the current style, this returns. Otherwise it sets isEvent before the
  /// tween starts, so Update stops right away. It kills any running tween so only one drives the
  /// camera.
  /// </summary>
  public void ChangeOrbitStyle(float timeToChange, OrbitStyle orbitStyle)
  {
    if (currentStyle == orbitStyle)
    {
      return;
    }
    isEvent = true;
    currentStyle = orbitStyle;
    GetCurrentParams();
    orbitTween.Kill();
    // x runs from 0 to 1 linearly over timeToChange. For example, at x = 0.5 a current height of
    // 10 with a target of 4 gives 7.
    orbitTween = DOTween.To(x =>
    {
      if (orbitStyle == OrbitStyle.Default)
      {
        vCam.m_Orbits[0].m_Height = Mathf.Lerp(currentOrbitTop.m_Height, defaultOrbitTop.m_Height, x);
        vCam.m_Orbits[0].m_Radius = Mathf.Lerp(currentOrbitTop.m_Radius, defaultOrbitTop.m_Radius, x);

        vCam.m_Orbits[1].m_Height = Mathf.Lerp(currentOrbitMid.m_Height, defaultOrbitMid.m_Height, x);
        vCam.m_Orbits[1].m_Radius = Mathf.Lerp(currentOrbitMid.m_Radius, defaultOrbitMid.m_Radius, x);

        vCam.m_Orbits[2].m_Height = Mathf.Lerp(currentOrbitBot.m_Height, defaultOrbitBot.m_Height, x);
        vCam.m_Orbits[2].m_Radius = Mathf.Lerp(currentOrbitBot.m_Radius, defaultOrbitBot.m_Radius, x);

        composerTop.m_ScreenY = Mathf.Lerp(currentScreenYTop, defaultScreenYTop, x);
        composerMid.m_ScreenY = Mathf.Lerp(currentScreenYMid, defaultScreenYMid, x);
        composerBot.m_ScreenY = Mathf.Lerp(currentScreenYBot, defaultScreenYBot, x);

        return;
      }

      if (orbitStyle == OrbitStyle.Message)
      {
        vCam.m_Orbits[0].m_Height = Mathf.Lerp(currentOrbitTop.m_Height, messageOrbitTop.m_Height, x);
        vCam.m_Orbits[0].m_Radius = Mathf.Lerp(currentOrbitTop.m_Radius, messageOrbitTop.m_Radius, x);

        vCam.m_Orbits[1].m_Height = Mathf.Lerp(currentOrbitMid.m_Height, messageOrbitMid.m_Height, x);
        vCam.m_Orbits[1].m_Radius = Mathf.Lerp(currentOrbitMid.m_Radius, messageOrbitMid.m_Radius, x);

        vCam.m_Orbits[2].m_Height = Mathf.Lerp(currentOrbitBot.m_Height, messageOrbitBot.m_Height, x);
        vCam.m_Orbits[2].m_Radius = Mathf.Lerp(currentOrbitBot.m_Radius, messageOrbitBot.m_Radius, x);

        composerTop.m_ScreenY = Mathf.Lerp(currentScreenYTop, messageScreenYTop, x);
        composerMid.m_ScreenY = Mathf.Lerp(currentScreenYMid, messageScreenYMid, x);
        composerBot.m_ScreenY = Mathf.Lerp(currentScreenYBot, messageScreenYBot, x);
        return;
      }
    }, 0f, 1f, timeToChange).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() => { RemoveEvent(orbitStyle); });

  }

  /// <summary>
  /// Only a finished transition to Default clears isEvent. After a Message transition, Update stays
  /// paused and the message orbits hold until the style is switched back.
  /// </summary>
  private void RemoveEvent(OrbitStyle orbitStyle)
  {
    if (orbitStyle == OrbitStyle.Default)
    {
      isEvent = false;
    }
  }
}
