/*
 * Drives the settings UI in the menu and in a level's pause panel. It checks what reaches the
 * engine on Apply, what goes into settings.xml and inputSettings.xml under dataPath, and what
 * comes back after GameLoop.Reset and a new scene. Unapplied changes are dropped by Back, and
 * reset or default buttons restore the first-run values. Key rebinding, language switches, the tip
 * trigger and cultist subtitles are driven through the same panels and trigger boxes. The helpers
 * read saved XML by element or by action key, read a key button's label, build trigger boxes and
 * rebind one action.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
    XElement SavedSettings()
    {
        return XDocument.Load(Path.Combine(dataPath, "settings.xml")).Root;
    }

    string SavedKey(string file, string action)
    {
        // Takes the first Entry whose Key child equals action and returns its Value child. First
        // throws if no entry has that key.
        return XDocument.Load(Path.Combine(dataPath, file)).Descendants("Entry")
            .First(e => e.Element("Key").Value == action).Element("Value").Value;
    }

    static string KeyShown(SettingsPanel panel, string action)
    {
        // A key button shows its binding on its first child Text, for example "Tab" for
        // SideStories.
        return panel.keyButtons[action].GetComponentInChildren<Text>().text;
    }

    static T Trigger<T>(string name, float z, float depth = 1f) where T : Component
    {
        // The box is 6 wide, 2 high and depth deep, centred 1 m up at z. With z 1 and depth 4 it
        // covers z from -1 to 3.
        BoxCollider area = Host.Add<BoxCollider>(name, null);
        area.isTrigger = true;
        area.size = new Vector3(6f, 2f, depth);
        area.transform.position = new Vector3(0f, 1f, z);
        return area.gameObject.AddComponent<T>();
    }

    static void Rebind(SettingsPanel panel, string action, KeyCode key)
    {
        // Clicking opens the key-change window, and the tapped key becomes the binding.
        panel.keyButtons[action].onClick.Invoke();
        GameLoop.Tap(key);
    }

    [Fact]
    public void AppliedSettingsReachTheEngineAreWrittenAndComeBackAtTheNextStart()
    {
        var scene = new MenuScene();
        GameLoop.Run(0.5f);
        // Both files exist after the first half second of a fresh menu, so the default file is
        // written on first run.
        Assert.True(File.Exists(Path.Combine(dataPath, "settings.xml")));
        Assert.True(File.Exists(Path.Combine(dataPath, "settings_default.xml")));
        SettingsManager s = scene.settings;
        // Apply stays hidden until a control changes, and it hides again once applied.
        Assert.False(s.applyButton.activeSelf);

        s.resolutionsListbox.value = 0;
        s.fullScreenToggle.isOn = false;
        s.qualitiesListbox.value = 1;
        s.brightnessSlider.value = 1.5f;
        s.musicVolumeSlider.value = 0.5f;
        s.lookAroundSpeedSlider.value = 4f;
        s.invertY.isOn = true;
        s.showSubtitlesToggle.isOn = false;
        s.vsyncListbox.value = 2;
        Assert.True(s.applyButton.activeSelf);
        scene.settingsPanel.applyButton.onClick.Invoke();
        GameLoop.Step();

        Assert.False(s.applyButton.activeSelf);
        // Resolution index 0 gives 1280×720, and the cleared toggle gives windowed mode.
        Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(ShadowQuality.HardOnly, QualitySettings.shadows);
        Assert.Equal(LightShadows.Hard, scene.settingsPanel.shadows.lights[0].shadows);
        // Quality index 1 sets this whole group: hard shadows only on the engine and on the
        // panel's first light, texture limit 1, anisotropic filtering off, 4× antialiasing and low
        // SSAO samples.
        Assert.Equal(1, QualitySettings.masterTextureLimit);
        Assert.Equal(AnisotropicFiltering.Disable, QualitySettings.anisotropicFiltering);
        Assert.Equal(4, QualitySettings.antiAliasing);
        Assert.Equal(SSAOPro.SampleCount.Low, Camera.main.GetComponent<SSAOPro>().Samples);
        Assert.Equal(1.5f, Camera.main.GetComponent<BeautifyEffect.Beautify>().brightness);
        // Brightness goes onto the camera prefab as well as onto Camera.main.
        Assert.Equal(1.5f, s.cameraPrefab.GetComponent<BeautifyEffect.Beautify>().brightness);
        // The mixer value is 40 × log10(slider): 40 × log10(0.5) = 40 × -0.30103 ≈ -12.041,
        // compared to 3 decimals. A slider at 1 gives 0.
        s.masterMixer.GetFloat("MusicVolume", out float music);
        Assert.Equal(40f * Mathf.Log10(0.5f), music, 3);
        // Vsync index 2 leads to a target frame rate of 60.
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal((4f, true, false), (DataContainer._instance.LookAroundSpeed, DataContainer._instance.InvertYAxis, DataContainer._instance.ShowSubtitles));
        XElement saved = SavedSettings();
        Assert.Equal("1280", saved.Element("ScreenWidth").Value);
        // The anisotropic setting is nested under CurrentQualityProperties and written as the text
        // "false".
        Assert.Equal("false", saved.Element("CurrentQualityProperties").Element("AnisotropicFiltering").Value);

        // Reset clears engine and scene state but keeps the files in dataPath, so what follows is
        // read back from settings.xml.
        GameLoop.Reset(dataPath);
        scene = new MenuScene();
        GameLoop.Run(0.5f);
        s = scene.settings;
        Assert.Equal(0, s.resolutionsListbox.value);
        Assert.False(s.fullScreenToggle.isOn);
        Assert.Equal(1, s.qualitiesListbox.value);
        // Shadows was never set directly; index 1 comes from the quality preset chosen above.
        Assert.Equal(1, s.shadowsSettingsList.value);
        Assert.False(s.anisotropicFilteringToggle.isOn);
        Assert.Equal(1.5f, s.brightnessSlider.value);
        Assert.Equal(0.5f, s.musicVolumeSlider.value);
        Assert.True(s.invertY.isOn);
        Assert.False(s.showSubtitlesToggle.isOn);
        Assert.Equal(2, s.vsyncListbox.value);
        Assert.Equal((4f, true, false), (DataContainer._instance.LookAroundSpeed, DataContainer._instance.InvertYAxis, DataContainer._instance.ShowSubtitles));
        Assert.Equal(1.5f, Camera.main.GetComponent<BeautifyEffect.Beautify>().brightness);
        Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal((ShadowQuality.HardOnly, 1, 60), (QualitySettings.shadows, QualitySettings.masterTextureLimit, Application.targetFrameRate));
        // Loading the saved values at start does not count as a change, so Apply stays hidden.
        Assert.False(s.applyButton.activeSelf);
    }

    [Fact]
    public void BackDropsUnappliedChangesAndResetToDefaultRestoresTheFirstRunFile()
    {
        var scene = new MenuScene();
        GameLoop.Run(0.5f);
        SettingsManager s = scene.settings;
        string defaults = File.ReadAllText(Path.Combine(dataPath, "settings_default.xml"));

        s.brightnessSlider.value = 3f;
        s.invertX.isOn = true;
        s.languagesListbox.value = 1;
        scene.menu.settingsBackBtn.onClick.Invoke();
        // Back with nothing applied returns every control to defaultSettings and leaves
        // settings.xml byte for byte equal to settings_default.xml.
        Assert.Equal(s.defaultSettings.Brightness, s.brightnessSlider.value);
        Assert.False(s.invertX.isOn);
        Assert.Equal(0, s.languagesListbox.value);
        Assert.False(s.applyButton.activeSelf);
        Assert.Equal(defaults, File.ReadAllText(Path.Combine(dataPath, "settings.xml")));

        s.lookAroundSpeedSlider.value = 1f;
        s.showSubtitlesToggle.isOn = false;
        // SSAO index 3 switches the camera's SSAO component off on Apply, as the next assertion
        // shows.
        s.ssaoList.value = 3;
        scene.settingsPanel.applyButton.onClick.Invoke();
        Assert.False(Camera.main.GetComponent<SSAOPro>().enabled);
        // A speed of 1 is written as "1", with no decimals.
        Assert.Equal("1", SavedSettings().Element("LookAroundSpeed").Value);

        // Reset puts the controls, DataContainer and the camera back to first-run values and
        // rewrites settings.xml to match the default file exactly, with no Apply needed.
        scene.settingsPanel.resetButton.onClick.Invoke();
        Assert.Equal(2.8f, s.lookAroundSpeedSlider.value);
        Assert.True(s.showSubtitlesToggle.isOn);
        Assert.Equal(1, s.ssaoList.value);
        Assert.True(Camera.main.GetComponent<SSAOPro>().enabled);
        Assert.Equal((2.8f, true), (DataContainer._instance.LookAroundSpeed, DataContainer._instance.ShowSubtitles));
        Assert.Equal(defaults, File.ReadAllText(Path.Combine(dataPath, "settings.xml")));
    }

    [Fact]
    public void ARebindingAppliedInTheMenuIsSavedAndTheLevelAnswersToTheNewKeyAtTheNextStart()
    {
        var menu = new MenuScene();
        GameLoop.Run(0.5f);
        SettingsPanel panel = menu.settingsPanel;
        panel.controlsButton.onClick.Invoke();
        GameLoop.Step();
        // Default bindings: Tab for SideStories, E for Take, R for Read.
        Assert.Equal(("Tab", "E", "R"), (KeyShown(panel, "SideStories"), KeyShown(panel, "Take"), KeyShown(panel, "Read")));
        Assert.True(File.Exists(Path.Combine(dataPath, "inputSettings_default.xml")));

        panel.keyButtons["SideStories"].onClick.Invoke();
        Assert.True(panel.keyBind.changingKeyWindow.activeSelf);
        GameLoop.Tap(KeyCode.J);
        // Tapping J closes the waiting window and binds SideStories to J.
        Assert.False(panel.keyBind.changingKeyWindow.activeSelf);
        Rebind(panel, "Take", KeyCode.R);
        // R moves from Read to Take instead of being shared, so Read is left unbound and shows
        // "---".
        Assert.Equal(("J", "R", "---"), (KeyShown(panel, "SideStories"), KeyShown(panel, "Take"), KeyShown(panel, "Read")));
        panel.controlsApplyButton.onClick.Invoke();
        // Only the controls Apply button writes inputSettings.xml.
        Assert.Equal("J", SavedKey("inputSettings.xml", "SideStories"));

        GameLoop.Reset(dataPath);
        var level = new LevelScene();
        LocalizedText hint = Host.Add<Text>("Side stories hint", level.canvas).gameObject.AddComponent<LocalizedText>();
        hint.id = 76;
        level.ui.localizedTexts = new[] { hint };
        // The side-stories panel opens only while canOpenHistoryPanel is set, so it is set before
        // the level runs.
        level.gameManager.canOpenHistoryPanel = true;
        GameLoop.Run(0.5f);
        // Hint id 76 inserts the saved key, so the new binding J appears in the text.
        Assert.Equal("Press J for side stories", hint.GetComponent<Text>().text);
        GameLoop.Tap(KeyCode.Tab);
        // The old key Tab no longer opens the panel, while J does and brings the objectives panel
        // to full alpha.
        Assert.False(level.gameManager.panelIsOn);
        GameLoop.Tap(KeyCode.J);
        Assert.True(level.gameManager.panelIsOn);
        Assert.Equal(1f, level.objectivesPanel.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void ControlsCancelKeepsTheSavedKeysEscapeBindsNothingAndDefaultRestoresTheFirstOnes()
    {
        var menu = new MenuScene();
        GameLoop.Run(0.5f);
        SettingsPanel panel = menu.settingsPanel;
        panel.controlsButton.onClick.Invoke();
        GameLoop.Step();
        Rebind(panel, "Mask", KeyCode.K);
        // K is applied and saved for Mask before the cancel steps below.
        panel.controlsApplyButton.onClick.Invoke();

        Rebind(panel, "Mask", KeyCode.L);
        panel.controlsBackButton.onClick.Invoke();
        Assert.False(panel.keyBind.gameObject.activeSelf);
        panel.controlsButton.onClick.Invoke();
        // Back hid the key panel and dropped the unapplied L, so reopening shows K again.
        Assert.Equal("K", KeyShown(panel, "Mask"));

        panel.keyButtons["Mask"].onClick.Invoke();
        GameLoop.Tap(KeyCode.Escape);
        // Escape closes the waiting window without binding, and the P tapped afterwards binds
        // nothing.
        Assert.False(panel.keyBind.changingKeyWindow.activeSelf);
        GameLoop.Tap(KeyCode.P);
        Assert.Equal("K", KeyShown(panel, "Mask"));
        Assert.Equal("K", SavedKey("inputSettings.xml", "Mask"));

        panel.controlsDefaultButton.onClick.Invoke();
        Assert.Equal("Q", KeyShown(panel, "Mask"));
        // The default button sets Q on screen and in the saved file with no Apply.
        Assert.Equal("Q", SavedKey("inputSettings.xml", "Mask"));
    }

    [Fact]
    public void ChoosingPolskiInThePauseOptionsReloadsEveryTextListAndTheLabels()
    {
        var level = new LevelScene();
        LocalizedText take = Host.Add<Text>("Take hint", level.canvas).gameObject.AddComponent<LocalizedText>();
        take.id = 26;
        level.ui.localizedTexts = new[] { take };
        Button optionsButton = Host.Add<Button>("Options", level.pause.menuGroup.transform);
        // The options button opens the pause panel's settings when clicked; the level scene is
        // given one here.
        optionsButton.onClick.AddListener(level.pause.ShowOptions);
        GameLoop.Run(0.5f);
        Assert.Equal("Take (E)", take.GetComponent<Text>().text);

        GameLoop.Tap(KeyCode.Escape);
        optionsButton.onClick.Invoke();
        // Escape opens the pause menu and the 2 s run lets the options panel become active before
        // its controls are used.
        GameLoop.Run(2f);
        SettingsPanel panel = level.settings;
        Assert.True(panel.settings.gameObject.activeInHierarchy);
        Text applyLabel = panel.applyButton.GetComponentInChildren<Text>(true);
        Assert.Equal("Apply", applyLabel.text);
        // Language index 1 is "Polski".
        panel.settings.languagesListbox.value = 1;
        panel.applyButton.onClick.Invoke();

        DataContainer data = DataContainer._instance;
        Assert.Equal("Polski", data.UsedLanguage);
        Assert.Equal("Zastosuj", applyLabel.text);
        // Applying the language also sets the apply label's font to fontNormal and reloads every
        // list checked below: item texts, plots, objectives, side objectives and tips.
        Assert.Same(panel.fonts.fontNormal, applyLabel.font);
        Assert.Equal("Weź (E)", take.GetComponent<Text>().text);
        Assert.Equal("Wysoka", panel.settings.qualitiesListbox.options[0].text);
        Assert.Equal("Przedmiot 1", level.itemsDB.texts[1]);
        Assert.Equal("Fabuła 0", level.objectivesDB.plots[0]);
        Assert.Equal(("Cel 0", "Historia 0"), (data.ObjectivesTexts[0], data.sideObjectivesNames[0]));
        Assert.Equal("Naciśnij ? aby założyć maskę", data.Tips[0]);
        Assert.Equal("Polski", SavedSettings().Element("SavedLanguage").Value);
    }

    [Fact]
    public void ChoosingGermanInTheMenuSavesItAndTheMenuAndTheNextLevelShowItsTexts()
    {
        var scene = new MenuScene();
        GameLoop.Run(0.5f);
        // Language index 3 is "German".
        scene.settings.languagesListbox.value = 3;
        scene.settingsPanel.applyButton.onClick.Invoke();
        Assert.Equal("German: Apply", scene.settingsPanel.applyButton.GetComponentInChildren<Text>(true).text);
        Assert.Equal("German", SavedSettings().Element("SavedLanguage").Value);

        GameLoop.Reset(dataPath);
        new LevelScene();
        GameLoop.Run(0.5f);
        // After Reset only the saved language remains, and the next level loads the German
        // objectives.
        Assert.Equal("German: Objective 0", DataContainer._instance.ObjectivesTexts[0]);
    }

    [Fact]
    public void ATipTriggerShowsTheTipWithItsKeyForItsTimeAndSubtitlesFollowTheSetting()
    {
        var level = new LevelScene();
        // Tip trigger at z 1.5 and cultist trigger at z 3, both 1 deep, so walking forward enters
        // the tip first.
        TipController tip = Trigger<TipController>("Mask tip", 1.5f);
        tip.type = TipController.Type.trigger;
        tip.id = 0;
        tip.lifetime = 2f;
        NPCTalking cultist = Trigger<AudioSource>("Cultist", 3f).gameObject.AddComponent<NPCTalking>();
        cultist.texts_seconds_lenght.AddRange(new[] { 3f, 3f, 3f });
        Host.Add<CultistsTextsController>("Cultists texts", null);
        Button optionsButton = Host.Add<Button>("Options", level.pause.menuGroup.transform);
        optionsButton.onClick.AddListener(level.pause.ShowOptions);
        GameLoop.Run(0.5f);
        CanvasGroup tipGroup = level.tips.GetComponent<CanvasGroup>();
        Text subtitles = level.tipBox.tipBox;

        GameLoop.Press(KeyCode.W);
        GameLoop.Run(0.4f);
        // The tip text, with its key, is up 0.4 s into the walk.
        Assert.Equal("Press Q to put on the mask", level.tips.tipTextbox.text);
        GameLoop.Run(0.4f);
        GameLoop.Release(KeyCode.W);
        Assert.Equal(1f, tipGroup.alpha);
        Assert.Equal("Cultist 0: \nCultist 0 line 0", subtitles.text);
        Assert.Equal(1f, subtitles.color.a);
        GameLoop.Run(2f);
        // lifetime 2 hides the tip: alpha is 0 two seconds after it was at 1.
        Assert.Equal(0f, tipGroup.alpha);

        GameLoop.Tap(KeyCode.Escape);
        optionsButton.onClick.Invoke();
        GameLoop.Run(2f);
        level.settings.settings.showSubtitlesToggle.isOn = false;
        level.settings.applyButton.onClick.Invoke();
        GameLoop.Tap(KeyCode.Escape);
        // Turning subtitles off and applying clears the box at once.
        Assert.Equal("", subtitles.text);
        GameLoop.Run(1f);
        Assert.True(cultist.isTalking);
        Assert.Equal("Cultist 0: \nCultist 0 line 1", cultist.currentText);
        Assert.Equal(("", 0f), (subtitles.text, subtitles.color.a));
    }

    [Fact]
    public void LeavingATalkingCultistsAreaHidesItsLinesAndComingBackShowsTheCurrentOne()
    {
        var level = new LevelScene();
        NPCTalking cultist = Trigger<AudioSource>("Cultist", 1f).gameObject.AddComponent<NPCTalking>();
        cultist.texts_seconds_lenght.AddRange(new[] { 3f, 3f, 3f });
        // The area is 4 deep around z 1, spanning z -1 to 3, while the cultist's own trigger
        // covers z 0.5 to 1.5.
        Trigger<NPCTipBox>("Cultist's area", 1f, 4f).npcTalking = cultist;
        Host.Add<CultistsTextsController>("Cultists texts", null);
        GameLoop.Run(0.5f);
        Text subtitles = level.tipBox.tipBox;

        GameLoop.Press(KeyCode.W);
        GameLoop.Run(0.3f);
        Assert.Equal("Cultist 0: \nCultist 0 line 0", subtitles.text);
        GameLoop.Run(0.9f);
        GameLoop.Release(KeyCode.W);
        // 1.2 s of walking forward leaves the area, and the box is emptied and faded to 0.
        Assert.Equal(("", 0f), (subtitles.text, subtitles.color.a));
        GameLoop.Run(2.5f);
        Assert.Equal("Cultist 0: \nCultist 0 line 1", cultist.currentText);
        Assert.Equal("", subtitles.text);

        GameLoop.Press(KeyCode.S);
        GameLoop.Run(1f);
        GameLoop.Release(KeyCode.S);
        Assert.Equal("Cultist 0: \nCultist 0 line 1", subtitles.text);
        Assert.Equal(1f, subtitles.color.a);
    }
}
