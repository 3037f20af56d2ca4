// Scene 0 (main menu), scene 2 (game over) and scene 3 (end of the alpha), and the persistent objects
// the scenes share, built in code as the scene files would hold them.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the main-menu, game-over and alpha-end scenes out of small helpers. Label, Button,
/// Toggle, Slider, KeyRow, Tab and AnimManager each add a RectTransform child under a given parent
/// and wire its UnityEvents. BuildMainMenu creates the GameManager and the UI_Scripts root and
/// fills in its fields one by one. Most fields are public and assigned directly or through out
/// parameters; resolutionController goes through Build.Set. The game-over and alpha-end scenes
/// share StatPanels, built before their buttons so the panel is always the root's child 0, and the
/// alpha-end scene then hides both stat panels. BuildEventSystem is also used by GameScene.
/// </summary>
public static class MenuScenes
{
    // Scene 0 "mainmenu".
    public static void BuildMainMenu()
    {
        BuildGameManager();
        // The main menu makes its own EventSystem and passes it to UI_Scripts directly.
        EventSystem eventSystem = BuildEventSystem();

        GameObject root = Build.Obj("UI Scripts", null, true);
        UI_Scripts ui = root.AddComponent<UI_Scripts>();
        // The ResolutionController sits on the same root as UI_Scripts.
        Build.Set(ui, "resolutionController", root.AddComponent<ResolutionController>());
        ui.eventSystem = eventSystem;
        Transform r = root.transform;

        // Main buttons; the difficulty panel is centred as it opens.
        GameObject difficulty = Build.Obj("Difficulty", r, true);
        OpenableMenu openable = difficulty.AddComponent<OpenableMenu>();
        Button("New game", r, "New game", ui.ShowDifficultyMenu, openable.SetToCenter);
        ui.OptionsButton = Button("Options", r, "Options", ui.OpenCloseOptionsMenu);
        ui.wwwButton = Button("Web page", r, "Web page", ui.OpenWebPage);
        Button("Quit", r, "Quit", ui.QuitApplication);

        Label("Text", difficulty.transform, "Difficulty");
        // Each button's lambda passes a fixed index: 0 for Easy, 1 for Normal, 2 for Hard.
        Button("Easy", difficulty.transform, "Easy", () => ui.StartSinglePlayer(0));
        Button("Normal", difficulty.transform, "Normal", () => ui.StartSinglePlayer(1));
        Button("Hard", difficulty.transform, "Hard", () => ui.StartSinglePlayer(2));
        // While this panel is inactive, the host's path lookup skips it, so its buttons can't be
        // clicked through the host.
        difficulty.SetActive(false);
        ui.difficultyPanel = difficulty;

        // Options panel with its four tab buttons and tabs.
        GameObject options = Build.Obj("OptionsPanel", r, true);
        Transform o = options.transform;
        ui.optionsAnimManager = AnimManager(options, "OptionsToScreen", "OptionsFromScreen");
        ui.gameOptionsButton = Button("Game", o, "Game", ui.OpenGameOptionsTab);
        ui.videoButton = Button("Video", o, "Video", ui.OpenVideoTab);
        ui.audioButton = Button("Audio", o, "Audio", ui.OpenAudioTab);
        ui.controlsButton = Button("Controls", o, "Controls", ui.OpenControlsTab);

        // The out parameter writes the tab's animation manager straight into the UI_Scripts field.
        Transform gameTab = Tab("GameTab", o, out ui.gameOptionsAnimManager);
        ui.diggingHighlight = Toggle("Digging highlight", gameTab, "Digging highlight", ui.ToggleDiggingHighlight);

        Transform videoTab = Tab("VideoTab", o, out ui.videoAnimManager);
        Label("Text", videoTab, "Resolution");
        ui.resolutionValueText = Label("Resolution", videoTab, "");
        // Each arrow button fires two listeners: it changes the resolution, then enables the Apply
        // button.
        Button("Smaller", videoTab, "<", ui.ChangeSmallerResolution, ui.ActivateScreenChangeApplyButton);
        Button("Higher", videoTab, ">", ui.ChangeHigherResolution, ui.ActivateScreenChangeApplyButton);
        Button windowed = Button("Windowed", videoTab, "Windowed", ui.ToggleWindowedModeText);
        // The Windowed and Borders state texts are children named "Value" under their buttons,
        // next to the buttons' own "Text" labels.
        ui._windowedText = Label("Value", windowed.transform, "");
        Button borders = Button("Borders", videoTab, "Borders", ui.ToggleBordersText);
        ui._bordersText = Label("Value", borders.transform, "");
        ui._applyButton = Button("Apply", videoTab, "Apply", ui.ApplyNewScreenSettings);

        Transform audioTab = Tab("AudioTab", o, out ui.audioAnimManager);
        ui.effectsToggle = Toggle("Effects", audioTab, "Sound effects", ui.ToggleEffects);
        ui.musicToggle = Toggle("Music", audioTab, "Music", ui.ToggleMusic);
        // The volume callbacks drop the slider's value and always pass false.
        ui.effectsVolume = Slider("Effects volume", audioTab, "Effects volume", () => ui.ChangeEffectsVolume(false));
        ui.musicVolume = Slider("Music volume", audioTab, "Music volume", () => ui.ChangeMusicVolume(false));

        Transform controlsTab = Tab("ControlsTab", o, out ui.controlsAnimManager);
        Button("Player 1", controlsTab, "Player 1", () => ui.PopulateKeys(0));
        // The axis id picks the invert target: 0 for Up/Down, 1 for Left/Right. Rows given -1 get
        // no Invert button.
        ui.upText = KeyRow("Up", controlsTab, ui, 0);
        ui.downText = KeyRow("Down", controlsTab, ui, 0);
        ui.leftText = KeyRow("Left", controlsTab, ui, 1);
        ui.rightText = KeyRow("Right", controlsTab, ui, 1);
        ui.skill1Text = KeyRow("Skill 1", controlsTab, ui, -1);
        ui.skill2Text = KeyRow("Skill 2", controlsTab, ui, -1);
        ui.skill3Text = KeyRow("Skill 3", controlsTab, ui, -1);
        ui.skill4Text = KeyRow("Skill 4", controlsTab, ui, -1);
        ui.useText = KeyRow("Use", controlsTab, ui, -1);
        ui.pauseText = KeyRow("Pause", controlsTab, ui, -1);

        // Info bar: an Animator with a child "Text".
        GameObject infoBar = Build.Obj("InfoBar", r, true);
        ui._infoBarAnimator = infoBar.AddComponent<Animator>();
        Label("Text", infoBar.transform, "");

        Build.Obj("Kongregate").AddComponent<Kongregate>();
    }

