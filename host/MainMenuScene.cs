// "MainMenu", the first and active scene: its SceneData (the first scene's camera, light, fog and particle
// settings), the title set (DemoStarter, the paper, the intro) and the course (Course.cs), laid out along the
// launch direction +Z. Validate (or Enter) with text plays the intro: 12 s later the player is launched as a ball
// from LaunchPoint (0,10,0) at 40 along +Z and comes to rest near z 34 (holding forward it rolls about 6.6/s).
// Ground tops are at y 0. Zones are triggers on layer 2; "air" zones are 60 wide and span y 0..120 around the
// flight line y 60 (from EndSlowPath on, y 0..400).
//
// zone                       object name(s)                                   entrance / position, size
// title set                  DemoStarter, InputMessage, Paper, Character,     z -60 (behind the launch point);
//                            VcamMenu, VcamPaper, TitleCanvas: PaperInput     limit 140; the keyboard is off until
//                            (PaperText), CharCount, Validate,                a pad plays; the intro turns the title
//                            NonNativeKeyboard (KeyboardKeyA, KeyboardSpace,  cameras and canvas off, runs the dolly
//                            KeyboardBackspace, KeyboardEnter),               (VcamIntro01, 10 s, then VcamIntro02)
//                            IntroDirector (12 s), IntroManager, IntroBalise, and at its end launches the player
//                            IntroBall, VcamIntro01/02, WritingAmbience
// launch, scene start        LaunchPoint, SceneStart, SpawnStart (VcamSpawn)  (0,10,0) fwd +Z; (0,2,20)
// start field                GroundStart                                      x -30..230, z -100..700
// flight unlock              AllowFlight, TutoFly (the ball lands in it)      z 20..30, z 30..40
// race lane                  RaceZone (pushes -Z), RaceStart, RaceCamera      x 180..220, z 480 -> 120, start
//                            (ball camera held toward -Z, z 110..490)         (200,2,480) facing -Z
// checkpoint 1               Checkpoint01, Checkpoint01Spot                   z 100..140; spot (0,2,120)
// tutorial                   TutoJump                                         z 150..160
// location name              LocationValley ("Paper Valley")                  z 200..210
// location landmark          LocationLandmark -> Landmark (150,60,320)        z 250..260
// note spots                 Note01, Note02 (NoteManagerV2; texts            z 300..320, z 340..360
//                            Note01Message/Name/Upvotes ...)
// ball camera clamp          BallCamClamp (ForceCameraAngle, 0)               z 400..450
// camera shake               ShakeCamZone -> ShakeCamAnimator                 z 460..470
// ink pool                   InkPool                                          z 500..540, x -10..10, y 0..4
// rain                       RainCloud (drops fall straight down the line     x 0, z 560, from y 40
//                            x 0, z 560: the stand-in has no emitter shape)
// checkpoint 2               Checkpoint02, Checkpoint02Spot                   z 600..640; spot (0,2,620)
// water                      Water (layer 4, surface y 0), WaterBasinFloor    z 700..800, x -100..100 (no ground),
//                                                                             floor y -20
// checkpoint 3               GroundAfterWater, Checkpoint03, Checkpoint03Spot z 800..900; 800..840; spot (0,2,820)
// flag                       Flag (layer 19, top y 2, x -10..10), FlagSpline  z 900..1000 (no ground below)
// ball path                  ParkourPathBall, ParkourPathBallSpline           z 1000..1100 (ground 1000..1200)
// hole / out of bound        Hole (no ground), OutOfBound (y -70..-50 under   z 1200..1250; respawn (0,3,20)
//                            the whole course), OutOfBoundRespawn
// shadows, sun               ShadowDistanceZone (1000), SunRotZone (30,60,0)  z 1350..1360, z 1370..1380
// hide a sign                SignZone (DestroySelectedGO) -> Sign             z 1390..1400; Sign at (0,5,1420)
// grass, props               Grass (GrassCopy, GrassCullingMesh),             (0,0,1450); (20,10,1450);
//                            GravityCrate (CustomGravity), InvisibleWall      wall x 31, z 1250..1500
// jump pad                   JumpPad (GeneralTrigger -> Jumper), JumpPadTarget z 1500..1510 -> (0,30,1530)
// force path                 ForcePathZone, ForcePathSpline                   z 1600..1620, spline to (0,60,1800)
// air section ground         GroundAir                                        z 1250..4000 (y 0)
// wind                       AirPusher (fwd +Z), AirPusherUp (with direction) z 1800..1900, z 1900..2000
// boost                      ParkourBoost                                     z 2000..2010
// paths                      ParkourPath, RedLine, ShortcutLine (+ *Spline)   z 2100..2200, 2200..2300, 2300..2400
// flying path                FlyingPathStart, FlyingPathChanger,              z 2400, 2500, 2590; boids Boid01..03
//                            FlyingPathEnd, FlyingPath, BoidManager
// biome                      Biome, BiomeBounds (fog 150, focal 8, wind +X 2) z 2600..2700
// cloud                      Cloud (layer 15)                                 (0,60,2750), 40x20x40
// cloud puff                 CloudParticles (CloudParticleFollow)             (0,60,2725), 20x20x10
// smoke                      Smoke, SmokeAirPusher (up)                       z 2835..2865, y 0..80
// gate challenge             ChallengeParkour, Gate01..Gate04 (30x30 at y 60) gates at z 2900, 2950, 3000, 3050;
//                            NoteReward (hidden until Gate03)                 reward at (0,60,3060)
// air stream                 AirStream (ParticleFollowEnabler)                z 3100..3200
// portals                    Portals, PortalZoneA/B, PortalGroupA/B           z 3200..3250, 3250..3300
// window path                WindowIntroPath (slows to a crawl)               z 3300..3310, spline to (0,60,3405)
// end upwind                 EndDemoUpwind                                    z 3400..3500
// end path                   EndSlowPath (slows, destroys the shape effects)  z 3500..3510, spline to (0,60,3605)
// end of the demo            EndDemo, VcamEnd, EndDemoContinue; EndDemoCanvas z 3600..3610; continue (0,60,3650);
//                            (EndDemoCredit, EndDemoCredits, StoreButton)     credits 4 s after entering
// world switch               PreloadWorld02, WhiteScreen, WhiteScreenHold,    z 3700..3710, z 3800..3810;
//                            SwitchWorld, SceneEnd                            hold (0,60,3820); end (0,0,3900)
// Persistent (outside SceneRoot, kept after the world switch): SceneData, Sun, the title set, IntroBall (the intro
// parents the player to it), CourseManagers (MessageInstantiator), EndDemoCanvas.
using System.Collections.Generic;
using Cinemachine;
using Microsoft.MixedReality.Toolkit.Experimental.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering.PostProcessing;
using static SceneBuilder;

