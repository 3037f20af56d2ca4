/*
 * Runs a menu screen with a tabbed options panel, audio and digging-highlight settings forwarded
 * to GameManager, resolution and display-mode choices, and per-player key rebinding. Tabs open
 * with animations, and each switch hand-rewires the gamepad navigation of the tab buttons. Screen
 * settings are held as YES/NO texts and pushed to resolutionController only when the apply button
 * is pressed. Rebinding takes two steps: ChangeKey marks a row's Text and, after a short delay,
 * turns on polling; Update then captures the next key or joystick axis, writes a new
 * RebindableAxis into RebindableInput.rebindableAxes, saves, and re-enables the row's button.
 * Every slot index comes from selectedPlayerInput, which PopulateKeys sets (player 0 from Start).
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using UnityEngine.Events;
using UnityEngine.EventSystems;



public class UI_Scripts : MonoBehaviour
{
    //ANIMATION MANAGERS
    public EVREBEXAnimationManager optionsAnimManager;

    public EVREBEXAnimationManager gameOptionsAnimManager;
    public EVREBEXAnimationManager videoAnimManager;
    public EVREBEXAnimationManager audioAnimManager;
    public EVREBEXAnimationManager controlsAnimManager;


    //BUTTONS
    public Button OptionsButton;

    public Button gameOptionsButton;
    public Button videoButton;
    public Button audioButton;
    public Button controlsButton;

    public Button wwwButton;

    //GAME OPTIONS TAB
    public Toggle diggingHighlight;

    //AUDIO TAB
    public Toggle effectsToggle;
    public Toggle musicToggle;

    public Slider effectsVolume;
    public Slider musicVolume;

    //CONTROLS TAB
    public Text upText;
    public Text downText;
    public Text leftText;
    public Text rightText;

    public Text skill1Text;
    public Text skill2Text;
    public Text skill3Text;
    public Text skill4Text;

    public Text useText;

    public Text pauseText;

    /// <summary>
    /// Axis slots for the selected player, filled by GetKeys. The same numbers index
    /// RebindableInput.rebindableAxes in Update, UpdateInverted and InvertAxis.
    /// </summary>
    private RebindableAxis.AxisName verticalKey;
    private RebindableAxis.AxisName horizontalKey;
    private RebindableAxis.AxisName fire1Key;
    private RebindableAxis.AxisName fire2Key;
    private RebindableAxis.AxisName fire3Key;
    private RebindableAxis.AxisName fire4Key;
    private RebindableAxis.AxisName useKey;
    private RebindableAxis.AxisName pauseKey;

    /// <summary>
    /// Zero-based player whose bindings are shown and edited. It is the base of every slot index
    /// below.
    /// </summary>
    private int selectedPlayerInput;
	
    //CURRENT TAB
    private int currentTab;

    //NAVIGATION HELPERS
    private Navigation tempOptionsButtonNav;

    /// <summary>
    /// The Active copies keep the buttons' navigation as configured. Start clears selectOnDown on
    /// the Inactive copies, so only the open tab's button can move selection downward.
    /// </summary>
    private Navigation tempGameOptionsButtonNavActive;
    private Navigation tempVideoButtonNavActive;
    private Navigation tempAudioButtonNavActive;
    private Navigation tempControlsButtonNavActive;

    private Navigation tempGameOptionsButtonNavInactive;
    private Navigation tempVideoButtonNavInactive;
    private Navigation tempAudioButtonNavInactive;
    private Navigation tempControlsButtonNavInactive;

    /// <summary>
    /// Row Text waiting for a new binding. Update finds which binding to change by comparing this
    /// reference against the row fields.
    /// </summary>
    private Text changingKeyValue;
    /// <summary>
    /// Set true by ActivateInputPolling and back to false as soon as Update has taken one input.
    /// </summary>
    private bool keyChangeActive = false;
    
    private void GetKeys()
    {
        // Each action sits 4 slots after the previous one, offset by player times 4. For player 0
        // the slots are 0, 4, 8, 12, 16, 20, 24 and 40; for player 1 each is 4 higher, e.g.
        // vertical 4 and use 28.
        verticalKey = (RebindableAxis.AxisName)(selectedPlayerInput * 4);
        horizontalKey = (RebindableAxis.AxisName)(selectedPlayerInput * 4 + 4);
        fire1Key = (RebindableAxis.AxisName)(selectedPlayerInput * 4 + 8);
        fire2Key = (RebindableAxis.AxisName)(selectedPlayerInput * 4 + 12);
        fire3Key = (RebindableAxis.AxisName)(selectedPlayerInput * 4 + 16);
        fire4Key = (RebindableAxis.AxisName)(selectedPlayerInput * 4 + 20);
        useKey = (RebindableAxis.AxisName)(selectedPlayerInput * 4 + 24);
        pauseKey = (RebindableAxis.AxisName)(selectedPlayerInput * 4 + 40);
    }
	
	public EventSystem eventSystem;

    //VIDEO TAB
    public Text resolutionValueText;
    /// <summary>
    /// Source of the sorted resolution list, the current index and display mode, and the call that
    /// applies a new mode.
    /// </summary>
    [SerializeField]
    private ResolutionController resolutionController;

    // NEW GAME FEATURES
    public GameObject difficultyPanel;

    //INFO BAR
    public Animator _infoBarAnimator;

    //SCREEN SETTINGS
    public Button _applyButton;
    public Text _windowedText;
    public Text _bordersText;


    private void Start()
    {
        //NAVIGATION HELPERS TEMP-----------------
        tempOptionsButtonNav = OptionsButton.navigation;

        tempGameOptionsButtonNavActive = gameOptionsButton.navigation;
        tempVideoButtonNavActive = videoButton.navigation;
        tempAudioButtonNavActive = audioButton.navigation;
        tempControlsButtonNavActive = controlsButton.navigation;

        tempGameOptionsButtonNavInactive = gameOptionsButton.navigation;
        tempVideoButtonNavInactive = videoButton.navigation;
        tempAudioButtonNavInactive = audioButton.navigation;
        tempControlsButtonNavInactive = controlsButton.navigation;

        tempGameOptionsButtonNavInactive.selectOnDown = null;
        tempVideoButtonNavInactive.selectOnDown = null;
        tempAudioButtonNavInactive.selectOnDown = null;
        tempControlsButtonNavInactive.selectOnDown = null;
        //-----------------------------------------
        
        SetOptionsValues();
        // Controls rows start out showing player 0's bindings.
        PopulateKeys(0);
        // Stays off until ToggleWindowedModeText or ToggleBordersText records a pending change.
        _applyButton.interactable = false;
        GameManager.optionsOpen = false;
        int resolutionIndex = resolutionController.CurrentResolutionIndex;
        // A negative current index is shown as the first sorted resolution instead of indexing out
        // of range.
        if (resolutionIndex < 0)
        {
            resolutionIndex = 0;
        }
        
        resolutionValueText.text = "" + resolutionController.SortedResolutions[resolutionIndex].width + " x " + resolutionController.SortedResolutions[resolutionIndex].height;
        // The windowed and borders texts are filled one second after Start, not at once.
        Invoke("GetWindowedStatus", 1f);
		
        // Every button nested anywhere under the video tab's panel is made non-interactable.
        TraverseHierarchyAndDisableButton(videoAnimManager.transform);
        // Menu runs with antialiasing level 2; StartSinglePlayer sets it back to 0 before loading
        // the game scene.
        EnableAntialiasing();
    }
	
	private void GetWindowedStatus()
	{
		// Windowed gives YES/YES, Borderless gives windowed YES and borders NO, and any other mode
		// gives NO/NO; ApplyNewScreenSettings maps these pairs back.
		_bordersText.text = "NO";
        if (resolutionController.CurrentDisplayMode == ResolutionController.DisplayModes.Windowed)
        {
			_windowedText.text = "YES";
			_bordersText.text = "YES";
        }
        else
        {
            _windowedText.text = "NO";
        }
		
		if (resolutionController.CurrentDisplayMode == ResolutionController.DisplayModes.Borderless)
			_windowedText.text = "YES";
	}

    void Update()
    {
        // Nothing happens unless ChangeKey has armed polling and a key or a joystick axis is
        // active in this frame.
        if ((keyChangeActive && Input.anyKeyDown) || (keyChangeActive && RebindableInput.AnyJoystickAxis()))
        {
            string keyName = "";
            KeyCode keyValue = RebindableInput.FetchPressedKey();
            // A keyboard or button press takes priority; the joystick axis name is only read when
            // no key is found.
            if (keyValue == KeyCode.None)
            {
                keyName = RebindableInput.FetchPressedAxis();
            }

            if (keyValue != KeyCode.None)
            {
                changingKeyValue.text = "" + keyValue;

                // For up/down and left/right only one direction of the shared axis is replaced;
                // the other key is copied from the existing entry. E.g. rebinding left on player 0
                // keeps slot 4's axisPos and sets axisNeg to the new key.
                if (changingKeyValue == upText)
                {
                    RebindableInput.rebindableAxes[selectedPlayerInput * 4] = new RebindableAxis(verticalKey, keyValue, "", RebindableInput.rebindableAxes[selectedPlayerInput * 4].axisNeg);
                }
                else if (changingKeyValue == downText)
                {
                    RebindableInput.rebindableAxes[selectedPlayerInput * 4] = new RebindableAxis(verticalKey, RebindableInput.rebindableAxes[selectedPlayerInput * 4].axisPos, "", keyValue);
                }
                else if (changingKeyValue == leftText)
                {
                    RebindableInput.rebindableAxes[selectedPlayerInput * 4 + 4] = new RebindableAxis(horizontalKey, RebindableInput.rebindableAxes[selectedPlayerInput * 4 + 4].axisPos, "", keyValue);
                }
                else if (changingKeyValue == rightText)
                {
                	RebindableInput.rebindableAxes[selectedPlayerInput * 4 + 4] = new RebindableAxis(horizontalKey, keyValue, "", RebindableInput.rebindableAxes[selectedPlayerInput * 4 + 4].axisNeg);
                }
                else if (changingKeyValue == skill1Text)
                {
                    RebindableInput.rebindableAxes[selectedPlayerInput * 4 + 8] = new RebindableAxis(fire1Key, keyValue, "");
                }
                else if (changingKeyValue == skill2Text)
                {
                    RebindableInput.rebindableAxes[selectedPlayerInput * 4 + 12] = new RebindableAxis(fire2Key, keyValue, "");
                }
                else if (changingKeyValue == skill3Text)
                {
                    RebindableInput.rebindableAxes[selectedPlayerInput * 4 + 16] = new RebindableAxis(fire3Key, keyValue, "");
                }
                else if (changingKeyValue == skill4Text)
                {
                    RebindableInput.rebindableAxes[selectedPlayerInput * 4 + 20] = new RebindableAxis(fire4Key, keyValue, "");
                }
                else if (changingKeyValue == useText)
                {
                    RebindableInput.rebindableAxes[selectedPlayerInput * 4 + 24] = new RebindableAxis(useKey, keyValue, "");
                }
                else if (changingKeyValue == pauseText)
                {
                    RebindableInput.rebindableAxes[selectedPlayerInput * 4 + 40] = new RebindableAxis(pauseKey, keyValue, "");
                }
            }
            else
            {
                // When the axis query reports "Empty", no binding changes, but the capture still
                // ends and the bindings are saved below.
                if (keyName != "Empty")
                {
                    changingKeyValue.text = keyName;
                    // A joystick axis covers both directions, so the partner row (down for up,
                    // right for left, and so on) is relabelled with the same axis name.
                    if (changingKeyValue == upText)
                    {
                        // On this path keyValue is KeyCode.None, and that value is passed in both
                        // key positions alongside the axis name.
                        RebindableInput.rebindableAxes[selectedPlayerInput * 4] = new RebindableAxis(verticalKey, keyValue, keyName, keyValue);
                        downText.text = keyName;
                    }
                    else if (changingKeyValue == downText)
                    {
                        RebindableInput.rebindableAxes[selectedPlayerInput * 4] = new RebindableAxis(verticalKey, keyValue, keyName, keyValue);
                        upText.text = keyName;
                    }
                    else if (changingKeyValue == leftText)
                    {
                        RebindableInput.rebindableAxes[selectedPlayerInput * 4 + 4] = new RebindableAxis(horizontalKey, keyValue, keyName, keyValue);
                        rightText.text = keyName;
                    }
                    else if (changingKeyValue == rightText)
                    {
                        RebindableInput.rebindableAxes[selectedPlayerInput * 4 + 4] = new RebindableAxis(horizontalKey, keyValue, keyName, keyValue);
                        leftText.text = keyName;
                    }
                    else if (changingKeyValue == skill1Text)
                    {
                        RebindableInput.rebindableAxes[selectedPlayerInput * 4 + 8] = new RebindableAxis(fire1Key, keyValue, keyName, keyValue);
                    }
                    else if (changingKeyValue == skill2Text)
                    {
                        RebindableInput.rebindableAxes[selectedPlayerInput * 4 + 12] = new RebindableAxis(fire2Key, keyValue, keyName, keyValue);
                    }
                    else if (changingKeyValue == skill3Text)
                    {
                        RebindableInput.rebindableAxes[selectedPlayerInput * 4 + 16] = new RebindableAxis(fire3Key, keyValue, keyName, keyValue);
                    }
                    else if (changingKeyValue == skill4Text)
                    {
                        RebindableInput.rebindableAxes[selectedPlayerInput * 4 + 20] = new RebindableAxis(fire4Key, keyValue, keyName, keyValue);
                    }
                    else if (changingKeyValue == useText)
                    {
                        RebindableInput.rebindableAxes[selectedPlayerInput * 4 + 24] = new RebindableAxis(useKey, keyValue, keyName, keyValue);
                    }
                    else if (changingKeyValue == pauseText)
                    {
                        RebindableInput.rebindableAxes[selectedPlayerInput * 4 + 40] = new RebindableAxis(pauseKey, keyValue, keyName, keyValue);
                    }
                }
            }

            // Runs after every captured input, so each rebind is saved at once and polling stops
            // after a single capture.
            RebindableInput.SaveKeysAndAxes();
            keyChangeActive = false;
            // Re-enables the row's button that ChangeKey disabled, by looking in the parent of the
            // row's Text.
            changingKeyValue.transform.parent.GetComponentInChildren<Button>().enabled = true;
        }
    }

    public void PopulateKeys(int playerNumber)
    {
        // Must be set before GetKeys, which derives every slot from it.
        selectedPlayerInput = playerNumber;

        GetKeys();

        // Up and right read an axis's positive key; down and left read the negative key.
        upText.text = RebindableInput.GetPositiveKeyNameFromAxis(verticalKey);
        downText.text = RebindableInput.GetNegativeKeyNameFromAxis(verticalKey);

        leftText.text = RebindableInput.GetNegativeKeyNameFromAxis(horizontalKey);
        rightText.text = RebindableInput.GetPositiveKeyNameFromAxis(horizontalKey);

        skill1Text.text = RebindableInput.GetPositiveKeyNameFromAxis(fire1Key);
        skill2Text.text = RebindableInput.GetPositiveKeyNameFromAxis(fire2Key);
        skill3Text.text = RebindableInput.GetPositiveKeyNameFromAxis(fire3Key);
        skill4Text.text = RebindableInput.GetPositiveKeyNameFromAxis(fire4Key);

        useText.text = RebindableInput.GetPositiveKeyNameFromAxis(useKey);
        pauseText.text = RebindableInput.GetPositiveKeyNameFromAxis(pauseKey);

        // Refreshes the inverted markers for the newly selected player.
        UpdateInverted();
    }

    private void EnableAntialiasing()
    {
        QualitySettings.antiAliasing = 2;
    }

    private void DisableAntialiasing()
    {
        QualitySettings.antiAliasing = 0;
    }

    public void UpdateInverted()
    {
        // Each row's parent is expected to have a fourth child whose first child is the inverted
        // marker. Up and down share the vertical axis, and left and right the horizontal one, so
        // each pair always shows the same state.
        upText.transform.parent.GetChild(3).GetChild(0).gameObject.SetActive(RebindableInput.GetInvertedFromAxis((RebindableAxis.AxisName)(selectedPlayerInput * 4)));
        downText.transform.parent.GetChild(3).GetChild(0).gameObject.SetActive(RebindableInput.GetInvertedFromAxis((RebindableAxis.AxisName)(selectedPlayerInput * 4)));
        leftText.transform.parent.GetChild(3).GetChild(0).gameObject.SetActive(RebindableInput.GetInvertedFromAxis((RebindableAxis.AxisName)(selectedPlayerInput * 4 + 4)));
        rightText.transform.parent.GetChild(3).GetChild(0).gameObject.SetActive(RebindableInput.GetInvertedFromAxis((RebindableAxis.AxisName)(selectedPlayerInput * 4 + 4)));
    }

    public void InvertAxis(int axisId)
    {
        // axisId 0 means vertical and 1 means horizontal. For player 0 with axisId 1 this flips
        // slot 4: the entry is rebuilt from the old one with the inverted flag negated, then
        // markers are refreshed and everything is saved.
        RebindableInput.rebindableAxes[selectedPlayerInput * 4 + axisId * 4] = new RebindableAxis(RebindableInput.rebindableAxes[selectedPlayerInput * 4 + axisId * 4], !RebindableInput.rebindableAxes[selectedPlayerInput * 4 + axisId * 4].inverted);
        UpdateInverted();

        RebindableInput.SaveKeysAndAxes();
    }

    public void SwitchInvertButton(Image image)
    {
        // Flips the image's visibility on its own, without reading the stored inverted flag.
        image.gameObject.SetActive(!image.gameObject.activeSelf);
    }

    public void ChangeKey(Text key)
    {
        // The dash shows while waiting for input; Update overwrites it with the captured name.
        key.text = "-";
        changingKeyValue = key;

        // Disabling the row's button keeps repeated clicks from restarting the capture until
        // Update re-enables it.
        key.transform.parent.GetComponentInChildren<Button>().enabled = false;

        // Polling starts only after a 0.05 s delay, not in the same frame as the click.
        Invoke("ActivateInputPolling", 0.05f);
    }

    private void ActivateInputPolling()
    {
        keyChangeActive = true;
    }

    public void QuitApplication()
    {
        Application.Quit();
    }

    public void StartSinglePlayer(int difficulty = 0)
    {
        // Static counters are reset, so each new run starts from zero time and teleports.
        GameManager.timesTeleported = 0;
        GameManager.instance.gameTimePassed = 0;
        GameManager.gameDifficulty = difficulty;
        DisableAntialiasing();
        // Build index 1 is loaded by number, not by name.
        SceneManager.LoadScene(1);
    }

    public void ShowDifficultyMenu()
    {
        difficultyPanel.SetActive(true);
    }

    public void ChangeSmallerResolution()
    {
        // The index never drops below 0; at the lower end the label is just refreshed.
        if (resolutionController.CurrentResolutionIndex > 0)
        {
            resolutionController.CurrentResolutionIndex--;
        }

        resolutionValueText.text = "" + resolutionController.SortedResolutions[resolutionController.CurrentResolutionIndex].width + " x " + resolutionController.SortedResolutions[resolutionController.CurrentResolutionIndex].height;
    }

    public void ChangeHigherResolution()
    {
        // The index stops at the last entry of SortedResolutions. Changing it only updates the
        // label; nothing is applied here.
        if (resolutionController.CurrentResolutionIndex < resolutionController.SortedResolutions.Length - 1)
        {
            resolutionController.CurrentResolutionIndex++;
        }

        resolutionValueText.text = "" + resolutionController.SortedResolutions[resolutionController.CurrentResolutionIndex].width + " x " + resolutionController.SortedResolutions[resolutionController.CurrentResolutionIndex].height;
    }

    public void SetOptionsValues()
    {
        diggingHighlight.isOn = GameManager.diggingHighlight;

        // A slider's change event unmutes, so the mute states are read first and shown after the sliders.
        bool musicOn = !GameManager.musicAudioSource.mute;
        bool effectsOn = !GameManager.effectsAudioSource.mute;
        musicVolume.value = GameManager.musicAudioSource.volume;
        effectsVolume.value = GameManager.effectsAudioSource.volume;

        musicToggle.isOn = musicOn;
        effectsToggle.isOn = effectsOn;
    }

    public void OpenCloseOptionsMenu()
    {
        // GameManager.optionsOpen is the single open/closed flag that both branches flip.
        if (!GameManager.optionsOpen)
        {
            optionsAnimManager.PlayAnimation("OptionsToScreen");
            GameManager.optionsOpen = true;
            // While the menu is open, moving right from the options button reaches the
            // game-options tab; on close that link is cleared.
            tempOptionsButtonNav.selectOnRight = gameOptionsButton;
            OptionsButton.navigation = tempOptionsButtonNav;
            eventSystem.SetSelectedGameObject(gameOptionsButton.gameObject, new BaseEventData(eventSystem));
            // Both branches reset to the game-options tab, so the menu always reopens on tab 0.
            OpenGameOptionsTab();
        }
        else
        {
            optionsAnimManager.PlayAnimation("OptionsFromScreen");
            GameManager.optionsOpen = false;
            tempOptionsButtonNav.selectOnRight = null;
            OptionsButton.navigation = tempOptionsButtonNav;
            OpenGameOptionsTab();
        }
    }

    public void ToggleDiggingHighlight()
    {
        GameManager.ToggleDiggingHighlight(diggingHighlight.isOn);
    }

    public void ToggleEffects()
    {
        GameManager.ToggleEffects(effectsToggle.isOn);
    }

    public void ToggleMusic()
    {
        GameManager.ToggleMusic(musicToggle.isOn);
    }

    public void ChangeEffectsVolume(bool loading = false)
    {
        // A user-driven slider change also unmutes effects and ticks the toggle; loading passes
        // true so only the volume is set.
        if (!loading)
        {
            GameManager.ChangeEffectsVolume(effectsVolume.value);
            GameManager.EnableEffects();
            effectsToggle.isOn = true;
        }
        else
        {
            GameManager.ChangeEffectsVolume(effectsVolume.value);
        }
    }

    public void ChangeMusicVolume(bool loading = false)
    {
        if (!loading)
        {
            GameManager.ChangeMusicVolume(musicVolume.value);
            GameManager.EnableMusic();
            musicToggle.isOn = true;
        }
        else
        {
            GameManager.ChangeMusicVolume(musicVolume.value);
        }
    }

    public void OpenGameOptionsTab()
    {
        // The previous tab must play its exit animation and get its button back before the new tab
        // takes over.
        closeCurrentTab();

        gameOptionsAnimManager.PlayAnimation("OptionsTabToScreen");
        // The open tab's button is disabled so it can't be pressed again while its panel is
        // showing.
        gameOptionsButton.interactable = false;
        gameOptionsButton.navigation = tempGameOptionsButtonNavActive;
        videoButton.navigation = tempVideoButtonNavInactive;
        audioButton.navigation = tempAudioButtonNavInactive;
        controlsButton.navigation = tempControlsButtonNavInactive;
        // currentTab codes: 0 game options, 1 video, 2 audio, 3 controls. closeCurrentTab relies
        // on them.
        currentTab = 0;
    }

    public void OpenVideoTab()
    {
        closeCurrentTab();

        videoAnimManager.PlayAnimation("OptionsTabToScreen");
        videoButton.interactable = false;

        gameOptionsButton.navigation = tempGameOptionsButtonNavInactive;
        videoButton.navigation = tempVideoButtonNavActive;
        audioButton.navigation = tempAudioButtonNavInactive;
        controlsButton.navigation = tempControlsButtonNavInactive;

        currentTab = 1;
    }

    public void OpenAudioTab()
    {
        closeCurrentTab();

        audioAnimManager.PlayAnimation("OptionsTabToScreen");
        audioButton.interactable = false;

        gameOptionsButton.navigation = tempGameOptionsButtonNavInactive;
        videoButton.navigation = tempVideoButtonNavInactive;
        audioButton.navigation = tempAudioButtonNavActive;
        controlsButton.navigation = tempControlsButtonNavInactive;

        currentTab = 2;
    }

    public void OpenControlsTab()
    {
        closeCurrentTab();

        controlsAnimManager.PlayAnimation("OptionsTabToScreen");
        controlsButton.interactable = false;

        gameOptionsButton.navigation = tempGameOptionsButtonNavInactive;
        videoButton.navigation = tempVideoButtonNavInactive;
        audioButton.navigation = tempAudioButtonNavInactive;
        controlsButton.navigation = tempControlsButtonNavActive;

        currentTab = 3;
    }

    private void closeCurrentTab()
    {
        // currentTab starts at 0, so the first call plays the game-options exit animation before
        // any tab has opened.
        switch (currentTab)
        {
            case 0:
                gameOptionsAnimManager.PlayAnimation("OptionsTabFromScreen");
                gameOptionsButton.interactable = true;
                break;
            case 1:
                videoAnimManager.PlayAnimation("OptionsTabFromScreen");
                videoButton.interactable = true;
                break;
            case 2:
                audioAnimManager.PlayAnimation("OptionsTabFromScreen");
                audioButton.interactable = true;
                break;
            case 3:
                controlsAnimManager.PlayAnimation("OptionsTabFromScreen");
                controlsButton.interactable = true;
                break;
            // Any other value closes nothing.
            default:
                break;
        }
    }

    public void ShowInfoBar(string inputText)
    {
        // Animator "state" 1 shows the bar and 2 hides it.
        _infoBarAnimator.SetInteger("state", 1);
        _infoBarAnimator.transform.FindChild("Text").GetComponent<Text>().text = inputText;
        // A hide still pending from an earlier message is dropped, so each message shows for 2 s.
        CancelInvoke("HideInfoBar");
        Invoke("HideInfoBar", 2f);
    }

    public void HideInfoBar()
    {
        // Called by the timed Invoke from ShowInfoBar, and can also be called directly.
        _infoBarAnimator.SetInteger("state", 2);
    }

    public void OpenWebPage()
    {
        // Leaves fullscreen first, then asks the hosting browser page to open the site in a new
        // tab.
        Screen.fullScreen = false;
        Application.ExternalEval("window.open('http://www.game-site.example/','_blank')");
    }

    public void ActivateScreenChangeApplyButton()
    {
        _applyButton.interactable = true;
    }

    public void ApplyNewScreenSettings()
    {
        ResolutionController.DisplayModes displayMode;
        // Windowed NO gives Fullscreen whatever the borders text says; windowed YES with borders
        // NO gives Borderless; YES/YES gives Windowed.
        if (_windowedText.text == "NO")
        {
            displayMode = ResolutionController.DisplayModes.Fullscreen;
        }
        else if (_bordersText.text == "NO")
        {
            displayMode = ResolutionController.DisplayModes.Borderless;
        }
        else
        {
            displayMode = ResolutionController.DisplayModes.Windowed;
        }

        // The resolution chosen with the arrow buttons is applied together with the display mode,
        // then apply is disabled until the next toggle.
        resolutionController.ChangeResolutionAndDisplaymode(displayMode);
        _applyButton.interactable = false;
    }

    public void ToggleWindowedModeText()
    {
        // Only the label flips; the change takes effect only through ApplyNewScreenSettings.
        if (_windowedText.text == "NO")
        {
            _windowedText.text = "YES";
            ActivateScreenChangeApplyButton();
        }
        else
        {
            _windowedText.text = "NO";
            ActivateScreenChangeApplyButton();
        }
    }

    public void ToggleBordersText()
    {
        if (_bordersText.text == "NO")
        {
            _bordersText.text = "YES";
            ActivateScreenChangeApplyButton();
        }
        else
        {
            _bordersText.text = "NO";
            ActivateScreenChangeApplyButton();
        }
    }

    // flow that disable each button found on provided root transform
    private void TraverseHierarchyAndDisableButton(Transform root)
    {
        // The recursion visits every descendant depth-first, not just direct children.
        foreach (Transform child in root)
        {
            Button button = child.GetComponent<Button>();
            if (button)
            {
                button.interactable = false;
            }

            TraverseHierarchyAndDisableButton(child);
        }
    }

    #region LEGACY_CODE
    // LEGACY SCREEN CODE
    public void ToggleFullScreen()
    {
        // Flips Unity's fullscreen flag directly, without going through resolutionController or
        // updating the YES/NO texts.
        Screen.fullScreen = !Screen.fullScreen;
    }
    #endregion LEGACY_CODE
}