    // The GameManager object: music AudioSource first (holding the menu's music), effects second, then the
    // manager and the cursor.
    static GameObject BuildGameManager()
    {
        GameObject go = Build.Obj("GameManager");
        AudioSource music = go.AddComponent<AudioSource>();
        // Resources.LoadAll reads what GameHost.Boot registered under "Musics", two clips, so
        // index 0 exists.
        music.clip = Resources.LoadAll<AudioClip>("Musics")[0];
        go.AddComponent<AudioSource>();
        Build.Add<GameManager>(go,
            ("allItems", Prefabs.AllItems),
            ("gameDifficultyLevel", 0),
            ("monsterHpMultiplier", 1f),
            ("monsterDamageMultiplier", 1f),
            ("monsterDiggingMultiplier", 1f),
            ("monsterExperienceMultiplier", 1f));
        // The cursor texture is a blank 32×32 Texture2D.
        Build.Add<CursorController>(go, ("cursorTexture", new Texture2D(32, 32)));
        return go;
    }

    // The root "EventSystem".
    public static EventSystem BuildEventSystem()
    {
        GameObject go = Build.Obj("EventSystem");
        EventSystem eventSystem = go.AddComponent<EventSystem>();
        go.AddComponent<EventSystemScript>();
        return eventSystem;
    }

    // Scene 2: the game-over screen with its stat texts and two buttons.
    public static void BuildGameOver()
    {
        GameObject root = Build.Obj("GameOver", null, true);
        GameOverScreen screen = root.AddComponent<GameOverScreen>();
        // StatPanels runs before the buttons, so the panel is child 0 of the root and the buttons
        // follow it.
        StatPanels(root.transform, "Game over");
        Button("Restart", root.transform, "Restart", screen.RestartGame);
        Button("Back to menu", root.transform, "Back to menu", screen.BackToMainMenu);
    }

    // Scene 3: the end of the alpha, its three buttons on a GameOverScreen (whose stat panels stay hidden).
    public static void BuildAlphaEnd()
    {
        GameObject root = Build.Obj("AlphaEnd", null, true);
        GameOverScreen screen = root.AddComponent<GameOverScreen>();
        Transform panel = StatPanels(root.transform, "End of the alpha");
        // Children 1 and 2 are Stats1 and Stats2, because the title is child 0.
        panel.GetChild(1).gameObject.SetActive(false);
        panel.GetChild(2).gameObject.SetActive(false);
        Button("Show statistics", root.transform, "Show statistics", screen.ShowAlphaStatistics);
        Button("Crowdfunding page", root.transform, "Crowdfunding page", screen.OpenIndieGOGOPage);
        Button("Vote page", root.transform, "Vote page", screen.OpenGreenlightPage);
    }

