/*
 * Drives an intro with two dolly cameras: StartIntro moves the first camera along its track over
 * timeIntro seconds, after which the second camera takes over and the ball animator starts.
 * ResumePlay then unfreezes camera input and the player, and drops both intro cameras to priority
 * 0 so other cameras take over.
 */
using UnityEngine;
using Cinemachine;
using UnityEngine.Playables;

public class IntroManager : MonoBehaviour
{
    public static IntroManager Instance { get; private set; }

    public CinemachineVirtualCamera VcamIntro01;
    private CinemachineTrackedDolly trackDolly01;

    public CinemachineVirtualCamera VcamIntro02;
    private CinemachineTrackedDolly trackDolly02;

    public Animator ballAnim;
    public GameObject ballAnimGO;

    private GameManager gM;

    private float lerpPosition01;
    private float lerpPosition02;
    private float timeIntro = 10f;

    private bool introStart01;
    private bool introStart02;

    void Awake()
    {
        VcamIntro01.m_Priority = 501;
        VcamIntro02.m_Priority = 0;
        // A second instance destroys its own GameObject and leaves the first as Instance.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        trackDolly01 = VcamIntro01.GetCinemachineComponent<CinemachineTrackedDolly>();
        trackDolly02 = VcamIntro02.GetCinemachineComponent<CinemachineTrackedDolly>();
    }

    void Start()
    {
        gM = GameManager.Instance;
        // The player becomes a child of ballAnimGO, so the ball animation carries it.
        gM.pM.transform.parent = ballAnimGO.transform;
    }

    public void StartIntro()
    {
        introStart01 = true;
    }

    public void ResumeIntro()
    {
        VcamIntro01.m_Priority = 0;
        VcamIntro02.m_Priority = 501;
        introStart02 = true;
        ballAnim.enabled = true;
    }

    void Update()
    {
        if (introStart01)
        {
            // Advances by deltaTime over 10 seconds, clamped at 1; at 60 frames per second each
            // frame adds about 0.0017, so the end comes after about 600 frames.
            lerpPosition01 = Mathf.Min(lerpPosition01 + (Time.deltaTime / timeIntro), 1);
            trackDolly01.m_PathPosition = lerpPosition01;
            if (lerpPosition01 >= 1)
            {
                ResumeIntro();
                introStart01 = false;
            }
        }
    }

    public void ResumePlay()
    {
        gM.mainCamera.GetComponent<CameraManager>().UnFreezeCamInputs(0f);
        gM.pM.GetComponent<PlayerMovementBall>().ResetContacts();
        gM.pM.DeFreezePlayer();
        VcamIntro01.m_Priority = 0;
        VcamIntro02.m_Priority = 0;
    }
}
