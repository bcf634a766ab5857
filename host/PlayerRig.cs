// The player and the main camera of the "GameManager" scene, as the Unity scene lays them out: the player
// (layer 8) with its forms (plane, ball, boat, aero children), the main camera with its effects, the plane and
// ball FreeLooks, the dive camera, and the aircraft demo (inactive until something turns it on).
using System.Collections.Generic;
using Cinemachine;
using FidelityFX.FSR3;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityPostEffecs;
using UnityStandardAssets.ImageEffects;
using static SceneBuilder;

/// <summary>
/// Builds the player object, its movement forms, the cameras and the main camera for the
/// GameManager scene, and keeps handles to the parts callers need. Build runs in a fixed order: it
/// adds the player's components, adds the form children and the effects, then the virtual cameras
/// and the main camera, then fills the components' fields from the locals it created, and builds
/// the aircraft demo last. The wiring has to come after everything else because it refers to
/// objects created throughout the method.
/// </summary>
public class PlayerRig
{
    public GameObject player;
    public PlayerManager playerManager;
    public Rigidbody body;
    public PlayerMovementPlane planeMovement;
    public PlayerMovementPlaneOld oldPlaneMovement;
    public PlayerMovementBall ballMovement;
    public Camera mainCamera;
    public CinemachineBrain brain;
    public CameraManager cameraManager;
    public CinemachineFreeLook vcamPlane, vcamBall;
    public CinemachineVirtualCamera vcamDive;
    public CloudPost cloudPost;
    public GameObject aircraftDemo;

