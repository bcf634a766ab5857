// The course of "MainMenu" along +Z from the launch point; MainMenuScene.cs holds the layout table.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using static SceneBuilder;

/// <summary>
/// Builds the "MainMenu" course: ground boxes, trigger zones, splines, particle objects and UI,
/// each placed at a fixed point along +Z. Build lays out the ground-level part from the launch
/// point to the climb into the air. It then calls BuildAir for the flight section, and BuildAir
/// ends by calling BuildCredits. Build and BuildAir append their note spots to one shared list,
/// which Build returns. Small helpers (Checkpoint, Tuto, Note, AirZone, Trigger) stamp out the
/// repeated zone shapes. Most components are wired to spots, splines or other components made in
/// the same call, so each feature is complete once its lines have run.
/// </summary>
public static class Course
{
    // Builds the course under root; returns the note spots (SceneData.noteRewardsInScene).
    public static List<NoteManagerV2> Build(Transform root, Light sun)
    {
        // Collects every NoteManagerV2 built here, in order Note01, Note02 and then NoteReward
        // from BuildAir.
        var notes = new List<NoteManagerV2>();
        // The manager starts with an empty, non-null checkpoint list.
        Add<CheckpointManager>(Object("CheckpointManager", root)).checkpoints = new List<Checkpoint>();

        // Ground, with gaps for the water basin (700..800), the flag (900..1000) and the hole (1200..1250).
        Ground("GroundStart", root, 100f, 260f, -100f, 700f);
        // Worked example: x 0, width 60, z 800..900 and top 0 give a box centred at (0, -5, 850)
        // of size 60x10x100. GroundStart above is 260 wide around x 100, so it spans x -30..230
        // and also covers the race lane at x 200.
        Ground("GroundAfterWater", root, 0f, 60f, 800f, 900f);
        Ground("GroundAfterFlag", root, 0f, 60f, 1000f, 1200f);
        // This strip reaches z 4000, under the whole flight section; the last air zone,
        // WhiteScreen, ends at z 3810.
        Ground("GroundAir", root, 0f, 60f, 1250f, 4000f);
        // The box spans y -70..-50, x -1000..1000 and z -2100..5900. It lies below the basin
        // floor, whose bottom is at y -30, so a ball that falls through the hole or off the side
        // ends up here and is moved back near the start at (0, 3, 20).
        var outOfBound = Add<OutOfBoundPlayer>(Zone("OutOfBound", root, new Vector3(0f, -60f, 1900f), new Vector3(2000f, 20f, 8000f)));
        outOfBound.replacePos = Object("OutOfBoundRespawn", root, new Vector3(0f, 3f, 20f)).transform;
        // Marks the start of the 1200..1250 gap left in the ground.
        Object("Hole", root, new Vector3(0f, 0f, 1200f));

        // Race lane beside the start field: race zones push the ball toward -Z.
        Add<RaceTrigger>(Zone("RaceZone", root, new Vector3(200f, 10f, 300f), new Vector3(40f, 20f, 360f))).raceSpeed = 1f;
        // The camera zone is 380 deep against the race zone's 360, so it reaches 10 past each end
        // (z 110..490 against 120..480). RaceStart sits at the far end, z 480, facing -Z like the
        // push.
        Add<ForceCameraAngle>(Zone("RaceCamera", root, new Vector3(200f, 10f, 300f), new Vector3(40f, 20f, 380f))).xAngle = 180f;
        Object("RaceStart", root, new Vector3(200f, 2f, 480f)).transform.forward = Vector3.back;

        // Flight unlocks as the launched ball flies over z 20..30; it lands in the transform tutorial.
        Add<TriggerAllowFlight>(Zone("AllowFlight", root, new Vector3(0f, 50f, 25f), new Vector3(60f, 100f, 10f)));
        // Tuto centres its zone at z + 5, so this one covers z 30..40, directly after
        // AllowFlight's z 20..30.
        Tuto("TutoFly", root, 30f, "Use Shift Key to Transform", "Press <sprite name=LeftButtonPress> to Transform");
        // Covers z 100..140, with its respawn spot at (0, 2, 120).
        Checkpoint("Checkpoint01", root, 100f);
        Tuto("TutoJump", root, 150f, "Press Space to Jump", "Press <sprite name=BottomButtonPress> to Jump");
        // Location zones are 10 deep: Paper Valley at z 200..210, the landmark zone at z 250..260.
        Add<LocationTrigger>(Zone("LocationValley", root, new Vector3(0f, 20f, 205f), new Vector3(60f, 40f, 10f))).locationName = "Paper Valley";
        var landmark = Add<LocationTrigger>(Zone("LocationLandmark", root, new Vector3(0f, 20f, 255f), new Vector3(60f, 40f, 10f)));
        landmark.locationName = "The Old Tower";
        // The focus target stands off the lane, at x 150 and 60 up, beyond the zone at z 320.
        landmark.targetToFocus = Object("Landmark", root, new Vector3(150f, 60f, 320f)).transform;

        // Each note's trigger is 20x10x20 around its point, so this one covers z 300..320.
        notes.Add(Note("Note01", root, new Vector3(0f, 5f, 310f)));
        notes.Add(Note("Note02", root, new Vector3(0f, 5f, 350f)));

        // The clamp zone covers z 400..450; the shake zone follows at z 460..470.
        Add<ForceCameraAngle>(Zone("BallCamClamp", root, new Vector3(0f, 20f, 425f), new Vector3(60f, 40f, 50f))).xAngle = 0f;
        var shakeAnim = Add<Animator>(Object("ShakeCamAnimator", root));
        // The animator is created disabled and reaches the shake zone only through its animCam
        // field.
        shakeAnim.enabled = false;
        Add<ShakeCamTrigger>(Zone("ShakeCamZone", root, new Vector3(0f, 20f, 465f), new Vector3(60f, 40f, 10f))).animCam = shakeAnim;

        // A shallow 4-high pool, 20 wide, covering z 500..540.
        Add<InkPool>(Zone("InkPool", root, new Vector3(0f, 2f, 520f), new Vector3(20f, 4f, 40f)));
        var rain = ParticlesWithRenderer("RainCloud", root, new Vector3(0f, 40f, 560f));
        // Turns the emitter's forward axis toward the ground, so the rain falls from y 40.
        rain.transform.forward = Vector3.down;
        // main, emission and collision are Unity's module structs; setting fields on these local
        // copies writes through to the particle system.
        var rainMain = rain.main;
        rainMain.playOnAwake = true;
        rainMain.startSpeed = 20f;
        var rainEmission = rain.emission;
        rainEmission.rateOverTime = 20f;
        var rainCollision = rain.collision;
        rainCollision.enabled = true;
        // With collision messages on, particle hits raise Unity's particle-collision callbacks for
        // scripts such as RainCollide on the same object.
        rainCollision.sendCollisionMessages = true;
        Add<RainCollide>(rain.gameObject).part = rain;

        // Covers z 600..640, just before the water basin at 700.
        Checkpoint("Checkpoint02", root, 600f);

        // Water basin: the surface (layer 4) at y 0, a floor at y -20.
        var water = Box("Water", root, new Vector3(0f, -10f, 750f), new Vector3(200f, 20f, 100f), true, 4).gameObject;
        Add<WaterPositionY>(water).waterMat = WaveMaterial("WaterMaterial", 0.5f, 1f);
        // topY -20 puts this floor box at y -30..-20, directly under the water box and just as
        // wide.
        Ground("WaterBasinFloor", root, 0f, 200f, 700f, 800f, -20f);

        // Covers z 800..840 on GroundAfterWater.
        Checkpoint("Checkpoint03", root, 800f);

        // Flag: a waving surface on layer 19 over the gap; its spline pulls the player along.
        var flag = Box("Flag", root, new Vector3(0f, 1f, 950f), new Vector3(20f, 2f, 100f), true, 19).gameObject;
        var flagPos = Add<RedFlagPosition>(flag);
        flagPos.flagMat = WaveMaterial("FlagMaterial", 0.3f, 1f);
        // Set after WaveMaterial and only on the flag's material; the water's material keeps no
        // _TrampleHeight value.
        flagPos.flagMat.SetFloat("_TrampleHeight", 0f);
        // Three points at y 4 run the length of the gap: entry, middle and exit.
        flagPos.bezier = Spline("FlagSpline", root, new Vector3(0f, 4f, 900f), new Vector3(0f, 4f, 950f), new Vector3(0f, 4f, 1000f));

        // Zone z 1000..1100 and y 0..20. Its spline weaves to x 10 and then x -10 before returning
        // to the centre at z 1100.
        var ballPath = Add<ParkourPathBall>(Zone("ParkourPathBall", root, new Vector3(0f, 10f, 1050f), new Vector3(60f, 20f, 100f)));
        ballPath.spline = Spline("ParkourPathBallSpline", root, new Vector3(0f, 1f, 1000f), new Vector3(10f, 1f, 1035f), new Vector3(-10f, 1f, 1070f), new Vector3(0f, 1f, 1100f));

        // Three 10-deep zones in a row: shadow distance at z 1350..1360, sun rotation at
        // 1370..1380, the sign zone at 1390..1400.
        Add<TriggerShadowDistance>(Zone("ShadowDistanceZone", root, new Vector3(0f, 50f, 1355f), new Vector3(60f, 100f, 10f))).shadowDistance = 1000f;
        var sunRot = Add<TriggerSunRot>(Zone("SunRotZone", root, new Vector3(0f, 50f, 1375f), new Vector3(60f, 100f, 10f)));
        sunRot.dirLight = sun;
        sunRot.sunRot = new Vector3(30f, 60f, 0f);
        // The Sign object at z 1420 is handed to the zone as GO.
        Add<DestroySelectedGO>(Zone("SignZone", root, new Vector3(0f, 50f, 1395f), new Vector3(60f, 100f, 10f))).GO = Object("Sign", root, new Vector3(0f, 5f, 1420f));

        // Sits 0.01 above the ground top (y 0), so the quad is not coplanar with the ground.
        var grass = Object("Grass", root, new Vector3(0f, 0.01f, 1450f));
        // A 40 x 60 quad on the XZ plane, centred on the object: x -20..20, z 1420..1480 here.
        Quad(grass, 40f, 60f);
        var grassCopy = Add<GrassCopy>(grass);
        grassCopy.mainMat = Material("GrassMaterial");
        grassCopy.matToCopy = Material("GrassSource");
        // Both texture slots get blank 64x64 textures, so neither slot is left empty.
        grassCopy.matToCopy.SetTexture("_MainTex", new Texture2D(64, 64) { name = "GrassTexture" });
        grassCopy.matToCopy.SetTexture("_NoGrassTex", new Texture2D(64, 64) { name = "NoGrassTexture" });
        grassCopy.matToCopy.SetFloat("_MainScale", 2f);
        grassCopy.matToCopy.SetColor("_ProjectedShadowColor", new Color(0.2f, 0.3f, 0.2f));
        Add<GrassCullingMesh>(grass);
        // A solid 2-unit box, not a trigger. Its Rigidbody is added here and also stored on
        // CustomGravity, with gravityScale 2.
        var crate = Box("GravityCrate", root, new Vector3(20f, 10f, 1450f), new Vector3(2f, 2f, 2f), false);
        var gravity = Add<CustomGravity>(crate.gameObject);
        gravity.rb = Add<Rigidbody>(crate.gameObject);
        gravity.gravityScale = 2f;
        // Width 2 at x 31 spans x 30..32, just past the 60-wide lane's edge at x 30. It runs along
        // z 1250..1500 and y 0..20.
        var wall = Box("InvisibleWall", root, new Vector3(31f, 10f, 1375f), new Vector3(2f, 20f, 250f), false);
        Add<MeshRenderer>(wall.gameObject).sharedMaterial = Material("InvisibleWallMaterial");
        Add<HideRendererOnStart>(wall.gameObject);

        // The pad trigger below spans z 1500..1510. Its jump target is 25 ahead and 30 up, at (0,
        // 30, 1530).
        var jumper = Add<Jumper01>(Object("Jumper", root, new Vector3(0f, 0f, 1505f)));
        jumper.anim = Add<Animator>(jumper.gameObject);
        jumper.strength = 30f;
        jumper.directionTr = Object("JumpPadTarget", root, new Vector3(0f, 30f, 1530f)).transform;
        // The jumper's GoAnim method is passed as the UnityAction that Trigger attaches to its
        // event.
        Trigger("JumpPad", root, new Vector3(0f, 2f, 1505f), new Vector3(20f, 4f, 10f), jumper.GoAnim);

        // Zone z 1600..1620. Its spline climbs from y 5 to y 60 by z 1800, where the flight
        // section starts on the y 60 line.
        var forcePath = Add<ForcePath>(Zone("ForcePathZone", root, new Vector3(0f, 20f, 1610f), new Vector3(60f, 40f, 20f)));
        forcePath.spline = Spline("ForcePathSpline", root, new Vector3(0f, 5f, 1600f), new Vector3(0f, 30f, 1700f), new Vector3(0f, 60f, 1800f));

        // BuildAir appends to the same list, so NoteReward comes last in the returned notes.
        BuildAir(root, notes);
        return notes;
    }

