/*
 * Builds the settings screen under a given parent and connects each control to SettingsManager or
 * KeyBind. Dropdowns, toggles and sliders come from small helpers that forward any value change to
 * a parameterless method, so the basic controls call CheckChenged and the graphics ones
 * CheckChengedAdvanced. The labels get LocalizedText ids shared by TextsDatabase and
 * FontsController, the light and ShadowsController go to the parent's scene root, and the controls
 * panel is laid out in the shape KeyBind reads and left inactive. Callers reach its parts through
 * the public fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The settings screen that the menu and every level hold: SettingsManager with its controls,
/// TextsDatabase with the screen's localized labels, FontsController, ShadowsController with the
/// scene's light and the controls (key binding) panel, wired as the Inspector would.
/// </summary>
public class SettingsPanel
{
    /// <summary>The controls panel's rows, in the order KeyBind fills them; each label object is named after its action.</summary>
    static readonly string[] actions =
        { "Move forward", "Move backward", "Strafe left", "Strafe right", "Run", "Crouch", "Mask", "Take", "PutDown", "Read", "SideStories" };

    public readonly SettingsManager settings;
    public readonly TextsDatabase texts;
    public readonly KeyBind keyBind;
    public readonly FontsController fonts;
    public readonly ShadowsController shadows;
    public readonly Button applyButton, resetButton, controlsButton, controlsBackButton, controlsApplyButton, controlsDefaultButton;
    /// <summary>The key button of each row of the controls panel, by action name; its child Text shows the key.</summary>
    public readonly Dictionary<string, Button> keyButtons = new Dictionary<string, Button>();

    /// <summary>
    /// parent decides where the screen sits; cameraPrefab is handed to SettingsManager.
    /// </summary>
    public SettingsPanel(Transform parent, GameObject cameraPrefab)
    {
        settings = Host.Add<SettingsManager>("Settings", parent);
        texts = Host.Add<TextsDatabase>("Texts", parent);
        texts.interfaceXML = Resources.Load<TextAsset>("Xmls/Interface");
        // TextsDatabase and SettingsManager point at each other, here and through settings.txtsDB
        // below.
        texts.settingsManager = settings;
        // t, the SettingsManager's transform, parents all the controls.
        Transform t = settings.transform;
        settings.txtsDB = texts;
        settings.cameraPrefab = cameraPrefab;
        applyButton = Host.Add<Button>("Apply", t);
        applyButton.onClick.AddListener(settings.ApplySettings);
        // The Apply button is kept both as a Button and as SettingsManager's applyButton object.
        settings.applyButton = applyButton.gameObject;
        resetButton = Host.Add<Button>("Reset to default", t);
        resetButton.onClick.AddListener(settings.ResetToDefault);
        controlsButton = Host.Add<Button>("Controls", t);
        controlsButton.onClick.AddListener(settings.BtnKeyology);
        settings.graphicDeviceTextbox = Host.Add<Text>("Graphic device", t);
        // ChangeResolution and ChangeQualitySet fit the helpers because they are called with no
        // argument.
        settings.resolutionsListbox = List("Resolutions", t, settings.ChangeResolution);
        settings.qualitiesListbox = List("Quality", t, settings.ChangeQualitySet);
        // A second listener, so a quality change runs ChangeQualitySet and then CheckChenged, in
        // the order added.
        settings.qualitiesListbox.onValueChanged.AddListener(i => settings.CheckChenged());
        settings.languagesListbox = List("Languages", t, settings.CheckChenged);
        settings.vsyncListbox = List("VSync", t, settings.CheckChenged);
        // Shadows, textures, SSAO, anisotropic filtering and antialiasing call
        // CheckChengedAdvanced; the other controls call CheckChenged.
        settings.shadowsSettingsList = List("Shadows", t, settings.CheckChengedAdvanced);
        settings.textureQualityList = List("Textures", t, settings.CheckChengedAdvanced);
        settings.ssaoList = List("SSAO", t, settings.CheckChengedAdvanced);
        settings.fullScreenToggle = Check("Full screen", t, settings.CheckChenged);
        settings.showSubtitlesToggle = Check("Subtitles", t, settings.CheckChenged);
        settings.invertX = Check("Invert X", t, settings.CheckChenged);
        settings.invertY = Check("Invert Y", t, settings.CheckChenged);
        settings.anisotropicFilteringToggle = Check("Anisotropic", t, settings.CheckChengedAdvanced);
        settings.antialiasingToggle = Check("Antialiasing", t, settings.CheckChengedAdvanced);
        settings.musicVolumeSlider = Bar("Music volume", t, settings.CheckChenged);
        settings.SFXVolumeSlider = Bar("SFX volume", t, settings.CheckChenged);
        settings.voiceVolumeSlider = Bar("Voice volume", t, settings.CheckChenged);
        settings.lookAroundSpeedSlider = Bar("Look speed", t, settings.CheckChenged);
        settings.brightnessSlider = Bar("Brightness", t, settings.CheckChenged);
        // A new Slider ranges 0 to 1; look speed and brightness go up to 5, the volumes keep 0 to
        // 1.
        settings.lookAroundSpeedSlider.maxValue = settings.brightnessSlider.maxValue = 5f;
        settings.masterMixer = Resources.Load<AudioMixer>("Audio/Master");
        // Frame-rate caps offered to SettingsManager, in rising order.
        settings.fpsLimiters = new List<int> { 30, 60, 75, 120, 144, 240 };

        // The screen's own labels (ids 1 to 4 of Interface.xml), kept by TextsDatabase and FontsController.
        texts.localizedTexts = new[]
        {
            Label(applyButton.transform, 1), Label(resetButton.transform, 2), Label(controlsButton.transform, 3),
            Label(settings.showSubtitlesToggle.transform, 4),
        };
        // FontsController gets two fonts and the Text of each of the four labels, in the same
        // order as localizedTexts.
        fonts = Host.Add<FontsController>("Fonts", t);
        fonts.fontNormal = Resources.Load<Font>("Fonts/Normal");
        fonts.notNormal = Resources.Load<Font>("Fonts/Cyrillic");
        foreach (LocalizedText label in texts.localizedTexts) fonts.texts.Add(label.GetComponent<Text>());
        settings.fontsController = fonts;

        // The scene's light and its ShadowsController sit at the scene's root, awake with the scene.
        shadows = Host.Add<ShadowsController>("Shadows controller", parent.root);
        // parent.root is the topmost transform: in a level it is the scene root above the pause
        // menu, in the menu the root itself.
        shadows.lights = new[] { Host.Add<Light>("Light", parent.root) };

        // KeyBind reads its rows at GetChild(0).GetChild(1): each row holds the action's label
        // (child 0, its object named after the action) and the key button (child 1, with the key's Text).
        keyBind = Host.Add<KeyBind>("Controls panel", t);
        // Content is child 0 of the panel and Rows child 1 of Content, because Title is added
        // first; so GetChild(0).GetChild(1) reaches Rows, and any child added to Content before
        // Rows would shift it.
        Transform content = Host.Add<Transform>("Content", keyBind.transform);
        Host.Add<Text>("Title", content);
        Transform rows = Host.Add<Transform>("Rows", content);
        // Rows follow the actions array, so row 0 is Move forward and row 10 SideStories.
        foreach (string action in actions)
        {
            Transform row = Host.Add<Transform>(action, rows);
            // The label's Text sits under an Action object and shows the action's name.
            Host.Add<Text>(action, Host.Add<Transform>("Action", row)).text = action;
            Button key = Host.Add<Button>("Key", row);
            Host.Add<Text>("Key name", key.transform);
            // key is declared inside the loop, so each lambda captures its own button and
            // ChangeKey gets that row's object.
            key.onClick.AddListener(() => keyBind.ChangeKey(key.gameObject));
            // The action names are distinct, so each row gets its own entry; a repeated name would
            // replace the earlier button.
            keyButtons[action] = key;
        }
        keyBind.changingKeyWindow = Host.Add<Transform>("Press a key", keyBind.transform).gameObject;
        // The Press a key window starts inactive.
        keyBind.changingKeyWindow.SetActive(false);
        controlsApplyButton = Host.Add<Button>("Apply controls", keyBind.transform);
        controlsApplyButton.onClick.AddListener(keyBind.ApplyConfiguration);
        keyBind.applyButton = controlsApplyButton.gameObject;
        controlsDefaultButton = Host.Add<Button>("Default controls", keyBind.transform);
        controlsDefaultButton.onClick.AddListener(keyBind.ReturnToDefaultConfiguration);
        controlsBackButton = Host.Add<Button>("Controls back", keyBind.transform);
        controlsBackButton.onClick.AddListener(settings.BtnKeyologyBack);
        // The whole controls panel starts inactive and becomes SettingsManager's keyologyPanel,
        // the panel behind BtnKeyology and BtnKeyologyBack.
        keyBind.gameObject.SetActive(false);
        settings.keyologyPanel = keyBind.gameObject;
    }

    /// <summary>
    /// The caption Text is a child named Label; the selected index is dropped and only onChange
    /// runs.
    /// </summary>
    static Dropdown List(string name, Transform parent, UnityAction onChange)
    {
        Dropdown list = Host.Add<Dropdown>(name, parent);
        list.captionText = Host.Add<Text>("Label", list.transform);
        list.onValueChanged.AddListener(i => onChange());
        return list;
    }

    /// <summary>
    /// The new state is dropped; only onChange runs.
    /// </summary>
    static Toggle Check(string name, Transform parent, UnityAction onChange)
    {
        Toggle toggle = Host.Add<Toggle>(name, parent);
        toggle.onValueChanged.AddListener(on => onChange());
        return toggle;
    }

    /// <summary>
    /// The new value is dropped; only onChange runs.
    /// </summary>
    static Slider Bar(string name, Transform parent, UnityAction onChange)
    {
        Slider slider = Host.Add<Slider>(name, parent);
        slider.onValueChanged.AddListener(v => onChange());
        return slider;
    }

    /// <summary>
    /// Adds a Text named Label under parent and a LocalizedText beside it with the given id.
    /// </summary>
    static LocalizedText Label(Transform parent, int id)
    {
        LocalizedText label = Host.Add<Text>("Label", parent).gameObject.AddComponent<LocalizedText>();
        label.id = id;
        return label;
    }
}