public static class MainMenuScene
{
    public static void Build()
    {
        // The scene's settings.
        var dataGo = Object("SceneData");
        var data = Add<SceneData>(dataGo);
        Add<StartupScene>(dataGo);
        var sun = Add<Light>(Object("Sun", dataGo.transform));
        sun.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
        sun.intensity = 1.1f;
        sun.color = new Color(1f, 0.96f, 0.88f);
        sun.shadows = LightShadows.Soft;
        Add<PI.NGSS.NGSS_Directional>(sun.gameObject);

        var root = Object("SceneRoot");
        Add<SceneRoot>(root);
        var sse = Add<SceneSmoothEnabler>(Object("SceneSmoothEnabler", dataGo.transform));
        sse.holders = new List<GameObject> { root };

        data.sceneProfile = SharedProfile("World01Profile");
        data.camGO = CameraTemplate("World01CameraTemplate", dataGo.transform, 3000f, 200f, 30f, false);
        data.postLists = new List<Object> { data.camGO.GetComponent<PaintPostProcess>() };
        data.light = sun;
        data.skyColor = new Color(0.62f, 0.75f, 0.9f);
        data.equatorColor = new Color(0.7f, 0.72f, 0.7f);
        data.groundColor = new Color(0.35f, 0.33f, 0.3f);
        data.useFog = true;
        data.fogStart = 100f;
        data.fogEnd = 1500f;
        data.fogColor = new Color(0.8f, 0.85f, 0.9f);
        data.shadowDrawDistance = 500f;
        data.sceneRoot = root;
        data.sceneDataHolder = dataGo;
        data.skybox = Material("World01Sky");
        // The scene's own lighting settings, saved with the scene in Unity, hold the same values (SetFirstScene copies
        // none of them); the switch to World02 blends from them.
        RenderSettings.fog = data.useFog;
        RenderSettings.fogStartDistance = data.fogStart;
        RenderSettings.fogEndDistance = data.fogEnd;
        RenderSettings.fogColor = data.fogColor;
        RenderSettings.ambientSkyColor = data.skyColor;
        RenderSettings.ambientEquatorColor = data.equatorColor;
        RenderSettings.ambientGroundColor = data.groundColor;
        RenderSettings.skybox = data.skybox;
        data.playerBallMat = Material("World01PlayerBall");
        data.playerPlaneMat = PlanePaperMaterial("World01PlayerPlane");
        data.effectsToBall = new List<ParticleSystem> { Particles("BallSpeedEffect", root.transform) };
        data.effectsToPlane = new List<ParticleSystem> { Particles("PlaneWindEffect", root.transform) };
        data.groundToBall = new List<ParticleSystem> { Particles("BallGroundDust", root.transform) };
        data.groundToPlane = new List<ParticleSystem> { Particles("PlaneGroundWind", root.transform) };
        data.sSE = sse;

        var launch = Object("LaunchPoint", root.transform, new Vector3(0f, 10f, 0f));
        data.posPlayer = launch.transform;
        data.sceneStart = Object("SceneStart", root.transform, new Vector3(0f, 2f, 20f)).transform;
        data.sceneEnd = Object("SceneEnd", root.transform, new Vector3(0f, 0f, 3900f)).transform;
        var spawn = Add<SpawnStart>(Object("SpawnStart", root.transform, new Vector3(0f, 2f, 20f)));
        spawn.VcamSpawn = Vcam("VcamSpawn", spawn.transform, new Vector3(0f, 6f, 5f), new Vector3(0f, 2f, 20f), -1);

        // Editor leftovers the game removes itself.
        Add<DestroyOnLoad>(Object("EditorOnlyMarker", root.transform));
        Add<RemoveCamOnStart>(Object("EditorSceneCamera", root.transform, new Vector3(0f, 50f, -100f))).gameObject.AddComponent<Camera>();

        BuildTitle(launch.transform);

        var managers = Object("CourseManagers");
        Add<MessageInstantiator>(managers);

        data.noteRewardsInScene = Course.Build(root.transform, sun);
    }