    // The flight section, y 0..120 around the flight line y 60.
    static void BuildAir(Transform root, List<NoteManagerV2> notes)
    {
        // AirZone at 1800 with length 100 gives a box centred at (0, 60, 1850) of size 60x120x100.
        var pusher = Add<AirPusher>(AirZone("AirPusher", root, 1800f, 100f));
        pusher.forceMultiplier = 20f;
        pusher.windOffset = new Vector3(0f, 0.2f, 0f);
        // The start spot is the zone's entry point on the flight line.
        pusher.startPos = Object("AirPusherStart", root, new Vector3(0f, 60f, 1800f)).transform;
        var pusherUp = Add<AirPusherWithDirection>(AirZone("AirPusherUp", root, 1900f, 100f));
        // Its wind offset is 15 up, against 0.2 for the first pusher.
        pusherUp.windOffset = new Vector3(0f, 15f, 0f);
        // A 10-deep boost zone at z 2000..2010.
        Add<ParkourBoost>(AirZone("ParkourBoost", root, 2000f, 10f));

        // The zone covers z 2100..2200, and its spline bows out to x 10 and 5 up at the middle.
        Add<ParkourPath>(AirZone("ParkourPath", root, 2100f, 100f)).spline =
            Spline("ParkourPathSpline", root, new Vector3(0f, 60f, 2100f), new Vector3(10f, 65f, 2150f), new Vector3(0f, 60f, 2200f));
        // The red line's spline starts where the parkour spline ends (z 2200), and the shortcut
        // line starts at its end (z 2300).
        var redLine = Add<RedLine>(ParticlesWithRenderer("RedLine", root, new Vector3(0f, 60f, 2200f)).gameObject);
        redLine.spline = Spline("RedLineSpline", root, new Vector3(0f, 60f, 2200f), new Vector3(0f, 62f, 2250f), new Vector3(0f, 60f, 2300f));
        // ParticlesWithRenderer made the particle system on this same object, so GetComponent
        // returns it.
        redLine.pS = redLine.GetComponent<ParticleSystem>();
        Add<ShortcutLine>(ParticlesWithRenderer("ShortcutLine", root, new Vector3(0f, 60f, 2300f)).gameObject).spline =
            Spline("ShortcutLineSpline", root, new Vector3(0f, 60f, 2300f), new Vector3(5f, 65f, 2350f), new Vector3(10f, 70f, 2400f));

        // Flying path: a trigger turns it on, another changes its speed, a third turns it off; the boids follow.
        var boids = Add<BoidManager>(Object("BoidManager", root));
        // The list must exist before the loop adds to it.
        boids.boids = new List<Transform>();
        // i runs 1..3: Boid01..Boid03 at x 3, 6 and 9, at z 2390, just short of the flying path's
        // start.
        for (int i = 1; i <= 3; i++) boids.boids.Add(Object("Boid0" + i, root, new Vector3(i * 3f, 60f, 2390f)).transform);
        var flyPath = Add<FlyingPath>(Object("FlyingPath", root, new Vector3(0f, 60f, 2400f)));
        flyPath.spline = Spline("FlyingPathSpline", root, new Vector3(0f, 60f, 2400f), new Vector3(0f, 70f, 2500f), new Vector3(0f, 60f, 2600f));
        // The start trigger covers z 2400..2410, the changer 2500..2510 and the end trigger
        // 2590..2600, each across the full 120 height.
        Trigger("FlyingPathStart", root, new Vector3(0f, 60f, 2405f), new Vector3(60f, 120f, 10f), flyPath.EnableFlyPath);
        var changer = Add<FlyingPathChanger>(AirZone("FlyingPathChanger", root, 2500f, 10f));
        changer.flyPath = flyPath;
        changer.pathSpeed = 0.8f;
        changer.pathFidelityMultiplier = 1.5f;
        Trigger("FlyingPathEnd", root, new Vector3(0f, 60f, 2595f), new Vector3(60f, 120f, 10f), flyPath.DisableFlyPath);

        // The bounds box spans y 0..120 and z 2600..2700, is on layer 2 and is parented to the
        // Biome object.
        var biome = Add<BiomeMetrics>(Object("Biome", root, new Vector3(0f, 60f, 2650f)));
        biome.boundsBiome = new List<BoxCollider> { Box("BiomeBounds", biome.transform, new Vector3(0f, 60f, 2650f), new Vector3(80f, 120f, 100f), true, 2) };
        // One chained assignment sets all three flags to true.
        biome.ppFogDistanceActive = biome.dofHexActive = biome.globalWindActive = true;
        biome.ppFogDistance = 150f;
        biome.dofHexDistance = 8f;
        biome.globalWindDir = Vector3.right;
        biome.globalWindStrength = 2f;

        // The cloud box covers z 2730..2770; its particle zone just before it covers z 2720..2730.
        Box("Cloud", root, new Vector3(0f, 60f, 2750f), new Vector3(40f, 20f, 40f), true, 15);
        var cloudPs = Add<ParticleSystem>(Zone("CloudParticles", root, new Vector3(0f, 60f, 2725f), new Vector3(20f, 20f, 10f)));
        Add<CloudParticleFollow>(cloudPs.gameObject).ps = cloudPs; // the puff clings to the player who enters it

        // Particles takes no position, so the smoke is moved afterwards.
        var smoke = Add<SmokeController>(Particles("Smoke", root).gameObject);
        smoke.transform.position = new Vector3(0f, 0f, 2850f);
        smoke.neverDisable = true;
        var smokePusher = Add<AirPusher>(Zone("SmokeAirPusher", root, new Vector3(0f, 40f, 2850f), new Vector3(30f, 80f, 30f)));
        // The pusher's zone spans y 0..80 over the smoke, with its forward axis turned up.
        smokePusher.transform.forward = Vector3.up;
        smokePusher.forceMultiplier = 20f;
        smoke.airPusher = smokePusher.gameObject;

        // Gate challenge: start, a gate, the reward gate (shows NoteReward), the end.
        var challenge = Add<ChallengeParkour>(Object("ChallengeParkour", root, new Vector3(0f, 60f, 2900f)));
        // Two points from z 2900 to 3050, so all four gates below lie on this line.
        challenge.airBezier = Spline("ChallengeAirBezier", root, new Vector3(0f, 60f, 2900f), new Vector3(0f, 60f, 3050f)).gameObject;
        challenge.airBezierPS = Particles("ChallengeAirBezierEffect", challenge.airBezier.transform);
        // The reward sits at z 3060, 10 past the last gate.
        var reward = Note("NoteReward", root, new Vector3(0f, 60f, 3060f));
        notes.Add(reward);
        challenge.noteReward = reward.gameObject;
        challenge.triggers = new List<ChallengeParkourTrigger>();
        // Gate i sits at z 2900 + 50i: Gate01 at 2900 (start), Gate03 at 3000 (almost-end), Gate04
        // at 3050 (end), and Gate02 at 2950 with no flag set.
        string[] gates = { "Gate01", "Gate02", "Gate03", "Gate04" };
        for (int i = 0; i < gates.Length; i++)
        {
            var gate = Add<ChallengeParkourTrigger>(Zone(gates[i], root, new Vector3(0f, 60f, 2900f + 50f * i), new Vector3(30f, 30f, 4f)));
            gate.challengeParkour = challenge;
            // Every gate gets the same 10 for timerToNext.
            gate.timerToNext = 10f;
            gate.isStartTrigger = i == 0;
            gate.isAlmostEndTrigger = i == 2;
            gate.isEndTrigger = i == 3;
            // Both effects are children of their gate, so they move and toggle with it.
            gate.pSGate = Particles(gates[i] + "Effect", gate.transform).gameObject;
            gate.pSPassed = Particles(gates[i] + "PassedEffect", gate.transform).gameObject;
            challenge.triggers.Add(gate);
        }

        // The follower is added to this same object, and its position is set after creation, at z
        // 3100.
        var streamPs = Particles("AirStream", root);
        var streamMain = streamPs.main;
        streamMain.playOnAwake = true;
        var stream = Add<BezierSolution.ParticlesFollowBezier>(streamPs.gameObject);
        stream.transform.position = new Vector3(0f, 60f, 3100f);
        stream.spline = Spline("AirStreamSpline", root, new Vector3(0f, 60f, 3100f), new Vector3(0f, 70f, 3150f), new Vector3(0f, 60f, 3200f));
        // The enabler holds the follower it controls.
        Add<ParticleFollowEnabler>(stream.gameObject).particleFollow = stream;

        // Portals: each zone shows its group; with no zone held, every group shows.
        var portals = Add<PortalManager>(Object("Portals", root));
        // Starts empty and non-null.
        portals.PortalsCurrentlyShown = new List<GameObject>();
        // The groups stand at x -20 and x 20, both at z 3275 and parented under the manager.
        var groupA = Object("PortalGroupA", portals.transform, new Vector3(-20f, 60f, 3275f));
        var groupB = Object("PortalGroupB", portals.transform, new Vector3(20f, 60f, 3275f));
        // Zone A covers z 3200..3250 and zone B covers 3250..3300, so the two meet with no gap.
        Add<ManualPortalsTrigger>(AirZone("PortalZoneA", portals.transform, 3200f, 50f)).ContainersToShow = new List<GameObject> { groupA };
        Add<ManualPortalsTrigger>(AirZone("PortalZoneB", portals.transform, 3250f, 50f)).ContainersToShow = new List<GameObject> { groupB };

        // The slowing paths end inside the next zone: the window path in the upwind, the end path in EndDemo.
        Add<ForcePathWindowIntro>(AirZone("WindowIntroPath", root, 3300f, 10f)).spline =
            Spline("WindowIntroSpline", root, new Vector3(0f, 60f, 3300f), new Vector3(0f, 60f, 3405f));
        // The window path's spline ends at 3405, 5 into this upwind zone (z 3400..3500). The
        // upwind's strength is scaled by 0.25.
        Add<EndDemoUpwind>(AirZone("EndDemoUpwind", root, 3400f, 100f)).strengthMult = 0.25f;
        // Height 400 makes the zone y 0..400 at z 3500..3510. Its spline ends at 3605, inside
        // EndDemo (z 3600..3610).
        Add<ForcePathWithEndSlow>(AirZone("EndSlowPath", root, 3500f, 10f, 400f)).spline =
            Spline("EndSlowSpline", root, new Vector3(0f, 60f, 3500f), new Vector3(0f, 60f, 3605f));

        var end = Add<EndDemoTrigger>(AirZone("EndDemo", root, 3600f, 10f, 400f));
        // The camera is placed 40 to the side and 20 above the flight line, at z 3560, ahead of
        // the EndDemo zone.
        end.endVCam = MainMenuScene.Vcam("VcamEnd", root, new Vector3(40f, 80f, 3560f), new Vector3(0f, 60f, 3620f), -1);
        // teleportationPos takes the GameObject itself, 40 past the EndDemo zone.
        end.teleportationPos = Object("EndDemoContinue", root, new Vector3(0f, 60f, 3650f));
        // BuildCredits takes no root; its canvas is made without a parent.
        BuildCredits();

        // The preload zone (z 3700..3710) and SwitchWorld name the same scene. The white-screen
        // zone follows at 3800..3810 and holds the player at z 3820.
        Add<PreloadWorld>(AirZone("PreloadWorld02", root, 3700f, 10f, 400f)).sceneToLoad = "World02";
        var switchWorld = Add<SwitchWorld>(Object("SwitchWorld", root));
        switchWorld.sceneToLoad = "World02";
        var white = Add<TempWhiteScreen>(AirZone("WhiteScreen", root, 3800f, 10f, 400f));
        white.posToKeepPlayer = Object("WhiteScreenHold", root, new Vector3(0f, 60f, 3820f)).transform;
        // The white screen gets the SwitchWorld component built just above.
        white.switchWorld = switchWorld;
    }