    /// <summary>
    /// Expects inputManager's GameObject to also carry a GameManager, because the GetComponent
    /// below reads it from there. If there is none, the result is null and WaterCam.gM is left
    /// null. Each call builds a new, separate rig and demo.
    /// </summary>
    public static PlayerRig Build(InputManager inputManager)
    {
        var rig = new PlayerRig();
        var gameManager = inputManager.GetComponent<GameManager>();

        // ---- the player ----
        var player = rig.player = Object("Player", null, new Vector3(0f, 10f, 0f));
        // Layer 8 is the player's layer. The cloud detector at 263 uses the same layer, so the two
        // share whatever collision rules that layer has.
        player.layer = 8;
        var rb = rig.body = Add<Rigidbody>(player);
        rb.mass = 8.5f;
        // The material is kept in pMat and not only on the collider, because the ball controller
        // receives the same instance at 316.
        var pMat = new PhysicMaterial("PlayerBall") { dynamicFriction = 0.6f, staticFriction = 0.6f, bounciness = 0.1f };
        var sphere = Add<SphereCollider>(player);
        sphere.radius = 0.5f;
        sphere.sharedMaterial = pMat;
        Add<PlayerState>(player);
        var pm = rig.playerManager = Add<PlayerManager>(player);
        var plane = rig.planeMovement = Add<PlayerMovementPlane>(player);
        var old = rig.oldPlaneMovement = Add<PlayerMovementPlaneOld>(player);
        // Its fields are still filled at 301, so enabling it later gives it working references.
        old.enabled = false; // the older controller, kept on the player but off, as the new one replaced it
        var ball = rig.ballMovement = Add<PlayerMovementBall>(player);
        // The boat controller starts disabled, to match the inactive Boat child at 119.
        var boat = Add<Crest.Examples.PaperBoat>(player);
        boat.enabled = false;
        var aircraft = Add<AircraftPhysics>(player);
        var jelly = Add<PlayerJellyEffect>(player);
        var shapeKey = Add<PaperShapeKey>(player);
        var deform = Add<MeshesDeformation>(player);
        var miniBoost = Add<MiniBoostManager>(player);
        var effects = Add<ParticleEffectManager>(player);
        // The flag check runs first each step: it resets the surroundings to Regular off a flag, so the water
        // check after it can set Water.
        Add<FlagPlayerBehavior>(player).yOffset = 0.5f; // the ball rests on the cloth (radius 0.5)
        Add<WaterPlayerBehavior>(player);
        var templates = Add<PlaneVisualTemplates>(player);
        var painter = Add<MeshPainter>(player);

        // Plane form: the visual model turned to face forward, one template per plane of the upgrade screen.
        var planeGO = Object("Plane", player.transform);
        var fakePlane = Object("FakePlane", planeGO.transform);
        // The 180° turn about Y means every template under FakePlane faces backwards in its own
        // space, so points placed in template space are mirrored in x and z (see the wing bones at
        // 94).
        fakePlane.transform.localRotation = Quaternion.Euler(0f, -180f, 0f);
        var planeMat = PlanePaperMaterial("PlanePaper");
        templates.planeTemplates = new List<GameObject>();
        templates.paperTypes = new List<Material>();
        var planeMeshes = new List<SkinnedMeshRenderer>();
        // This makes one template per plane name, all sharing planeMat. Only the first is active,
        // because the list is still empty on the first pass (Count == 0). With Classic, Dart and
        // Glider, only PlaneClassic starts visible.
        foreach (var name in UpgradeMenuScene.PlaneNames)
        {
            var template = Object("Plane" + name, fakePlane.transform);
            var paper = Add<SkinnedMeshRenderer>(template);
            paper.sharedMaterial = planeMat;
            template.SetActive(templates.planeTemplates.Count == 0);
            templates.planeTemplates.Add(template);
            planeMeshes.Add(paper);
        }
        // The paper materials are listed in the PaperNames order, so index i here refers to the
        // same paper as index i in the upgrade screen's SkinManager.
        foreach (var name in UpgradeMenuScene.PaperNames)
            templates.paperTypes.Add(SharedMaterial(name));
        // The first template's renderer is the main deformable mesh, and the rest are upgrade
        // parts. With three names, GetRange(1, 2) takes indices 1 and 2. At least one plane name
        // is needed, or planeMeshes[0] throws.
        shapeKey.skinnedMesh = planeMeshes[0];
        shapeKey.upgradePartsMesh = planeMeshes.GetRange(1, planeMeshes.Count - 1);
        shapeKey.planeAnimator = Add<Animator>(templates.planeTemplates[0]);

        // Wing-tip trail points that follow the plane's bones with the wobble of the paper the plane wears: the first
        // world's (SceneTransitionManager.SetFirstScene dresses the plane in MainMenu's SceneData.playerPlaneMat).
        foreach (var side in new[] { -1f, 1f })
        {
            string s = side < 0 ? "Left" : "Right";
            var bone = Object("WingBone" + s, templates.planeTemplates[0].transform);
            bone.transform.localPosition = new Vector3(-0.45f * side, 0f, 0.3f); // the template faces backwards
            var point = Object("WingTip" + s, planeGO.transform);
            point.transform.localPosition = new Vector3(0.45f * side, 0f, -0.3f);
            // Each trail is parented to the Plane object, not to the template, so switching
            // templates does not remove the trails. The trail reads the bone, the fixed tip point
            // and the first template.
            var trail = Add<CustomTrailVertexPlane>(Object("Trail" + s, planeGO.transform));
            trail.planeMat = PlanePaperMaterial("World01PlayerPlane");
            trail.customPos = point.transform;
            trail.boneTr = bone.transform;
            trail.refTr = templates.planeTemplates[0].transform;
        }

        // Ball form: a sphere mesh whose vertex colours the ink paints (MeshPainter), wearing the jelly material.
        var ballGO = Object("Ball", player.transform);
        // The radius of 0.5 matches the sphere collider at 42. With 12 segments and 8 rings, the
        // mesh has 13 × 9 = 117 vertices and 12 × 8 × 2 = 192 triangles. The same Mesh instance is
        // used by the filter, the ink collider at 155 and painter.ballMesh, so all three share one
        // set of vertices.
        var ballMesh = SphereMesh("PaperBallMesh", 0.5f, 12, 8);
        var ballFilter = Add<MeshFilter>(ballGO);
        ballFilter.sharedMesh = ballMesh;
        var ballRenderer = Add<MeshRenderer>(ballGO);
        var ballMat = Material("PaperBall");
        ballMat.SetVector("_WorldScale", Vector3.one);
        ballMat.SetFloat("_ControlTime", 0f);
        ballRenderer.sharedMaterial = ballMat;
        // The ball starts hidden, so the plane is the starting form. PlayerManager receives
        // ballGO, planeGO, boatGO and aeroGO at 273–276.
        ballGO.SetActive(false);

        // The boat form has a filter with no mesh assigned, and it starts inactive like the ball.
        var boatGO = Object("Boat", player.transform);
        Add<MeshFilter>(boatGO);
        Add<MeshRenderer>(boatGO).sharedMaterial = Material("PaperBoat");
        boatGO.SetActive(false);

        // Aero: the wings and tail AircraftPhysics sums (off for a moment after each switch to the plane), and the
        // ground-effect rays.
        var aeroGO = Object("Aero", player.transform);
        // Each surface is given a local offset, a roll about Z, a chord and a span. The wings sit
        // 0.3 to each side. The tail pieces sit 0.6 behind, and TailV is rolled 90° so it stands
        // upright. Only the two wings go into the controllers' ASs lists (299, 311), and TailV is
        // passed separately (295, 308).
        var wingL = Surface("WingLeft", aeroGO.transform, new Vector3(-0.3f, 0f, 0f), 0f, 0.3f, 0.5f);
        var wingR = Surface("WingRight", aeroGO.transform, new Vector3(0.3f, 0f, 0f), 0f, 0.3f, 0.5f);
        Surface("TailH", aeroGO.transform, new Vector3(0f, 0f, -0.6f), 0f, 0.2f, 0.4f);
        var tailV = Surface("TailV", aeroGO.transform, new Vector3(0f, 0.1f, -0.6f), 90f, 0.2f, 0.3f);
        Add<RaycastAirFlow>(Object("AirFlow", aeroGO.transform)).rb = rb;

        // Effects that travel with the player.
        var trails = Object("SpeedTrails", player.transform);
        // The speed trails sit half a unit behind the player's centre. diveLocalPosition gives the
        // spot they are moved to while diving.
        trails.transform.localPosition = new Vector3(0f, 0f, -0.5f);
        var speedTrails = Add<ParticleTrailSpeed>(trails);
        speedTrails.trails = new List<ParticleSystem> { Particles("SpeedTrailLeft", trails.transform), Particles("SpeedTrailRight", trails.transform) };
        speedTrails.diveLocalPosition = new Vector3(0f, 0.3f, -1f);
        var boostPs = Particles("BoostParticles", player.transform);
        var particleHolder = Object("ParticleHolder", player.transform);
        var boidPos = Object("BoidTarget", player.transform);
        boidPos.transform.localPosition = new Vector3(0f, 2f, -4f);
        // Two DivingTransforms follow the player. Only DiveLift has its angleDive overridden
        // (-20), and both are handed to the plane controllers as dT and dTLift.
        var dive = Add<DivingTransform>(Object("DiveDirection", player.transform));
        dive.player = player.transform;
        var diveLift = Add<DivingTransform>(Object("DiveLift", player.transform));
        diveLift.player = player.transform;
        diveLift.angleDive = -20f;
        // The interactive effects' top-down capture follows the player's moves but not its roll.
        var capture = Object("InteractiveCapture", null, player.transform.position);
        Add<SpecialCameraFollowPan>(capture).trToFollow = player.transform;
        var mainInter = Add<BF_InteractiveEffects>(Object("InteractiveEffects", capture.transform));
        var addInter = Add<BF_InteractiveEffectsAdditional>(Object("InteractiveEffectsAdditional", capture.transform));

        // The ink painter's copy of the ball: a mesh collider on layer 10 that follows the ball (GameHost.Boot makes the
        // player's layer 8 ignore layer 10).
        var inkBall = Object("BallInkCollider");
        inkBall.layer = 10;
        Add<MeshCollider>(inkBall).sharedMesh = ballMesh;
        painter.ballToCopy = ballGO;
        painter.ballRaycast = inkBall;
        painter.meshToCopy = ballFilter;
        painter.ballMesh = ballMesh;

        // Ground wind under the wing tips; it stays in the world, the code places it each step.
        var groundWindGO = Object("GroundWind");
        var groundWind = Add<GroundWindEffect>(groundWindGO);
        groundWind.particleGroundRight = Particles("GroundWindRight", groundWindGO.transform);
        groundWind.particleGroundLeft = Particles("GroundWindLeft", groundWindGO.transform);
        groundWind.airplanePhysicsTransform = rb;
        groundWind.middleEffectHolder = Object("GroundWindMiddle", groundWindGO.transform).transform;
        groundWind.windEffectMats = new List<Material> { Material("GroundWindGrass") };

        // This is an empty, unparented target handed to both plane controllers (297, 310).
        var casualTarget = Object("CasualTarget");

        // ---- the cameras ----
        var vcamPlane = rig.vcamPlane = FreeLook("CM FreeLookPlane", player.transform, 10, 0.5f,
            new CinemachineFreeLook.Orbit(3f, 4f), new CinemachineFreeLook.Orbit(1.2f, 6f), new CinemachineFreeLook.Orbit(-0.5f, 4.5f));
        // Heading recentering is enabled, with a 0.5 s wait and a 0.75 s recentering time.
        vcamPlane.m_RecenterToTargetHeading = new AxisState.Recentering(true, 0.5f, 0.75f);
        var vcamBall = rig.vcamBall = FreeLook("CM FreeLookBall", player.transform, 0, 0.3f,
            new CinemachineFreeLook.Orbit(3.5f, 4f), new CinemachineFreeLook.Orbit(1.5f, 6f), new CinemachineFreeLook.Orbit(0.3f, 4.5f));

        // CameraOrbitManager holds alternate rig values for the crashed state and for the message
        // state. All three message rigs share a screen Y of 0.35.
        var orbit = Add<CameraOrbitManager>(vcamPlane.gameObject);
        orbit.vCam = vcamPlane;
        orbit.topRigCrashed = new Vector2(2.5f, 3f);
        orbit.midRigCrashed = new Vector2(1f, 4f);
        orbit.botRigCrashed = new Vector2(0.3f, 3f);
        orbit.messageOrbitTop = new CinemachineFreeLook.Orbit(2f, 6f);
        orbit.messageOrbitMid = new CinemachineFreeLook.Orbit(1f, 8f);
        orbit.messageOrbitBot = new CinemachineFreeLook.Orbit(0f, 6f);
        orbit.messageScreenYTop = orbit.messageScreenYMid = orbit.messageScreenYBot = 0.35f;
        // WaterCam on the ball camera carries its own top, middle and bottom values and reads the
        // GameManager taken from inputManager.
        var waterCam = Add<WaterCam>(vcamBall.gameObject);
        waterCam.gM = gameManager;
        waterCam.topRig = new Vector2(6f, 7f);
        waterCam.midRig = new Vector2(3f, 10f);
        waterCam.botRig = new Vector2(1.5f, 8f);
        // Each of the three virtual cameras gets its own FovSpeedCam, and all of them read the
        // same PlayerManager.
        Add<FovSpeedCam>(vcamPlane.gameObject).pM = pm;
        Add<FovSpeedCam>(vcamBall.gameObject).pM = pm;

        // The dive camera starts at priority 0 and sits 5 up and 3 back with 0.3 damping. The
        // composer aims it at the player. It is handed to both plane controllers as VcamDive. Its
        // far plane of 5000 is larger than the FreeLooks' 3000.
        var vcamDive = rig.vcamDive = Add<CinemachineVirtualCamera>(Object("CM VcamDive"));
        vcamDive.m_Priority = 0;
        vcamDive.m_Follow = vcamDive.m_LookAt = player.transform;
        vcamDive.m_Lens = new LensSettings { FieldOfView = 70f, NearClipPlane = 0.1f, FarClipPlane = 5000f };
        var diveBody = vcamDive.AddCinemachineComponent<CinemachineTransposer>();
        diveBody.m_FollowOffset = new Vector3(0f, 5f, -3f);
        diveBody.m_XDamping = diveBody.m_YDamping = diveBody.m_ZDamping = 0.3f;
        vcamDive.AddCinemachineComponent<CinemachineComposer>();
        Add<FovSpeedCam>(vcamDive.gameObject).pM = pm;

        // The main camera: the brain, CameraManager, the post-processing volume and layer, and the image effects
        // QualityManager, GameModifier and the game's own effects reach with GetComponent.
        var camGO = Object("Main Camera", null, new Vector3(0f, 12f, -6f));
        camGO.tag = "MainCamera";
        var cam = rig.mainCamera = Add<Camera>(camGO);
        cam.farClipPlane = 3000f;
        Add<AudioListener>(camGO);
        // CameraManager is given the brain and the two FreeLooks, but not the dive camera.
        var brain = rig.brain = Add<CinemachineBrain>(camGO);
        var camManager = rig.cameraManager = Add<CameraManager>(camGO);
        camManager.brain = brain;
        camManager.VcamPlane = vcamPlane;
        camManager.VcamBall = vcamBall;
        camManager.freezeCamInputs = true; // until the intro hands the ball back (IntroManager.ResumePlay)
        // The volume is global, so World01Profile applies everywhere the PostProcessLayer renders.
        var volume = Add<PostProcessVolume>(camGO);
        volume.isGlobal = true;
        volume.sharedProfile = SharedProfile("World01Profile");
        Add<PostProcessLayer>(camGO);
        Add<PostEffects>(camGO);
        Add<Kino.Fog>(camGO)._startDistance = 200f;
        Add<ContrastStretch>(camGO);
        Add<TiltShift>(camGO);
        Add<SunShafts>(camGO);
        Add<ContrastEnhance>(camGO);
        Add<PencilContour>(camGO);
        Add<HexBokeh>(camGO).focalLength = 30f;
        Add<Fsr3UpscalerImageEffect>(camGO);
        Add<Fsr3UpscalerImageEffectHelper>(camGO);
        var camEffects = Add<CameraEffectManager>(camGO);
        camEffects.mainInter = mainInter;
        camEffects.addInter = addInter;
        Add<DrowningPost>(camGO).mat = Material("DrowningPost");
        // The transition overlay is a child of the camera and starts hidden. PPTransitionManager
        // holds both it and the TransitionPost material.
        var transition = Add<PPTransitionManager>(camGO);
        transition.mat = Material("TransitionPost");
        transition.transitionGO = Object("TransitionOverlay", camGO.transform);
        transition.transitionGO.SetActive(false);
        Add<WindPost>(camGO).mat = Material("WindPost");
        Add<WaterCamCheck>(camGO).VcamBrain = brain;

        // CloudPost follows the player transform and gets a puff template. The template has no
        // parent and, unlike the Particles default, plays on awake once without looping.
        // CloudCasts holds one cast particle system under the camera.
        var cloud = rig.cloudPost = Add<CloudPost>(camGO);
        cloud.playerTr = player.transform;
        cloud.mat = Material("CloudPost");
        var puff = Particles("CloudPuffTemplate", null);
        var puffMain = puff.main;
        puffMain.playOnAwake = true;
        puffMain.loop = false;
        cloud.cloudParticle = puff.gameObject;
        cloud.cloudCastGO = Object("CloudCasts", camGO.transform);
        cloud.cloudCasts = new List<ParticleSystem> { Particles("CloudCast", cloud.cloudCastGO.transform) };
        // The second camera is a child of the main camera, so it moves with it. It is given the
        // same CloudPost material that CloudPost uses, through CloudRender.
        var cloudCam = Add<Camera>(Object("CloudCamera", camGO.transform));
        cloudCam.enabled = false; // renders only into the cloud texture
        var cloudRender = Add<CloudRender>(cloudCam.gameObject);
        cloudRender.cam = cloudCam;
        cloudRender.cloudPost = cloud.mat;
        Add<RemoveAllPostProcess>(cloudCam.gameObject).theCam = cloudCam.gameObject; // the cloud texture has no post effects

        // The cloud detector on the player: a trigger on the player's layer that hands clouds (layer 15) to CloudPost.
        var detector = Object("CloudDetector", player.transform);
        detector.layer = 8;
        var detectorSphere = Add<SphereCollider>(detector);
        detectorSphere.isTrigger = true;
        detectorSphere.radius = 1f;
        Add<CloudPostBalise>(detector).cloudPost = cloud;

        // ---- wiring ----
        pm.pJelly = jelly;
        pm.camBrain = brain;
        pm.inputManager = inputManager;
        pm.planeGO = planeGO;
        pm.ballGO = ballGO;
        pm.boatGO = boatGO;
        pm.aeroGO = aeroGO;
        pm.vcamPlane = vcamPlane;
        pm.vcamBall = vcamBall;
        pm.meshDeform = deform;
        pm.mRBall = ballRenderer;
        pm.mRPlane = planeMeshes[0];
        pm.boidPos = boidPos.transform;

        // Only the current plane controller gets the extra material, aeroGO, the boost particles
        // and the mini-boost. The old one instead gets planeMat at 309.
        var additionalMat = Material("PlaneAdditional");
        plane.aeroGO = aeroGO;
        plane.aircraftPhysics = aircraft;
        plane.rb = rb;
        plane.ptsSpeed = speedTrails;
        plane.boostPs = boostPs;
        plane.dT = dive;
        plane.dTLift = diveLift;
        plane.miniBoost = miniBoost;
        plane.VcamDefault = vcamPlane;
        plane.VcamDive = vcamDive;
        plane.TailV = tailV;
        plane.additionalPlaneMat = additionalMat;
        plane.casualTarget = casualTarget.transform;
        plane.fakePlane = fakePlane.transform;
        plane.ASs = new List<AeroSurface> { wingL, wingR };

        old.aircraftPhysics = aircraft;
        old.rb = rb;
        old.ptsSpeed = speedTrails;
        old.dT = dive;
        old.dTLift = diveLift;
        old.VcamDefault = vcamPlane;
        old.VcamDive = vcamDive;
        old.TailV = tailV;
        old.planeMat = planeMat;
        old.casualTarget = casualTarget.transform;
        old.ASs = new List<AeroSurface> { wingL, wingR };

        // The ball controller shares the player's rigidbody and the collider's physic material, so
        // changes it makes to pMat affect the sphere collider at 43.
        ball.inputManager = inputManager;
        ball.PM = pm;
        ball.rb = rb;
        ball.pMat = pMat;

        // The jelly effect works on material slot 0 of the ball renderer and starts disabled.
        jelly.meshRenderer = ballRenderer;
        jelly.materialIndex = 0;
        jelly.enabled = false;

        effects.pM = pm;
        effects.particleHolder = particleHolder.transform;

        // The demo is built after the player rig is complete and stored on the rig so callers can
        // turn it on.
        rig.aircraftDemo = BuildAircraftDemo(inputManager);
        return rig;
    }