    // The title set: the paper the player writes on, its cameras, the validate button, the on-screen keyboard,
    // and the intro director whose end launches the player from posToTeleport.
    static void BuildTitle(Transform launch)
    {
        var title = Object("TitleSet");
        var paper = Object("Paper", title.transform, new Vector3(0f, 1f, -60f));
        var character = Add<Animator>(Object("Character", title.transform, new Vector3(2f, 0f, -60f)));
        var vcamMenu = Vcam("VcamMenu", title.transform, new Vector3(0f, 4f, -75f), paper.transform.position, 1000);
        var vcamPaper = Vcam("VcamPaper", title.transform, new Vector3(0f, 3f, -63f), paper.transform.position, 0);

        var canvas = Ui("TitleCanvas", title.transform);
        Add<Canvas>(canvas);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        var input = Add<TMP_InputField>(Ui("PaperInput", canvas.transform));
        input.textComponent = Text("PaperText", input.transform, "");
        input.characterLimit = 140;
        var count = Text("CharCount", canvas.transform, "0/140");

        var starter = Add<DemoStarter>(Object("DemoStarter", title.transform));
        var message = Add<InputMessage>(Object("InputMessage", title.transform));
        message.paperInput = input;

        var keyboard = Add<NonNativeKeyboard>(Ui("NonNativeKeyboard", canvas.transform));
        keyboard.InputField = input;
        var keyA = Button("KeyboardKeyA", keyboard.transform, "A", () => keyboard.AppendValue("a"));
        Button("KeyboardSpace", keyboard.transform, "Space", () => keyboard.AppendValue(" "));
        Button("KeyboardBackspace", keyboard.transform, "Backspace", () => keyboard.AppendValue("\b"));
        Button("KeyboardEnter", keyboard.transform, "Enter", starter.StartCinematic);
        keyboard.firstSelected = keyA.gameObject;
        keyboard.gameObject.SetActive(false);

        var writing = Add<AudioSource>(Object("WritingAmbience", title.transform));
        writing.clip = Clip("WritingAmbience", 20f);
        writing.loop = true;

        // The intro: a dolly camera over the launch point, then a second camera, then the launch.
        var ball = Object("IntroBall");
        var ballAnim = Add<Animator>(ball);
        ballAnim.enabled = false;
        var dollyPath = Add<CinemachineSmoothPath>(Object("IntroDollyPath", title.transform));
        dollyPath.m_Waypoints = new[]
        {
            new CinemachineSmoothPath.Waypoint { position = new Vector3(-25f, 12f, -45f) },
            new CinemachineSmoothPath.Waypoint { position = new Vector3(0f, 20f, -30f) },
            new CinemachineSmoothPath.Waypoint { position = new Vector3(25f, 14f, -10f) },
        };
        var intro = Add<IntroManager>(Object("IntroManager", title.transform));
        intro.VcamIntro01 = Vcam("VcamIntro01", title.transform, new Vector3(-25f, 12f, -45f), launch.position, 0);
        var dolly = intro.VcamIntro01.AddCinemachineComponent<CinemachineTrackedDolly>();
        dolly.m_Path = dollyPath;
        dolly.m_PositionUnits = CinemachinePathBase.PositionUnits.Normalized;
        intro.VcamIntro01.AddCinemachineComponent<CinemachineComposer>();
        intro.VcamIntro01.LookAt = launch;
        intro.VcamIntro02 = Vcam("VcamIntro02", title.transform, new Vector3(12f, 14f, -20f), launch.position, 0);
        intro.ballAnim = ballAnim;
        intro.ballAnimGO = ball;
        var balise = Add<IntroBalise>(Object("IntroBalise", title.transform));
        balise.introManager = intro;

        var director = Add<PlayableDirector>(Object("IntroDirector", title.transform));
        director.duration = 12.0;
        // The intro timeline: its activation track turns the title cameras and the paper's canvas off and its
        // signal starts the dolly; at its end the player is launched and handed back (signal to IntroBalise).
        director.played += d =>
        {
            canvas.SetActive(false);
            vcamMenu.gameObject.SetActive(false);
            vcamPaper.gameObject.SetActive(false);
            intro.StartIntro();
        };
        director.stopped += d =>
        {
            starter.TeleportPlayer();
            balise.SetTheBallFree();
        };

        starter.vcamMenu = vcamMenu;
        starter.vcamPaper = vcamPaper;
        starter.paperInput = input;
        starter.startDirector = director;
        starter.validateButton = Button("Validate", canvas.transform, "Validate", starter.StartCinematic).gameObject;
        starter.posToTeleport = launch;
        starter.animChar = character;
        starter.charCountText = count;
        starter.assWriting = writing;
        starter.inputMessage = message;
        starter.introMusic = Clip("IntroMusic", 90f);
    }