    // The end-of-demo credits (kept after the world switch): Jump keeps playing, Reset quits.
    static void BuildCredits()
    {
        // A null parent makes the canvas a top-level object, outside root.
        var canvas = Ui("EndDemoCanvas", null);
        // Sorting order 50 draws this canvas above canvases with lower orders.
        Add<Canvas>(canvas).sortingOrder = 50;
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        // The credit component lives on the canvas, and its canvas group holds the title, labels
        // and button.
        var credit = Add<EndDemoCredit>(canvas);
        credit.cG = Group("EndDemoCredits", canvas.transform);
        Text("EndDemoTitle", credit.cG.transform, "Thanks for playing the demo!");
        // Labels the game translates (LangueDictionnary keys): Jump keeps playing, Reset quits.
        foreach (var (name, label) in new[] { ("EndDemoKeepPlaying", "Keep Playing"), ("EndDemoQuit", "Quit") })
        {
            var text = Text(name, credit.cG.transform, label);
            // Each label's TextLangueCheck points at the label's own text.
            Add<TextLangueCheck>(text.gameObject).TextToReplace = text;
        }
        // Clicking the button runs the credit component's OpenSteamURL.
        Button("StoreButton", credit.cG.transform, "Store page", credit.OpenSteamURL);
    }

    // A checkpoint box 60x40x40 from z with its respawn spot facing +Z.
    static void Checkpoint(string name, Transform root, float z)
    {
        // Worked example: z 600 gives a box at z 600..640 and y 0..40 on layer 2, parented to the
        // checkpoint, with its spot at (0, 2, 620). The spot is parented to root, not to the
        // checkpoint.
        var cp = Add<Checkpoint>(Object(name, root, new Vector3(0f, 20f, z + 20f)));
        cp.checkpointBounds = new List<BoxCollider> { Box(name + "Bounds", cp.transform, new Vector3(0f, 20f, z + 20f), new Vector3(60f, 40f, 40f), true, 2) };
        cp.checkpointTr = Object(name + "Spot", root, new Vector3(0f, 2f, z + 20f)).transform;
    }