    // The aircraft demo: a small aircraft with thrust, flaps and brakes on its own runway far from the course,
    // its camera and its speed/altitude read-out. Inactive: a test or a trigger turns it on.
    static GameObject BuildAircraftDemo(InputManager inputManager)
    {
        // Box places its object at the given world centre. The runway's centre at y -5 with a
        // height of 10 puts its top face at y 0, spanning z -250 to 750 under the aircraft at z 0.
        var demo = Object("AircraftDemo", null, new Vector3(-2000f, 0f, 0f));
        Box("AircraftRunway", demo.transform, new Vector3(-2000f, -5f, 250f), new Vector3(40f, 10f, 1000f), false);
        var aircraft = Object("Aircraft", demo.transform, new Vector3(-2000f, 1f, 0f));
        var rb = Add<Rigidbody>(aircraft);
        // The mass is 100 and the thrust 1500. This aircraft is separate from the player's
        // AircraftPhysics.
        rb.mass = 100f;
        Add<BoxCollider>(aircraft).size = new Vector3(1f, 1f, 4f);
        var physics = Add<AircraftPhysics>(aircraft);
        physics.thrust = 1500f;
        // Roll multipliers of 1 and -1 make the ailerons deflect in opposite directions for one
        // roll input. Both flaps use 1, so they move together. The rudder's 90° roll stands it
        // upright, like the player's TailV.
        var surfaces = new List<AeroSurface>
        {
            Surface("WingLeft", aircraft.transform, new Vector3(-1.5f, 0f, 0f), 0f, 1f, 3f),
            Surface("WingRight", aircraft.transform, new Vector3(1.5f, 0f, 0f), 0f, 1f, 3f),
            Control(Surface("AileronLeft", aircraft.transform, new Vector3(-2.5f, 0f, -0.6f), 0f, 0.4f, 1f), ControlInputType.Roll, 1f),
            Control(Surface("AileronRight", aircraft.transform, new Vector3(2.5f, 0f, -0.6f), 0f, 0.4f, 1f), ControlInputType.Roll, -1f),
            Control(Surface("FlapLeft", aircraft.transform, new Vector3(-1f, 0f, -0.6f), 0f, 0.4f, 1f), ControlInputType.Flap, 1f),
            Control(Surface("FlapRight", aircraft.transform, new Vector3(1f, 0f, -0.6f), 0f, 0.4f, 1f), ControlInputType.Flap, 1f),
            Control(Surface("Elevator", aircraft.transform, new Vector3(0f, 0f, -2f), 0f, 0.5f, 1.5f), ControlInputType.Pitch, 1f),
            Control(Surface("Rudder", aircraft.transform, new Vector3(0f, 0.5f, -2f), 90f, 0.5f, 0.8f), ControlInputType.Yaw, 1f),
        };
        // There is a nose wheel ahead and two main wheels behind, each with a radius of 0.3.
        var wheels = new List<WheelCollider>();
        foreach (var (name, at) in new[] { ("WheelFront", new Vector3(0f, -0.5f, 1.5f)), ("WheelLeft", new Vector3(-0.8f, -0.5f, -0.5f)), ("WheelRight", new Vector3(0.8f, -0.5f, -0.5f)) })
        {
            var wheel = Add<WheelCollider>(Object(name, aircraft.transform));
            wheel.transform.localPosition = at;
            wheel.radius = 0.3f;
            wheels.Add(wheel);
        }
        var canvas = Ui("AircraftCanvas", demo.transform);
        Add<Canvas>(canvas);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
        var readout = Add<UnityEngine.UI.Text>(Ui("AircraftReadout", canvas.transform));
        var controller = Add<AirplaneController>(aircraft);
        controller.inputManager = inputManager;
        // The field names must match AirplaneController's exactly. If one does not, GetField
        // returns null and the SetValue call throws.
        Set(controller, "controlSurfaces", surfaces);
        Set(controller, "wheels", wheels);
        Set(controller, "displayText", readout);

        // Priority 50 is above every player camera (10, 0, 0), so while the demo is active its
        // camera is the one the brain picks.
        var vcam = Add<CinemachineVirtualCamera>(Object("CM VcamAircraft", demo.transform));
        vcam.m_Priority = 50;
        vcam.m_Follow = vcam.m_LookAt = aircraft.transform;
        var body = vcam.AddCinemachineComponent<CinemachineTransposer>();
        body.m_FollowOffset = new Vector3(0f, 3f, -12f);
        vcam.AddCinemachineComponent<CinemachineComposer>();
        demo.SetActive(false);
        return demo;
    }