    // Child 0 of the screen: [0] title Text, [1] and [2] stat panels whose rows hold their value Text at child 0.
    static Transform StatPanels(Transform screen, string title)
    {
        Transform panel = Build.Obj("Panel", screen, true).transform;
        Label("Title", panel, title);
        Transform stats1 = Build.Obj("Stats1", panel, true).transform;
        // Stats1 has a header at child 0, so its rows are children 1 to 3. Stats2 has no header,
        // so its rows are 0 to 3.
        Label("Header", stats1, "Run");
        StatRow("Killed by", stats1);
        StatRow("World", stats1);
        StatRow("Time", stats1);
        Transform stats2 = Build.Obj("Stats2", panel, true).transform;
        StatRow("Level", stats2);
        StatRow("Kills", stats2);
        StatRow("Juice", stats2);
        StatRow("Items", stats2);
        return panel;
    }

    static void StatRow(string name, Transform parent)
    {
        // The label shows its own name, with a "Value" child that reads "-" until something fills
        // it.
        Text label = Label(name, parent, name);
        Label("Value", label.transform, "-");
    }

    // A controls row: [0] label, [1] key Text, [2] Button that rebinds it, [3] invert Button (axes only)
    // whose child 0 is the marker.
    static Text KeyRow(string name, Transform parent, UI_Scripts ui, int axisId)
    {
        Transform row = Build.Obj(name, parent, true).transform;
        Label("Label", row, name);
        Text key = Label("Key", row, "");
        // The lambda captures this row's key Text, so ChangeKey gets the right row.
        Button("Button", row, "Change", () => ui.ChangeKey(key));
        if (axisId >= 0)
        {
            GameObject invert = Build.Obj("Invert", row, true);
            // Each invert lambda captures its own axisId value.
            invert.AddComponent<Button>().onClick.AddListener(() => ui.InvertAxis(axisId));
            Build.Obj("Marker", invert.transform, true).AddComponent<Image>();
            Label("Text", invert.transform, "Invert");
        }
        return key;
    }

    public static Text Label(string name, Transform parent, string text)
    {
        Text t = Build.Obj(name, parent, true).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Listeners are added in the order passed. With no actions, the button gets no listener.
    /// </summary>
    public static Button Button(string name, Transform parent, string label, params UnityAction[] onClick)
    {
        GameObject go = Build.Obj(name, parent, true);
        Button button = go.AddComponent<Button>();
        Label("Text", go.transform, label);
        foreach (UnityAction action in onClick)
            button.onClick.AddListener(action);
        return button;
    }

    static Toggle Toggle(string name, Transform parent, string label, UnityAction onChange)
    {
        GameObject go = Build.Obj(name, parent, true);
        Toggle toggle = go.AddComponent<Toggle>();
        // isOn is set before the listener is added, so this starting value never calls onChange.
        // The listener ignores the new bool and just runs the action.
        toggle.isOn = true;
        Label("Label", go.transform, label);
        toggle.onValueChanged.AddListener(value => onChange());
        return toggle;
    }

    static Slider Slider(string name, Transform parent, string label, UnityAction onChange)
    {
        GameObject go = Build.Obj(name, parent, true);
        Slider slider = go.AddComponent<Slider>();
        // As with the toggle, the starting value of 1 is set before the listener exists.
        slider.value = 1;
        Label("Label", go.transform, label);
        slider.onValueChanged.AddListener(value => onChange());
        return slider;
    }

    static Transform Tab(string name, Transform parent, out EVREBEXAnimationManager animManager)
    {
        GameObject go = Build.Obj(name, parent, true);
        // Every tab uses the same two clip names, distinct from the panel's own "OptionsToScreen"
        // and "OptionsFromScreen".
        animManager = AnimManager(go, "OptionsTabToScreen", "OptionsTabFromScreen");
        return go.transform;
    }

    // A legacy Animation holding the panel's two clips, and the manager that plays them.
    static EVREBEXAnimationManager AnimManager(GameObject go, string toScreen, string fromScreen)
    {
        Animation animation = go.AddComponent<Animation>();
        // The clips are empty AnimationClips, registered under the names the manager is meant to
        // play.
        animation.AddClip(new AnimationClip(), toScreen);
        animation.AddClip(new AnimationClip(), fromScreen);
        return go.AddComponent<EVREBEXAnimationManager>();
    }
}
