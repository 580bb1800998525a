using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The settings screen that the menu and every level hold: SettingsManager with its controls,
/// TextsDatabase and the controls (key binding) panel, wired as the Inspector would.
/// </summary>
public class SettingsPanel
{
    public readonly SettingsManager settings;
    public readonly TextsDatabase texts;
    public readonly KeyBind keyBind;

    public SettingsPanel(Transform parent, GameObject cameraPrefab)
    {
        settings = Host.Add<SettingsManager>("Settings", parent);
        texts = Host.Add<TextsDatabase>("Texts", parent);
        texts.interfaceXML = Resources.Load<TextAsset>("Xmls/Interface");
        texts.settingsManager = settings;
        texts.localizedTexts = new LocalizedText[0];
        Transform t = settings.transform;
        settings.txtsDB = texts;
        settings.cameraPrefab = cameraPrefab;
        settings.applyButton = Host.Add<Button>("Apply", t).gameObject;
        settings.graphicDeviceTextbox = Host.Add<Text>("Graphic device", t);
        settings.resolutionsListbox = Host.Add<Dropdown>("Resolutions", t);
        settings.qualitiesListbox = Host.Add<Dropdown>("Quality", t);
        settings.languagesListbox = Host.Add<Dropdown>("Languages", t);
        settings.vsyncListbox = Host.Add<Dropdown>("VSync", t);
        settings.shadowsSettingsList = Host.Add<Dropdown>("Shadows", t);
        settings.textureQualityList = Host.Add<Dropdown>("Textures", t);
        settings.ssaoList = Host.Add<Dropdown>("SSAO", t);
        settings.fullScreenToggle = Host.Add<Toggle>("Full screen", t);
        settings.showSubtitlesToggle = Host.Add<Toggle>("Subtitles", t);
        settings.invertX = Host.Add<Toggle>("Invert X", t);
        settings.invertY = Host.Add<Toggle>("Invert Y", t);
        settings.anisotropicFilteringToggle = Host.Add<Toggle>("Anisotropic", t);
        settings.antialiasingToggle = Host.Add<Toggle>("Antialiasing", t);
        settings.musicVolumeSlider = Host.Add<Slider>("Music volume", t);
        settings.SFXVolumeSlider = Host.Add<Slider>("SFX volume", t);
        settings.voiceVolumeSlider = Host.Add<Slider>("Voice volume", t);
        settings.lookAroundSpeedSlider = Host.Add<Slider>("Look speed", t);
        settings.brightnessSlider = Host.Add<Slider>("Brightness", t);
        settings.lookAroundSpeedSlider.maxValue = settings.brightnessSlider.maxValue = 5f;
        settings.masterMixer = Resources.Load<AudioMixer>("Audio/Master");
        settings.fpsLimiters = new List<int> { 30, 60, 75, 120, 144, 240 };
        keyBind = Host.Add<KeyBind>("Controls panel", t);
        keyBind.changingKeyWindow = Host.Add<Transform>("Press a key", keyBind.transform).gameObject;
        keyBind.applyButton = Host.Add<Button>("Apply controls", keyBind.transform).gameObject;
        keyBind.gameObject.SetActive(false);
        settings.keyologyPanel = keyBind.gameObject;
    }
}