    /// <summary>
    /// The camera is created without a parent, with a 70° field of view and a 3000 far plane. The
    /// three orbits are stored in top, middle, bottom order. Then each of the three rigs (GetRig 0
    /// to 2) gets the same damping on all axes of its orbital transposer.
    /// </summary>
    static CinemachineFreeLook FreeLook(string name, Transform target, int priority, float damping,
        CinemachineFreeLook.Orbit top, CinemachineFreeLook.Orbit mid, CinemachineFreeLook.Orbit bottom)
    {
        var vcam = Add<CinemachineFreeLook>(Object(name));
        vcam.m_Priority = priority;
        vcam.m_Follow = vcam.m_LookAt = target;
        vcam.m_Lens = new LensSettings { FieldOfView = 70f, NearClipPlane = 0.1f, FarClipPlane = 3000f };
        vcam.m_Orbits = new[] { top, mid, bottom };
        for (int i = 0; i < 3; i++)
        {
            var body = vcam.GetRig(i).GetCinemachineComponent<CinemachineOrbitalTransposer>();
            body.m_XDamping = body.m_YDamping = body.m_ZDamping = damping;
        }
        return vcam;
    }

    /// <summary>
    /// The surface is placed locally under its parent and rolled about local Z. Every surface gets
    /// a flap fraction of 0.3, so only the chord and span differ between calls.
    /// </summary>
    static AeroSurface Surface(string name, Transform parent, Vector3 localPosition, float roll, float chord, float span)
    {
        var go = Object(name, parent);
        go.transform.localPosition = localPosition;
        go.transform.localRotation = Quaternion.Euler(0f, 0f, roll);
        var surface = Add<AeroSurface>(go);
        surface.Config = new AeroSurfaceConfig { chord = chord, span = span, flapFraction = 0.3f };
        return surface;
    }

