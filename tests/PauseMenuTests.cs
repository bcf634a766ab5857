/*
 * Checks the pause menu and the main menu through Play's commands and the text Screen returns.
 * Start opens the pause menu: it freezes time, frees the cursor, shows the cinematic bands and
 * raises the MusicEffect mixer value. Cancel or Start close it and undo each of these. Other tests
 * check when a pause is refused, the order in which Cancel closes options and menu, pad selection,
 * the credits' delay, reset, quit and the cursor lock on focus.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class PauseMenuTests : Play
{
    /// <summary>
    /// Reads the master mixer's exposed MusicEffect value, which must be above 0 while paused and 0
    /// while playing.
    /// </summary>
    static float MusicEffect()
    {
        SoundManager.Instance._MasterMixer.GetFloat("MusicEffect", out float value);
        return value;
    }

    [Fact]
    public void PauseMenu()
    {
        StartPlaying();
        var bands = CinematicBandsManager.Instance;
        Run("press Start");
        string paused = Screen();
        Assert.Contains("state: Menuing", paused);
        // The trailing newline keeps timeScale 0 from matching a longer value such as 0.65.
        Assert.Contains("timeScale: 0\n", paused);
        Assert.Contains("cursor: None, visible", paused);
        Assert.Contains("button: Reset", paused);
        Assert.Contains("button: Upgrades", paused);
        Assert.DoesNotContain("button: Credits", paused);
        Assert.Equal(1f, bands.cG.alpha);
        Assert.True(bands.rectTop.sizeDelta.y > 0f);
        Assert.True(MusicEffect() > 0f);

        Run("press Cancel");
        string playing = Screen();
        Assert.Contains("state: Playing", playing);
        Assert.Contains("timeScale: 1\n", playing);
        Assert.Contains("cursor: Locked, hidden", playing);
        Assert.DoesNotContain("button: Reset", playing);
        Assert.Equal(0f, bands.cG.alpha);
        Assert.Equal(0f, MusicEffect());

        // Cancel does not open it; Start closes it as well.
        Run("press Cancel");
        Assert.Contains("state: Playing", Screen());
        Run("press Start", "press Start");
        Assert.Contains("state: Playing", Screen());
        Assert.Contains("timeScale: 1\n", Screen());
        Assert.Empty(Errors);
    }

    [Fact]
    public void ThePauseIsRefusedOnTheTitleWhileTimeIsSlowedAndWhenItCantPause()
    {
        // Start pressed on the title, two seconds after Play, opens no pause menu and does not
        // bring back the title's Play button.
        Run("click Play", "wait 2", "press Start");
        Assert.DoesNotContain("button: Reset", Screen());
        Assert.DoesNotContain("button: Play", Screen());

        Run("type Hi", "click Validate", "wait 14");
        SlowmoManager.Instance.DirectSlowTheGame(0.5f);
        Run("press Start");
        Assert.Contains("state: Playing", Screen());
        Assert.DoesNotContain("button: Reset", Screen());
        Run("press Cancel");
        Assert.Equal(0.5f, Time.timeScale, 3); // nothing to close, the slow motion holds

        SlowmoManager.Instance.ResumeTheGame();
        // CantPause is written straight into GameState, so the refusal is tested without reaching
        // that state in play.
        GameState.Instance.currentState = GameState.gameState.CantPause;
        Run("press Start");
        Assert.DoesNotContain("button: Reset", Screen());
        Assert.Contains("timeScale: 1\n", Screen());
    }

    [Fact]
    public void CancelClosesTheOptionsBeforeTheMenu()
    {
        StartPlaying();
        Run("press Start", "click Options");
        string options = Screen();
        Assert.Contains("text: Quality", options);
        Assert.Contains("button: Return", options);
        Assert.DoesNotContain("button: Reset", options);

        Run("press Cancel");
        string menu = Screen();
        Assert.DoesNotContain("text: Quality", menu);
        Assert.Contains("button: Reset", menu);
        Assert.Contains("state: Menuing", menu);

        // Return from the options goes back to the pause menu just as Cancel does, so a single
        // Cancel afterwards resumes play.
        Run("click Options", "click Return");
        Assert.Contains("button: Reset", Screen());
        Run("press Cancel");
        Assert.Contains("state: Playing", Screen());
    }

    [Fact]
    public void APadMovesTheSelectionThroughTheMenus()
    {
        Run("wait 1", "controller joystick");
        var menu = MainMenuManager.Instance;
        Assert.Same(menu.firstSelectable, EventSystem.current.currentSelectedGameObject);

        Run("click Options");
        Assert.Same(menu.firstSelectableOption, EventSystem.current.currentSelectedGameObject);
        Run("click Return");
        Assert.Same(menu.firstSelectableOptionAfterOption, EventSystem.current.currentSelectedGameObject);

        Run("controller mouse");
        Assert.Null(EventSystem.current.currentSelectedGameObject);
    }

    [Fact]
    public void CreditsCloseOnAnyKeyOnlyAfterTheDelay()
    {
        Run("wait 1", "click Credits");
        Assert.Contains("text: Thanks for playing", Screen());
        // Space at 0.3 s is ignored, and by 0.6 s a Jump press closes the credits, so the delay
        // ends somewhere in between.
        Run("key Space", "wait 0.3");
        Assert.Contains("text: Thanks for playing", Screen());

        Run("wait 0.3", "press Jump");
        Assert.DoesNotContain("text: Thanks for playing", Screen());
    }

    [Fact]
    public void ResetLevelPutsThePlayerBack()
    {
        StartPlaying();
        Place(new Vector3(0f, 1f, 300f), Vector3.zero);
        Run("wait 0.5", "press Start", "click Reset", "frames 2");
        var respawn = Find("OutOfBoundRespawn").transform.position;
        // The message shows the actual position when the player ends more than 1 unit from the
        // respawn point.
        Assert.True(Vector3.Distance(respawn, Player.rb.position) < 1f, "at " + Player.rb.position);
        Assert.Equal(PlayerState.playerTransformationState.Ball, PlayerState.Instance.currentState);
        Assert.Contains("state: Playing", Screen());
        Assert.Contains("timeScale: 1\n", Screen());
    }

    [Fact]
    public void QuitQuitsAfterHalfASecondEvenWhilePaused()
    {
        StartPlaying();
        Run("press Start", "click Quit", "wait 0.4");
        // Quit is pressed while paused at time scale 0, yet Engine.Quit turns true between 0.4 and
        // 0.6 s. The half-second is therefore counted in time that a zero time scale does not
        // stop.
        Assert.False(Engine.Quit);
        Run("wait 0.2");
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void FocusRegainedRelocksTheCursorOnlyWhilePlaying()
    {
        Cursor.lockState = CursorLockMode.Locked;
        // Before play starts, regaining focus leaves the cursor unlocked even though it was locked
        // before losing focus.
        Run("focus off", "focus on");
        Assert.Equal(CursorLockMode.None, Cursor.lockState);

        StartPlaying();
        Run("focus off");
        Cursor.lockState = CursorLockMode.None;
        Run("focus on");
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // In the Message state the cursor also stays free, so of the states tried only Playing
        // relocks it.
        GameState.Instance.currentState = GameState.gameState.Message;
        Cursor.lockState = CursorLockMode.None;
        Run("focus off", "focus on");
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }
}