    // A virtual camera at a position looking at a point.
    public static CinemachineVirtualCamera Vcam(string name, Transform parent, Vector3 position, Vector3 lookAt, int priority)
    {
        var vcam = Add<CinemachineVirtualCamera>(Object(name, parent, position));
        vcam.transform.rotation = Quaternion.LookRotation(lookAt - position);
        vcam.m_Priority = priority;
        return vcam;
    }

    // A world's camera template (SceneData.camGO): SceneTransitionManager copies its camera settings and effects
    // onto the main camera; GameModifier reads its fog and depth of field. Inactive: it never renders.
    public static GameObject CameraTemplate(string name, Transform parent, float far, float fogStart, float focal, bool heightFog)
    {
        var go = Object(name, parent);
        go.SetActive(false);
        var cam = Add<Camera>(go);
        cam.farClipPlane = far;
        cam.clearFlags = CameraClearFlags.Skybox;
        Add<PostProcessLayer>(go);
        Add<PaintPostProcess>(go).paintPost = Material(name + "Paint");
        Add<Kino.Fog>(go)._startDistance = fogStart;
        Add<HexBokeh>(go).focalLength = focal;
        if (heightFog) Add<PostProcessHeightFog>(go).material = Material(name + "HeightFog");
        return go;
    }
}