    /// <summary>
    /// This returns the same instance it was given, so it can wrap a Surface(...) call directly
    /// inside a list initializer.
    /// </summary>
    static AeroSurface Control(AeroSurface surface, ControlInputType type, float multiplier)
    {
        surface.IsControlSurface = true;
        surface.InputType = type;
        surface.InputMultiplyer = multiplier;
        return surface;
    }

    // AirplaneController keeps these as [SerializeField] private fields, which a Unity scene fills.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);

    // A UV sphere with white vertex colours: the ball's mesh that the ink paints and the ink collider's triangles.
    static Mesh SphereMesh(string name, float radius, int segments, int rings)
    {
        // The vertices go ring by ring from the top pole (theta 0, y = radius) to the bottom
        // (theta π). Each ring has segments + 1 points, so the first and last points of a ring
        // coincide at phi 0 and 2π.
        var vertices = new List<Vector3>();
        var triangles = new List<int>();
        for (int r = 0; r <= rings; r++)
            for (int s = 0; s <= segments; s++)
            {
                float theta = Mathf.PI * r / rings, phi = 2f * Mathf.PI * s / segments;
                vertices.Add(new Vector3(Mathf.Sin(theta) * Mathf.Cos(phi), Mathf.Cos(theta), Mathf.Sin(theta) * Mathf.Sin(phi)) * radius);
            }
        for (int r = 0; r < rings; r++)
            for (int s = 0; s < segments; s++)
            {
                // a is point s on ring r, and b is the same column on the next ring. With 12
                // segments, r = 0 and s = 0 give a = 0 and b = 13, producing triangles (0, 1, 13)
                // and (1, 14, 13).
                int a = r * (segments + 1) + s, b = a + segments + 1;
                triangles.AddRange(new[] { a, a + 1, b, a + 1, b + 1, b });
            }
        var mesh = new Mesh { name = name, vertices = vertices.ToArray(), triangles = triangles.ToArray() };
        // Every vertex starts white, so the mesh begins with no ink.
        var colors = new Color[vertices.Count];
        for (int i = 0; i < colors.Length; i++) colors[i] = Color.white;
        mesh.colors = colors;
        // The normals are computed from the triangles, so this must come after they are assigned.
        mesh.RecalculateNormals();
        return mesh;
    }
}
