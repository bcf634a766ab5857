/*
 * Walks from the title screen to play: the title with its intro music and a frozen player, the
 * paper with its 140-character counter, then the written message and the launch. Screen() is read
 * as text lines such as "button:", "camera:" and "state:", and the checks look for those lines.
 * The other tests check that empty input is refused by both the Return key and the Validate
 * button, and that a pad writes with the on-screen keyboard, which gives up focus when the mouse
 * is back.
 */
using Microsoft.MixedReality.Toolkit.Experimental.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class TitleTests : Play
{
    [Fact]
    public void TitleAndMessageWriting()
    {
        Run("wait 1");
        string title = Screen();
        Assert.Contains("button: Play", title);
        Assert.Contains("camera: VcamMenu", title);
        Assert.Contains("state: Menuing", title);
        // All constraints are frozen while on the title, so the ball cannot move until the game
        // starts.
        Assert.Equal(RigidbodyConstraints.FreezeAll, Player.rb.constraints);
        var music = SoundManager.Instance.musicAssLow;
        Assert.Equal("IntroMusic", music.clip.name);
        Assert.True(music.isPlaying);

        Run("click Play", "wait 3");
        string writing = Screen();
        Assert.Contains("camera: VcamPaper", writing);
        Assert.Contains("button: Validate", writing);
        Assert.DoesNotContain("button: Play", writing);
        // The counter shows the characters typed out of 140, starting at 0/140.
        Assert.Contains("text: 0/140", writing);
        // With the mouse the on-screen keyboard stays hidden.
        Assert.False(NonNativeKeyboard.Instance.gameObject.activeSelf);

        Run("type Hello", "click Validate", "wait 1");
        string started = Screen();
        Assert.Contains("cursor: Locked, hidden", started);
        Assert.Contains("state: Playing", started);
        Assert.DoesNotContain("button: Validate", started);
        Assert.Equal("Hello", MessageSystem.Instance.myOwnMessage);
        // The name only comes back from the cloud entry the save wrote.
        Assert.StartsWith("Player", MessageSystem.Instance.playerName);

        // After 13 more seconds the intro has handed the ball back: it is a ball, launched past z
        // 10, with no constraints.
        Run("wait 13");
        Assert.Equal(PlayerState.playerTransformationState.Ball, PlayerState.Instance.currentState);
        Assert.True(Player.rb.position.z > 10f, "launched forward from the launch point");
        Assert.Equal(RigidbodyConstraints.None, Player.rb.constraints);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData("key Return")]
    [InlineData("click Validate")]
    public void AnEmptyPaperIsRefused(string validate)
    {
        // Runs once for the Return key and once for the Validate button, so the same refusal is
        // checked for both.
        Run("click Play", "wait 3", validate, "wait 1");
        Assert.Contains("button: Validate", Screen());
        Assert.Contains("state: Menuing", Screen());
        Assert.Null(MessageSystem.Instance.myOwnMessage);

        // This typed input must still leave the game in Menuing, so it is refused just as an empty
        // paper.
        Run("type a\\b", validate, "wait 1");
        Assert.Contains("state: Menuing", Screen());

        Run("type Hi", validate, "wait 1");
        Assert.Contains("state: Playing", Screen());
        Assert.Equal("Hi", MessageSystem.Instance.myOwnMessage);
    }

    [Fact]
    public void APadWritesWithTheOnScreenKeyboard()
    {
        Run("controller joystick", "click Play", "wait 1");
        var keyboard = NonNativeKeyboard.Instance;
        Assert.True(keyboard.gameObject.activeInHierarchy);
        // With a pad the keyboard's first key takes the selection, so the pad can move over the
        // keys.
        Assert.Same(keyboard.firstSelected, EventSystem.current.currentSelectedGameObject);

        Run("click KeyboardKeyA", "click KeyboardSpace", "click KeyboardKeyA");
        // Key, space, key gives "a a", which the counter shows as 3/140.
        Assert.Equal("a a", DemoStarter.Instance.paperInput.text);
        Assert.Contains("text: 3/140", Screen());

        // Back on the mouse the keyboard goes and the paper takes the focus.
        Run("controller mouse", "frames 1");
        Assert.False(keyboard.gameObject.activeInHierarchy);
        Assert.Same(DemoStarter.Instance.paperInput.gameObject, EventSystem.current.currentSelectedGameObject);

        // The keyboard's Enter key validates the paper like the Validate button does.
        Run("controller joystick", "frames 1", "click KeyboardEnter", "wait 1");
        Assert.Contains("state: Playing", Screen());
        Assert.Equal("a a", MessageSystem.Instance.myOwnMessage);
    }
}
