/*
 * Plays through the course's zones and checks what the tutorial and title displays show and for
 * how long, the switch to and from the CinematicLocation state, and the cameras of the intro after
 * the paper is validated. RollInto places the ball one unit past a zone's entrance at 5 along z,
 * so each zone is entered at once. The pad test checks the sprite text, and that a tutorial
 * already shown does not show again.
 */
using Cinemachine;
using UnityEngine;
using Xunit;

/// <summary>Tutorial messages, location titles, the landmark turn and the intro's cameras.</summary>
public class TutorialTests : Play
{
    /// <summary>Rolls the ball over the entrance, at z, of a zone of the course.</summary>
    static void RollInto(float z) => Place(new Vector3(0, 1, z + 1), new Vector3(0, 0, 5));

    [Fact]
    public void TutorialsTitlesAndIntro()
    {
        StartPlaying();
        // The ball is placed at z 151 and reaches the jump tutorial, whose keyboard text appears
        // within 0.7 s and is gone after 7 more seconds.
        RollInto(150);
        Run("wait 0.7");
        Assert.Contains("text: Press Space to Jump", Screen());
        Run("wait 7");
        Assert.DoesNotContain("Press Space to Jump", Screen());

        RollInto(200);
        Run("wait 0.7");
        // The location title holds the game in CinematicLocation until it goes, after about 4 s.
        Assert.Contains("text: Paper Valley", Screen());
        Assert.Contains("state: CinematicLocation", Screen());
        Run("wait 4");
        Assert.DoesNotContain("Paper Valley", Screen());
        Assert.Contains("state: Playing", Screen());
        Assert.Empty(Errors);
    }

    [Fact]
    public void APadGetsThePadTextAndATutorialShowsOnce()
    {
        StartPlaying();
        Run("controller joystick");
        RollInto(150);
        Run("wait 0.7");
        var bottom = TutorielDisplayManager.Instance.bottomMessage;
        Assert.Contains("text: Press <sprite name=BottomButtonPress> to Jump", Screen());
        // A pad gets the text with the button sprite and the sprite asset that draws it.
        Assert.Equal("TutoJumpSprites", bottom.spriteAsset.name);

        // Entering the same zone again after the first message ended must not show it again.
        Run("wait 8");
        RollInto(150);
        Run("wait 0.7");
        Assert.DoesNotContain("to Jump", Screen());
    }

    [Fact]
    public void ALandmarkTurnsThePlaneCameraToItThenHandsBack()
    {
        StartPlaying();
        RollInto(250);
        Run("wait 2.5");
        var vcam = Player.vcamPlane;
        Vector3 toLandmark = Find("Landmark").transform.position - Player.transform.position;
        toLandmark.y = 0;
        // The flattened direction to the landmark gives the signed yaw from world forward, checked
        // to whole degrees against the camera's X axis.
        Assert.Equal(Vector3.SignedAngle(Vector3.forward, toLandmark, Vector3.up), vcam.m_XAxis.Value, 0);
        Assert.False(vcam.m_RecenterToTargetHeading.m_enabled, "recentering waits for the turn");
        Assert.Contains("state: CinematicLocation", Screen());
        Assert.Contains("text: The Old Tower", Screen());

        Run("wait 3");
        Assert.True(vcam.m_RecenterToTargetHeading.m_enabled);
        Assert.Contains("state: Playing", Screen());
    }

    [Fact]
    public void TheIntroDollyRunsThenHandsTheBallBack()
    {
        // Types and validates a message, then gives the intro 5 s to reach its first dolly camera.
        Run("click Play", "wait 3", "type Hi", "click Validate", "wait 5");
        var intro = IntroManager.Instance;
        Assert.Contains("camera: VcamIntro01", Screen());
        float along = intro.VcamIntro01.GetCinemachineComponent<CinemachineTrackedDolly>().m_PathPosition;
        // Midway through the dolly shot the path position must lie between 0.3 and 0.7.
        Assert.InRange(along, 0.3f, 0.7f);
        Assert.Equal(RigidbodyConstraints.FreezeAll, Player.rb.constraints);

        Run("wait 6");
        Assert.Contains("camera: VcamIntro02", Screen());
        Assert.True(intro.ballAnim.enabled, "the ball's animation carries the player");

        Run("wait 2");
        Assert.Contains("camera: CM FreeLookBall", Screen());
        var bands = CinematicBandsManager.Instance.cG;
        // Right after the handover the cinematic bands are partly faded; they reach 0 two seconds
        // later.
        Assert.InRange(bands.alpha, 0.01f, 0.99f);
        Run("wait 2");
        Assert.Equal(0f, bands.alpha);
    }
}