    /// <summary>
    /// The zone spans y 0..100 and z..z+10, so z 150 covers 150..160. text is the keyboard message,
    /// and padText, which carries sprite tags, is the controller message.
    /// </summary>
    static void Tuto(string name, Transform root, float z, string text, string padText)
    {
        var tuto = Add<TutoTrigger>(Zone(name, root, new Vector3(0f, 50f, z + 5f), new Vector3(60f, 100f, 10f)));
        tuto.tutoMessage = text;
        tuto.tutoMessageController = padText;
        // Each tutorial gets its own empty sprite asset named after it.
        tuto.imageToShow = new TMP_SpriteAsset { name = name + "Sprites" };
    }

    // A note spot: a trigger 20 wide with the message, name and upvotes on a world-space canvas.
    static NoteManagerV2 Note(string name, Transform root, Vector3 position)
    {
        // The note's canvas is its child and the holder is the canvas's child. The message and
        // name texts start empty and the upvote text starts at "0".
        var note = Add<NoteManagerV2>(Zone(name, root, position, new Vector3(20f, 10f, 20f)));
        var canvas = Ui(name + "Canvas", note.transform);
        Add<Canvas>(canvas);
        note.noteHolder = Ui(name + "Holder", canvas.transform);
        note.messageText = Text(name + "Message", note.noteHolder.transform, "");
        note.nameText = Text(name + "Name", note.noteHolder.transform, "");
        note.upvoteText = Text(name + "Upvotes", note.noteHolder.transform, "0");
        return note;
    }

    // An air zone 60 wide, y 0..height, from z over length.
    static GameObject AirZone(string name, Transform parent, float z, float length, float height = 120f)
        => Zone(name, parent, new Vector3(0f, height / 2f, z + length / 2f), new Vector3(60f, height, length));

    // A trigger that runs an action when the player enters it, once (GeneralTrigger).
    static GeneralTrigger Trigger(string name, Transform root, Vector3 center, Vector3 size, UnityAction action)
    {
        var trigger = Add<GeneralTrigger>(Zone(name, root, center, size));
        // A new event replaces whatever the component held, so the action is its only listener.
        trigger.triggerEvent = new UnityEvent();
        trigger.triggerEvent.AddListener(action);
        return trigger;
    }
}
