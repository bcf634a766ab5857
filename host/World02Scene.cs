// "World02": the second world, loaded additively by PreloadWorld. Its SceneData waits for the switch
// (GameManager.onNewSceneLoaded): then its content holder turns on, SceneTransitionManager moves its root so
// World02Start lands on the old world's SceneEnd (MainMenu: (0,0,3900)), blends light, fog, volume and effects
// in, and removes the old world's root. Authored at x 10000 so it overlaps nothing before the move.
//
// object (local to World02Start)      position after the move (from MainMenu's SceneEnd (0,0,3900))
// World02Start                        (0,0,3900)
// World02Ground                       z 3700..5900, y 0 (under the old world's switch zone)
// World02OutOfBound, World02Respawn   y -70..-50; respawn (0,3,3920) (Reset Level too, once World02 is on)
// Checkpoint04, Checkpoint04Spot      z 3950..3990; spot (0,2,3970)
// Note04                              (0,5,4100)
// World02End                          (0,0,5900)
using System.Collections.Generic;
using UnityEngine;
using static SceneBuilder;

public static class World02Scene
{
    public static void Build()
    {
        var origin = new Vector3(10000f, 0f, 0f);
        var dataGo = Object("World02SceneData", null, origin);
        var data = Add<SceneData>(dataGo);
        var sun = Add<Light>(Object("World02Sun", dataGo.transform));
        sun.transform.rotation = Quaternion.Euler(35f, 120f, 0f);
        sun.intensity = 1.4f;
        sun.color = new Color(1f, 0.85f, 0.7f);
        sun.shadowStrength = 0.8f;
        Add<PI.NGSS.NGSS_Directional>(sun.gameObject);

        var root = Object("World02Root", null, origin);
        Add<SceneRoot>(root);
        // The content stays off until the switch turns it on (SceneSmoothEnabler.LoadTheScene).
        var content = Object("World02Content", root.transform, origin);
        content.SetActive(false);
        var sse = Add<SceneSmoothEnabler>(Object("World02SmoothEnabler", dataGo.transform));
        sse.holders = new List<GameObject> { content };

        data.sceneProfile = SharedProfile("World02Profile");
        data.camGO = MainMenuScene.CameraTemplate("World02CameraTemplate", dataGo.transform, 4000f, 120f, 20f, true);
        // Its FSR replaces the main camera's, which TransitionScene destroys.
        data.postLists = new List<Object> { data.camGO.GetComponent<PaintPostProcess>(), data.camGO.GetComponent<PostProcessHeightFog>(), Add<FidelityFX.FSR3.Fsr3UpscalerImageEffect>(data.camGO) };
        data.light = sun;
        data.skyColor = new Color(0.9f, 0.7f, 0.55f);
        data.equatorColor = new Color(0.8f, 0.65f, 0.5f);
        data.groundColor = new Color(0.45f, 0.35f, 0.25f);
        data.useFog = true;
        data.fogStart = 50f;
        data.fogEnd = 900f;
        data.fogColor = new Color(0.95f, 0.8f, 0.6f);
        data.shadowDrawDistance = 250f;
        data.RTCamSize = 30f;
        data.RTCamAddSize = 120f;
        data.sceneRoot = root;
        data.sceneDataHolder = dataGo;
        data.skybox = Material("World02Sky");
        data.playerBallMat = Material("World02PlayerBall");
        data.playerPlaneMat = PlanePaperMaterial("World02PlayerPlane");
        data.effectsToBall = new List<ParticleSystem> { Particles("World02BallEffect", content.transform) };
        data.effectsToPlane = new List<ParticleSystem> { Particles("World02PlaneEffect", content.transform) };
        data.groundToBall = new List<ParticleSystem> { Particles("World02BallGroundEffect", content.transform) };
        data.groundToPlane = new List<ParticleSystem> { Particles("World02PlaneGroundEffect", content.transform) };
        data.sSE = sse;

        var t = content.transform;
        data.sceneStart = Object("World02Start", root.transform, origin).transform;
        data.sceneEnd = Object("World02End", root.transform, origin + new Vector3(0f, 0f, 2000f)).transform;
        data.posPlayer = Object("World02PlayerStart", t, origin + new Vector3(0f, 60f, 20f)).transform;
        // The ground starts 200 before World02Start, under the old world's switch zone, where the player is let go.
        var ground = Ground("World02Ground", t, origin.x, 200f, -200f, 2000f);
        Add<MeshRenderer>(ground.gameObject).sharedMaterial = SharedMaterial("Sand");
        var outOfBound = Add<OutOfBoundPlayer>(Zone("World02OutOfBound", t, origin + new Vector3(0f, -60f, 900f), new Vector3(2000f, 20f, 4000f)));
        outOfBound.replacePos = Object("World02Respawn", t, origin + new Vector3(0f, 3f, 20f)).transform;

        Add<CheckpointManager>(Object("World02CheckpointManager", t)).checkpoints = new List<Checkpoint>();
        var cp = Add<Checkpoint>(Object("Checkpoint04", t, origin + new Vector3(0f, 20f, 70f)));
        cp.checkpointBounds = new List<BoxCollider> { Box("Checkpoint04Bounds", cp.transform, origin + new Vector3(0f, 20f, 70f), new Vector3(60f, 40f, 40f), true, 2) };
        cp.checkpointTr = Object("Checkpoint04Spot", t, origin + new Vector3(0f, 2f, 70f)).transform;

        var note = Add<NoteManagerV2>(Zone("Note04", t, origin + new Vector3(0f, 5f, 200f), new Vector3(20f, 10f, 20f)));
        var canvas = Ui("Note04Canvas", note.transform);
        Add<Canvas>(canvas);
        note.noteHolder = Ui("Note04Holder", canvas.transform);
        note.messageText = Text("Note04Message", note.noteHolder.transform, "");
        note.nameText = Text("Note04Name", note.noteHolder.transform, "");
        note.upvoteText = Text("Note04Upvotes", note.noteHolder.transform, "0");
        data.noteRewardsInScene = new List<NoteManagerV2> { note };
    }
}
