/*
 * Covers which checkpoint is remembered and how the player is put back: out of bounds as a plane,
 * drowning behind a fade, and drowning before any checkpoint. LastCheckpoint asks
 * CheckpointManager each time, and Near counts anything within 3 units of a named object as
 * arrived.
 */
using UnityEngine;
using Xunit;

public class CheckpointTests : Play
{
    static Transform LastCheckpoint => CheckpointManager.Instance.GetLastCheckpoint();
    static PPTransitionManager Fade => PPTransitionManager.Instance;

    static bool Near(string spot) => Vector3.Distance(Player.rb.position, Find(spot).transform.position) < 3f;

    [Fact]
    public void CheckpointsAndRespawn()
    {
        StartPlaying();
        Place(new Vector3(0f, 1f, 95f), Vector3.zero);
        // Rolls forward from z 95 through the first checkpoint box.
        Run("hold VerticalMovement 1", "wait 1.5", "release VerticalMovement");
        Assert.Equal("Checkpoint01Spot", LastCheckpoint.name);

        // Out of bounds as a plane: back at the respawn spot as a ball.
        Run("press Transform", "wait 0.3");
        Assert.Equal(PlayerState.playerTransformationState.Plane, PlayerState.Instance.currentState);
        // Below the ground at z 1225 and falling, the plane is out of bounds.
        Place(new Vector3(0f, -30f, 1225f), new Vector3(0f, -30f, 0f));
        Run("wait 1");
        Assert.Contains("player: Ball", Screen());
        Assert.True(Near("OutOfBoundRespawn"), "put back at the respawn spot");

        // Drowning: the screen fades out, the player comes back at the checkpoint, it fades in.
        Place(new Vector3(0f, 1f, 750f), Vector3.zero);
        // WaitFor polls up to 5 s; a value under 1 means the fade-out has begun, while the camera
        // brain is off.
        Assert.True(WaitFor(() => Fade.transitionValue < 1f, 5f), "the fade starts");
        Assert.False(CameraManager.Instance.brain.enabled);
        Assert.True(Player.rb.position.z > 700f, "still in the water while the screen fades out");
        Assert.True(WaitFor(() => Near("Checkpoint01Spot"), 1f), "respawned at the checkpoint");
        Assert.True(CameraManager.Instance.brain.enabled);
        // The brain is back on after the respawn, while the transition object still shows.
        Assert.True(Fade.transitionGO.activeSelf, "still fading in");
        Assert.True(WaitFor(() => Fade.transitionValue >= 1f && !Fade.transitionGO.activeSelf, 1f), "faded in");
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheLastCheckpointBoxEnteredIsKept()
    {
        StartPlaying();
        Assert.Equal("SceneStart", LastCheckpoint.name);
        Place(new Vector3(0f, 1f, 620f), Vector3.zero);
        Run("wait 0.2");
        Assert.Equal("Checkpoint02Spot", LastCheckpoint.name);
        Place(new Vector3(0f, 1f, 680f), Vector3.zero);
        Run("wait 0.2");
        // No box is entered at z 680, so checkpoint 02 stays.
        Assert.Equal("Checkpoint02Spot", LastCheckpoint.name);
        Place(new Vector3(0f, 1f, 120f), Vector3.zero);
        Run("wait 0.2");
        // Going back to z 120 picks checkpoint 01, so the last box entered wins, not the farthest.
        Assert.Equal("Checkpoint01Spot", LastCheckpoint.name);
    }

    [Fact]
    public void DrowningBeforeAnyCheckpointRespawnsAtTheSceneStartFacingItsHeading()
    {
        StartPlaying();
        // Facing +X gives the heading 90 the camera check expects.
        Find("SceneStart").transform.forward = Vector3.right;
        Place(new Vector3(0f, 1f, 750f), Vector3.zero);
        Assert.True(WaitFor(() => Near("SceneStart"), 6f), "respawned at the scene start");
        // GameOverManager turns the plane FreeLook (index 0) from about 180 to the heading; its recentring
        // toward the player moves it a little the same frame.
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(CameraManager.Instance.VcamPlane.m_XAxis.Value, 90f)) < 20f, "turned to the spot's heading");
    }
}
