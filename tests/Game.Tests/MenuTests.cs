/*
 * Checks the main menu, the options tabs, saved preferences, screen settings, key rebinding and
 * the services that persist across scene loads. Each test drives the host with typed commands
 * through Run ("click", "slide", "send", "axis" and key or wait counts), then reads the scene
 * through Shown, At and component fields. Restart reloads from saved PlayerPrefs, which is what
 * the after-a-restart assertions depend on. StartGame and BackToMenu move between the game and the
 * menu, so the persistence checks see a freshly loaded menu. Several tests rely on the defaults
 * the GameManager writes on its first run, such as digging highlight, music and effects being on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 6: the main menu and its options, and the persistent services, driven by typed commands.
public class MenuTests : HostTest
{
    /// <summary>
    /// Path prefixes for the controls, audio and video tabs. Row names such as "Up/Key" are
    /// appended to them.
    /// </summary>
    const string Controls = "/UI Scripts/OptionsPanel/ControlsTab/";
    const string Audio = "/UI Scripts/OptionsPanel/AudioTab/";
    const string Video = "/UI Scripts/OptionsPanel/VideoTab/";

    static GameObject At(string path)
    {
        // Split with a count of 2 separates the root name from the rest. For example, "/UI
        // Scripts/OptionsPanel/VideoTab/Apply" gives "UI Scripts" and
        // "OptionsPanel/VideoTab/Apply". GameObject.Find only returns active objects, but
        // Transform.Find below the root also reaches inactive children such as a hidden panel.
        string[] parts = path.Trim('/').Split('/', 2);
        return GameObject.Find(parts[0]).transform.Find(parts[1]).gameObject;
    }

    static bool Interactable(string path)
    {
        return At(path).GetComponent<Button>().interactable;
    }

    // Pauses the game with the default key and goes back to the main menu.
    void BackToMenu()
    {
        // Wait, press P to pause, click Main menu, then let the menu scene load over the next two
        // runs.
        Run("30", "1 P", "1", "click /GameMenu/PausePanel/Main menu", "1", "1");
    }

    // A row's Change button, then a key press after ChangeKey's short delay.
    void Rebind(string row, string key)
    {
        // Clicks the row's Change button, waits five steps, presses the key for one step, then
        // runs one more step so the new binding is shown.
        Run("click " + Controls + row + "/Button", "5", "1 " + key, "1");
    }

    static Vector3 Player()
    {
        // Looked up by name on each call, because a scene load replaces the player object.
        return GameObject.Find("player").transform.position;
    }

    [Fact]
    public void A1_MenuStart_ShowsBindingsResolutionAndWindowedStatusAfterASecond()
    {
        Run("1");
        Assert.Equal("W", Shown(Controls + "Up/Key"));
        Assert.Equal("S", Shown(Controls + "Down/Key"));
        Assert.Equal("A", Shown(Controls + "Left/Key"));
        Assert.Equal("D", Shown(Controls + "Right/Key"));
        Assert.Equal("Mouse0", Shown(Controls + "Skill 1/Key"));
        Assert.Equal("E", Shown(Controls + "Use/Key"));
        Assert.Equal("P", Shown(Controls + "Pause/Key"));
        // The video tab starts at 1280 x 720, with both Apply and Higher disabled.
        Assert.Equal("1280 x 720", Shown(Video + "Resolution"));
        // The windowed status is still empty after one step. It only reads YES after the further
        // 60 steps below.
        Assert.Equal("", Shown(Video + "Windowed/Value"));
        Assert.False(GameManager.optionsOpen);
        Assert.Equal(2, QualitySettings.antiAliasing);
        Assert.False(Interactable(Video + "Apply"));
        Assert.False(Interactable(Video + "Higher"));

        Run("60");
        Assert.Equal("YES", Shown(Video + "Windowed/Value"));
        Assert.Equal("YES", Shown(Video + "Borders/Value"));
    }

    [Fact]
    public void A2_A3_A17_NewGameCentresTheDifficultyPanelAndADifficultyStartsTheGame()
    {
        Run("1");
        RectTransform panel = (RectTransform)At("/UI Scripts/Difficulty").transform;
        // The Difficulty panel is pushed off centre first, so the zero offsets after New game show
        // that the click re-centred it.
        panel.offsetMin = new Vector2(-40f, 10f);
        panel.offsetMax = new Vector2(30f, -20f);

        Run("click /UI Scripts/New game");
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(Vector2.zero, panel.offsetMin);
        Assert.Equal(Vector2.zero, panel.offsetMax);

        // Non-zero values are set before the click, so their reset to 0 and under one second shows
        // that starting a game clears them.
        GameManager.timesTeleported = 3;
        GameManager.instance.gameTimePassed = 50f;
        Take();
        Run("click /UI Scripts/Difficulty/Hard", "1");
        Assert.Contains("Loaded scene 1", Take());
        Assert.Equal(2, GameManager.gameDifficulty);
        Assert.Equal(0, GameManager.timesTeleported);
        Assert.True(GameManager.instance.gameTimePassed < 1f);
        // Anti-aliasing, 2 in the menu, is 0 once the game scene has loaded.
        Assert.Equal(0, QualitySettings.antiAliasing);
    }

    static void AssertOpenTab(string open)
    {
        foreach (string tab in new[] { "Game", "Video", "Audio", "Controls" })
        {
            // Only the open tab's button is non-interactable, and its OptionsTabToScreen animation
            // state is enabled.
            Assert.Equal(tab != open, Interactable("/UI Scripts/OptionsPanel/" + tab));
        }
        Assert.True(At("/UI Scripts/OptionsPanel/" + open + "Tab").GetComponent<Animation>()["OptionsTabToScreen"].enabled);
    }

    [Fact]
    public void A4_A5_OptionsOpenAndCloseAndTheTabsSwitch()
    {
        Animation panel = At("/UI Scripts/OptionsPanel").GetComponent<Animation>();
        Run("1", "click /UI Scripts/Options");
        Assert.True(GameManager.optionsOpen);
        Assert.True(panel["OptionsToScreen"].enabled);
        AssertOpenTab("Game");

        foreach (string tab in new[] { "Video", "Audio", "Controls" })
        {
            Run("click /UI Scripts/OptionsPanel/" + tab);
            AssertOpenTab(tab);
        }

        Run("click /UI Scripts/Options");
        Assert.False(GameManager.optionsOpen);
        Assert.True(panel["OptionsFromScreen"].enabled);
        // Closing the options returns the tabs to Game.
        AssertOpenTab("Game");

        // Opened before its first frame on a menu loaded later, the panel still slides in.
        StartGame("Normal", 60);
        // Options is clicked in the same run that finishes loading the menu, so the panel's
        // slide-in has to work on a menu that has not yet had its first frame.
        Run("30", "1 P", "1", "click /GameMenu/PausePanel/Main menu", "1", "click /UI Scripts/Options", "1");
        Assert.True(At("/UI Scripts/OptionsPanel").GetComponent<Animation>()["OptionsToScreen"].enabled);
    }

    [Fact]
    public void A6_DiggingHighlight_IsSavedAndShownAfterARestart()
    {
        // Digging highlight defaults to on, so a single click turns it off and saves 0.
        Run("1", "click /UI Scripts/OptionsPanel/GameTab/Digging highlight");
        Assert.False(GameManager.diggingHighlight);
        Assert.Equal(0, PlayerPrefs.GetInt("DiggingHighlight"));

        Restart();
        Run("1");
        Assert.False(GameManager.diggingHighlight);
        Assert.False(At("/UI Scripts/OptionsPanel/GameTab/Digging highlight").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void A7_SoundToggles_MuteAreSavedAndShownAfterARestart()
    {
        // Off after a volume change: at the next start the sliders' change events must not unmute.
        Run("1", "slide " + Audio + "Music volume 0.5", "slide " + Audio + "Effects volume 0.5");
        Run("click " + Audio + "Effects", "click " + Audio + "Music");
        // Both sources stay muted and their toggles stay off after the reload.
        Assert.True(GameManager.effectsAudioSource.mute);
        Assert.True(GameManager.musicAudioSource.mute);
        Assert.Equal(0, PlayerPrefs.GetInt("EffectsOn"));
        Assert.Equal(0, PlayerPrefs.GetInt("MusicOn"));

        Restart();
        Run("1");
        Assert.True(GameManager.effectsAudioSource.mute);
        Assert.True(GameManager.musicAudioSource.mute);
        Assert.False(At(Audio + "Effects").GetComponent<Toggle>().isOn);
        Assert.False(At(Audio + "Music").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void A8_VolumeSliders_SetVolumeUnmuteAndAreShownAfterARestart()
    {
        // Music is clicked off first, so the slider must unmute it and switch the toggle back on,
        // saving MusicOn as 1.
        Run("1", "click " + Audio + "Music");
        Run("slide " + Audio + "Music volume 0.4", "slide " + Audio + "Effects volume 0.25");
        Assert.Equal(0.4f, GameManager.musicAudioSource.volume);
        Assert.Equal(0.25f, GameManager.effectsAudioSource.volume);
        Assert.False(GameManager.musicAudioSource.mute);
        Assert.True(At(Audio + "Music").GetComponent<Toggle>().isOn);
        Assert.Equal(1, PlayerPrefs.GetInt("MusicOn"));
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("MusicVolume"));

        Restart();
        Run("1");
        Assert.Equal(0.4f, GameManager.musicAudioSource.volume);
        Assert.Equal(0.4f, At(Audio + "Music volume").GetComponent<Slider>().value);
        Assert.Equal(0.25f, At(Audio + "Effects volume").GetComponent<Slider>().value);
    }

    [Fact]
    public void A9_ResolutionArrows_StepTheShownSizeWithinTheDisplayModes()
    {
        // Higher goes from 1280 x 720 to 1920 x 1080, and a second press stays there. Stepping
        // only changes the shown size: Apply stays disabled and Screen.width stays 1280.
        Run("1", "send UI Scripts ChangeHigherResolution");
        Assert.Equal("1920 x 1080", Shown(Video + "Resolution"));
        Run("send UI Scripts ChangeHigherResolution");
        Assert.Equal("1920 x 1080", Shown(Video + "Resolution"));
        for (int i = 0; i < 4; i++)
            Run("send UI Scripts ChangeSmallerResolution");
        Assert.Equal("800 x 600", Shown(Video + "Resolution"));
        Assert.False(Interactable(Video + "Apply"));
        Assert.Equal(1280, Screen.width);
    }

    [Fact]
    public void A10_WindowedBordersAndApply_SetTheScreenSizeAndMode()
    {
        // The 61 steps pass the point where the windowed status is first shown, so the toggle
        // flips a set value. One Smaller step from 1280 x 720 gives 1024 x 768.
        Run("61", "send UI Scripts ChangeSmallerResolution", "send UI Scripts ToggleWindowedModeText");
        Assert.Equal("NO", Shown(Video + "Windowed/Value"));
        Assert.True(Interactable(Video + "Apply"));

        // Apply sets 1024 x 768 in full screen and disables Apply again until something changes.
        Run("send UI Scripts ApplyNewScreenSettings");
        Assert.Equal(1024, Screen.width);
        Assert.Equal(768, Screen.height);
        Assert.True(Screen.fullScreen);
        Assert.False(Interactable(Video + "Apply"));

        // Turning windowed back on and toggling borders off gives the Borderless mode, which is
        // not full screen.
        Run("send UI Scripts ToggleWindowedModeText", "send UI Scripts ToggleBordersText", "send UI Scripts ApplyNewScreenSettings");
        Assert.False(Screen.fullScreen);
        Assert.Equal(ResolutionController.DisplayModes.Borderless, Find<ResolutionController>("UI Scripts").CurrentDisplayMode);

        // The menu loaded again shows the mode applied.
        StartGame();
        BackToMenu();
        Run("60");
        Assert.Equal("YES", Shown(Video + "Windowed/Value"));
        Assert.Equal("NO", Shown(Video + "Borders/Value"));
    }

    [Fact]
    public void A11_RebindingARow_ShowsTheKeySavesItKeepsItAfterARestartAndTheKeyMoves()
    {
        Run("1", "click /UI Scripts/Options", "click /UI Scripts/OptionsPanel/Controls");
        // While the row waits for a key its text is "-". L is then saved as an int KeyCode under
        // the horizontal-positive axis key.
        Run("click " + Controls + "Right/Button");
        Assert.Equal("-", Shown(Controls + "Right/Key"));
        Run("5", "1 L", "1");
        Assert.Equal("L", Shown(Controls + "Right/Key"));
        Assert.Equal((int)KeyCode.L, PlayerPrefs.GetInt("AxisPlayer1HorizontalPos"));

        Restart();
        Run("1");
        Assert.Equal("L", Shown(Controls + "Right/Key"));
        // Only Right changed: Left still shows A after the restart.
        Assert.Equal("A", Shown(Controls + "Left/Key"));
        StartGame();
        float x = Player().x;
        // Holding L for 20 steps must move the player more than half a unit to the right.
        Run("20 L");
        Assert.True(Player().x > x + 0.5f);
    }

    [Fact]
    public void A11_AJoystickAxisOnARow_ShowsOnBothDirectionsAndMovesThePlayer()
    {
        // A 0.8 deflection on axis 1 while Left waits binds that axis. Setting it back to 0 stops
        // it from being read as another input.
        Run("1", "click " + Controls + "Left/Button", "5", "axis Joystick Axis 1 0.8", "1", "axis Joystick Axis 1 0");
        Assert.Equal("Joystick Axis 1", Shown(Controls + "Left/Key"));
        // An axis covers both directions, so Right shows it too.
        Assert.Equal("Joystick Axis 1", Shown(Controls + "Right/Key"));

        StartGame();
        float x = Player().x;
        Run("axis Joystick Axis 1 -1", "20");
        Assert.True(Player().x < x - 0.5f);
    }

    [Fact]
    public void A12_InvertingAnAxis_ShowsTheMarkerAndTheAxisRunsTheOtherWay()
    {
        Run("1");
        GameObject marker = At(Controls + "Up/Invert/Marker");
        Assert.False(marker.activeSelf);
        Run("click " + Controls + "Up/Invert");
        Assert.True(marker.activeSelf);
        // Inverting Up also shows the Down row's marker, since both rows share the vertical axis.
        // The inversion is saved as 1.
        Assert.True(At(Controls + "Down/Invert/Marker").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("AxisPlayer1VerticalInverted"));

        StartGame();
        float y = Player().y;
        Run("20 W");
        // With the axis inverted, W moves the player down.
        Assert.True(Player().y < y - 0.5f);
    }

    [Fact]
    public void PauseRow_TheBoundPauseKeyIsShownOnBothTextsAndPauses()
    {
        Run("1");
        Rebind("Pause", "K");
        Assert.Equal("K", Shown(Controls + "Pause/Key"));

        StartGame();
        Assert.EndsWith("\\nPause: K", Shown("/PlayerInfoCanvas/ControlsText"));
        // The default P no longer pauses (time scale stays 1). K pauses and shows the pause panel.
        Run("30", "1 P", "1");
        Assert.Equal(1f, Time.timeScale);
        Run("1 K", "1");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(At("/GameMenu/PausePanel").activeSelf);
    }

    [Fact]
    public void A13_B8_KongregateCallbackShowsConnectedInTheInfoBarForTwoSeconds()
    {
        Run("1");
        // One step into the menu, the host must have received this exact ExternalEval call.
        Assert.Contains("ExternalEval: if(typeof(kongregateUnitySupport) != 'undefined'){kongregateUnitySupport.initAPI('Kongregate', 'OnKongregateAPILoaded');};", Take());
        Run("send Kongregate OnKongregateAPILoaded 12|name|token");
        Assert.Equal("Connected to Kongregate", Shown("/UI Scripts/InfoBar/Text"));
        Animator bar = Find<Animator>("InfoBar");
        Assert.Equal(1, bar.GetInteger("state"));
        // The bar is still in state 1 after 110 more steps and reaches state 2 within 15 further
        // steps.
        Run("110");
        Assert.Equal(1, bar.GetInteger("state"));
        Run("15");
        Assert.Equal(2, bar.GetInteger("state"));

        // Back in a new menu, the surviving Kongregate talks to that menu's info bar.
        StartGame();
        BackToMenu();
        // The callback sent after returning to the menu must drive the info bar of the newly
        // loaded menu.
        Run("send Kongregate OnKongregateAPILoaded 12|name|token");
        Assert.Equal(1, Find<Animator>("InfoBar").GetInteger("state"));
    }

    [Fact]
    public void A14_WebPageButton_OpensThePageAndLeavesFullScreen()
    {
        // Full screen is turned on first, so leaving it when the web page opens can be seen.
        Run("1", "send UI Scripts ToggleFullScreen");
        Assert.True(Screen.fullScreen);
        Take();
        Run("click /UI Scripts/Web page");
        Assert.Contains("ExternalEval: window.open('http://www.game-site.example/','_blank')", Take());
        Assert.False(Screen.fullScreen);
    }

    [Fact]
    public void A15_Quit_EndsTheProgram()
    {
        // Execute returns true while the program runs and false once Quit has ended it.
        Assert.True(GameHost.Execute("1"));
        Assert.False(GameHost.Execute("click /UI Scripts/Quit"));
    }

    [Fact]
    public void B1_GameManager_WritesDefaultOptionsAndStaysTheOnlyOneAcrossScenes()
    {
        Run("1");
        GameManager first = GameManager.instance;
        // On the first run, the GameManager writes 1 for every toggle and 1.0 for both volumes,
        // and loads 39 effect sounds and 2 music clips.
        Assert.Equal(1, PlayerPrefs.GetInt("DiggingHighlight"));
        Assert.Equal(1, PlayerPrefs.GetInt("MusicOn"));
        Assert.Equal(1, PlayerPrefs.GetInt("EffectsOn"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("EffectsVolume"));
        Assert.Equal(39, GameManager.effectSounds.Length);
        Assert.Equal(2, GameManager.musics.Length);

        StartGame();
        // After the game scene loads, the instance is the same object, and exactly one object
        // named GameManager exists.
        Assert.Same(first, GameManager.instance);
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), go => go.name == "GameManager");
    }

    [Fact]
    public void B2_B6_TheGamePlaysTheSecondMusicWithTheCustomCursorAndTheMenuTheFirstWithTheDefault()
    {
        Run("1");
        Assert.Same(GameManager.musics[0], GameManager.musicAudioSource.clip);

        StartGame();
        Assert.Same(GameManager.musics[1], GameManager.musicAudioSource.clip);
        Assert.NotNull(Cursor.texture);
        // In the game, the cursor is the CursorController's texture. Back in scene 0 it returns to
        // the default, null, and the first music clip plays again.
        Assert.Same(GameManager.instance.GetComponent<CursorController>().cursorTexture, Cursor.texture);

        BackToMenu();
        Assert.Equal(0, Application.loadedLevel);
        Assert.Same(GameManager.musics[0], GameManager.musicAudioSource.clip);
        Assert.Null(Cursor.texture);
    }
}
