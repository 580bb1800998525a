/*
 * Loads, shows, applies and saves the game's player settings: display, quality, language,
 * subtitles, audio, look speed, brightness, frame limit and axis inversion. Awake calls
 * SetSettings, which makes sure a defaults file and a settings file exist (building each from the
 * current screen and quality state if absent), loads the settings into the fields and pushes them
 * to the engine, the mixer and DataContainer. SetSettings2 is called later to fill the dropdowns,
 * which need the loaded texts. The UI controls act as pending edits: CheckChenged compares them
 * with the fields to toggle the apply button, ApplySettings copies them into the fields and saves,
 * and BackBtn or ResetControls copies the fields back into the controls.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Audio;

public class SettingsManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, not Awake, so it is still null while other objects run their Awake.
    /// </summary>
    public static SettingsManager _instance;
    /// <summary>
    /// Created at construction so that SetSettings, run from Awake, can use it; ResetToDefault also
    /// saves through it.
    /// </summary>
    SettingSave settingSave;

    public GameObject applyButton;

    [Header("Graphic Device")]
    public Text graphicDeviceTextbox;

    [Header("Resolutions")]
    public Dropdown resolutionsListbox;
    private List<string> resolutions = new List<string>();
    /// <summary>
    /// width and height are the pending resolution picked in the dropdown; appliedWidth and
    /// appliedHeight are the last one passed to Screen.SetResolution, which
    /// ResolutionCurrentOption_Bck uses to reselect the dropdown.
    /// </summary>
    private int width, appliedWidth, height, appliedHeight;

    [Header("Full screen")]
    public Toggle fullScreenToggle;
    private bool isFullScreen = true;

    [Header("Quality")]
    public Dropdown qualitiesListbox;
    private List<string> qualitiesNames = new List<string>();
    /// <summary>
    /// Index into QualitySettings.names, and also the qualitiesListbox index, since ApplySettings
    /// uses the dropdown value directly as the level.
    /// </summary>
    public int currentQualityLevel;

    [Header("Lang")]
    public TextsDatabase txtsDB;
    public Dropdown languagesListbox;
    public List<string> languages = new List<string>();
    /// <summary>
    /// Language key as stored in the settings file (for example "Polski"), looked up in languages
    /// by index.
    /// </summary>
    public string currentLanguage = "";

    [Header("Subtitles")]
    public Toggle showSubtitlesToggle;
    private bool isShowingSubtitles = true;

    [Header("Music")]
    public Slider musicVolumeSlider;
    public Slider SFXVolumeSlider;
    public Slider voiceVolumeSlider;
    private float musicVolumeOnSlider;
    private float SFXVolumeOnSlider;
    private float voiceVolumeOnSlider;

    [Header("Look Around")]
    public Slider lookAroundSpeedSlider;
    private float lookAroundSpeed = 2.8f;

    [Header("Brightness")]
    public GameObject cameraPrefab;
    private GameObject mainMenuCamera;
    public Slider brightnessSlider;
    private float brightnessValue = 2.8f;

    public PublicSettingsFile defaultSettings;
    public PublicSettingsFile settingsFile;

    public AudioMixer masterMixer;

    [Header("VSync")]
    public Dropdown vsyncListbox;
    /// <summary>
    /// Index into vsyncListbox: 0 is off, the middle entries are the fpsLimiters values in order,
    /// and the last entry is the one ApplyFPSLimiter treats as 7. The start value 3 is used only
    /// when settings are first created.
    /// </summary>
    private int currentVSyncMode=3;

    [Header("InvertAxis")]
    public Toggle invertX;
    public Toggle invertY;
    public bool invertXAxis = false;
    public bool invertYAxis = false;

    [Header("Advenced Settings")]
    public Dropdown shadowsSettingsList;
    public Dropdown textureQualityList;
    public Toggle anisotropicFilteringToggle;
    public Toggle antialiasingToggle;
    public Dropdown ssaoList;

    public int currentShadowQualityID;
    public int currentTextureQualityID;
    public bool anisotropicFiltering = true;
    public bool antialiasing = true;
    /// <summary>
    /// SSAO level as a dropdown index: 0 high, 1 medium, 2 low, 3 off (see ApplySSAO).
    /// </summary>
    private int ssao = 1;
    [SerializeField]
    public List<QualitySettingsSet> qualitySettingsSets;

    /// <summary>
    /// Frame caps shown in the vsync dropdown between its first and last entries; index i in the
    /// dropdown maps to fpsLimiters[i - 1].
    /// </summary>
    public List<int> fpsLimiters = new List<int>();
    /// <summary>
    /// Maps a language key to the name shown in the language dropdown; rebuilt from scratch by
    /// AddOptionsToLanguagesListbox.
    /// </summary>
    public Dictionary<string, string> languagesTranslations = new Dictionary<string, string>();

    public GameObject keyologyPanel;
    public FontsController fontsController;


    /// <summary>
    /// Runs when the component is constructed, before Awake, so settingSave is ready for
    /// SetSettings.
    /// </summary>
    public SettingsManager()
    {
        settingSave = new SettingSave();
    }

    //Button Kayology
    public void BtnKeyology()
    {
        if (keyologyPanel != null)
        {
            keyologyPanel.SetActive(true);            
        }
    }

    /// <summary>
    /// Lets the key binding panel restore its own pending state when leaving it.
    /// </summary>
    public void BtnKeyologyBack()
    {
        keyologyPanel.GetComponent<KeyBind>().ResetWindow();
    }

    void Awake()
    {
        // Runs in Awake so that engine, audio and DataContainer settings are applied before other
        // objects' Start.
        SetSettings();
    }

    void Start()
    {
        // Published only after SetSettings has run, so other scripts that read _instance see
        // loaded settings.
        _instance = this;
    }

    public void SetSettings()
    {
        // ApplyFPSLimiter and ApplyChangedSettings below write to DataContainer._instance, so one
        // is created from Resources when none is in the scene.
        if (!FindObjectOfType<DataContainer>())
        {
            Instantiate(Resources.Load("Instantinated/DataContainer"));
        }

        // Kept so brightness and SSAO can be applied to the menu camera as well as to
        // cameraPrefab.
        mainMenuCamera = Camera.main.gameObject;
        languages = txtsDB.LoadLanguages();
        // Brightness from the prefab becomes the default written into newly created settings
        // files.
        brightnessValue = cameraPrefab.GetComponent<BeautifyEffect.Beautify>().brightness;

        // The defaults file is written once from the state at first run: current screen size, full
        // screen flag, active quality level name, system language and the field start values.
        // ResetToDefault later restores exactly this.
        if (!settingSave.FileDefaultSettingsExsist())
        {
            PublicSettingsFile defaultSettings = new PublicSettingsFile();
            defaultSettings.UseFullScreen = Screen.fullScreen;
            defaultSettings.ScreenHeight = Screen.height;
            defaultSettings.ScreenWidth = Screen.width;
            defaultSettings.GameQuality = QualitySettings.names[QualitySettings.GetQualityLevel()];
            defaultSettings.SavedLanguage = GetLanguage();

            defaultSettings.ShowSubtitles = isShowingSubtitles;
            defaultSettings.MusicVolume = 1.0f;
            defaultSettings.SFXVolume = 1.0f;
            defaultSettings.VoiceVolume = 1.0f;

            defaultSettings.LookAroundSpeed = lookAroundSpeed;
            defaultSettings.Brightness = brightnessValue;
            defaultSettings.VSyncMode = currentVSyncMode;
            InputSettings inputSettings = new InputSettings();
            defaultSettings.InputSettings = inputSettings;

            CurrentQualityProperties currentQualityProperties = new CurrentQualityProperties();
            currentQualityProperties.ShadowQuality = currentShadowQualityID;
            currentQualityProperties.TextureQuality = currentTextureQualityID;
            currentQualityProperties.AnisotropicFiltering = anisotropicFiltering;
            currentQualityProperties.Antialiasing = antialiasing;
            currentQualityProperties.SSAO = ssao;
            defaultSettings.CurrentQualityProperties = currentQualityProperties;

            settingSave.SaveDefaults(defaultSettings);
            this.defaultSettings = defaultSettings;
        }
        else
        {
            this.defaultSettings = settingSave.LoadDefaults();
        }


        // The settings file is built the same way as the defaults on first run; if it already
        // exists, whatever it holds is kept.
        if (!settingSave.FileSettingsExsist())
        {
            PublicSettingsFile settings = new PublicSettingsFile();
            settings.UseFullScreen = Screen.fullScreen;
            settings.ScreenHeight = Screen.height;
            settings.ScreenWidth = Screen.width;
            settings.GameQuality = QualitySettings.names[QualitySettings.GetQualityLevel()];
            settings.SavedLanguage = GetLanguage();

            settings.ShowSubtitles = isShowingSubtitles;
            settings.MusicVolume = 1.0f;
            settings.SFXVolume = 1.0f;
            settings.VoiceVolume = 1.0f;

            settings.LookAroundSpeed = lookAroundSpeed;
            settings.Brightness = brightnessValue;
            settings.VSyncMode = currentVSyncMode;
            InputSettings inputSettings = new InputSettings();
            settings.InputSettings = inputSettings;

            CurrentQualityProperties currentQualityProperties = new CurrentQualityProperties();
            currentQualityProperties.ShadowQuality = currentShadowQualityID;
            currentQualityProperties.TextureQuality = currentTextureQualityID;
            currentQualityProperties.AnisotropicFiltering = anisotropicFiltering;
            currentQualityProperties.Antialiasing = antialiasing;
            currentQualityProperties.SSAO = ssao;
            settings.CurrentQualityProperties = currentQualityProperties;

            settingSave.Create(settings);
            settingsFile = settings;
        }

        // Runs in both cases, so the settingsFile set in the branch above is always replaced by
        // what Load returns.
        settingsFile = settingSave.Load();
        currentLanguage = settingsFile.SavedLanguage;

        isShowingSubtitles = settingsFile.ShowSubtitles;
        musicVolumeOnSlider = settingsFile.MusicVolume;
        musicVolumeSlider.value = musicVolumeOnSlider;
        SFXVolumeOnSlider = settingsFile.SFXVolume;
        SFXVolumeSlider.value = SFXVolumeOnSlider;
        voiceVolumeOnSlider = settingsFile.VoiceVolume;
        voiceVolumeSlider.value = voiceVolumeOnSlider;

        isFullScreen = settingsFile.UseFullScreen;
        fullScreenToggle.isOn = isFullScreen;
        showSubtitlesToggle.isOn = isShowingSubtitles;

        lookAroundSpeed = settingsFile.LookAroundSpeed;
        lookAroundSpeedSlider.value = lookAroundSpeed;
        brightnessValue = settingsFile.Brightness;
        brightnessSlider.value = brightnessValue;

        // Pending and applied resolution start equal, so the saved size is reapplied by
        // ChangeResoulution below and no change is reported.
        width = appliedWidth = settingsFile.ScreenWidth;
        height = appliedHeight = settingsFile.ScreenHeight;

        invertXAxis = settingsFile.InputSettings.InvertXAxis;
        invertYAxis = settingsFile.InputSettings.InvertYAxis;
        invertX.isOn = invertXAxis;
        invertY.isOn = invertYAxis;

        // Stored by quality name rather than index; a name not found in QualitySettings.names
        // gives level 0.
        currentQualityLevel = GetQualityLevel(settingsFile.GameQuality);

        currentVSyncMode = settingsFile.VSyncMode;

        currentShadowQualityID = settingsFile.CurrentQualityProperties.ShadowQuality;
        currentTextureQualityID = settingsFile.CurrentQualityProperties.TextureQuality;
        anisotropicFiltering = settingsFile.CurrentQualityProperties.AnisotropicFiltering;
        antialiasing = settingsFile.CurrentQualityProperties.Antialiasing;
        ssao = settingsFile.CurrentQualityProperties.SSAO;

        anisotropicFilteringToggle.isOn = anisotropicFiltering;
        antialiasingToggle.isOn = antialiasing;
        ssaoList.value = ssao;

        // Quality level is set before audio and camera effects; ApplyQualitySettings also needs
        // currentVSyncMode and the quality IDs, which are loaded just above.
        ApplyQualitySettings();

        ChangeAudioMixer();
        ApplyChangedSettings();

        // The saved resolution and full screen mode are reapplied on every start.
        ChangeResoulution(width, height, isFullScreen);

        // Presets are built last, so CheckChengedAdvanced skips preset matching while
        // qualitySettingsSets is still null.
        qualitySettingsSets = CreateQualitiesSet();
    }

    private void ApplyQualitySettings()
    {
        // SetQualityLevel replaces the level's whole group of quality settings, including
        // vSyncCount, shadows, texture limit, anisotropic filtering and antialiasing, so every
        // override below must come after it or it would be lost.
        QualitySettings.SetQualityLevel(currentQualityLevel);

        // Must follow SetQualityLevel, which would otherwise reset vSyncCount to the level's own
        // value.
        ApplyFPSLimiter();

        // Dropdown index 0, 1 or 2 becomes All, HardOnly or Disable; the ShadowsController, if
        // present, is told to refresh.
        QualitySettings.shadows = GetShadowQuality(currentShadowQualityID);
        if (ShadowsController._instance != null)
        {
            ShadowsController._instance.UpdateShadows();
        }

        // masterTextureLimit 0 is full resolution, 1 half and 2 quarter, which lines up with the
        // high, medium and low texture dropdown entries.
        QualitySettings.masterTextureLimit = currentTextureQualityID;
        SetAnisotropicFiltering();
        SetAntialiasing();
    }

    private void ApplyFPSLimiter()
    {
        // Mode 0 turns vsync off with no frame target (-1). Mode 7 turns vsync on with no target.
        // Any other mode turns vsync off and targets fpsLimiters[mode - 1]; with the start value 3
        // that is fpsLimiters[2]. Mode 7 matches the dropdown's last entry when fpsLimiters holds
        // six values.
        if (currentVSyncMode == 0)
        {
            QualitySettings.vSyncCount = 0;
            DataContainer._instance.SetTargeting(-1);
        } else if (currentVSyncMode == 7)
        {
            QualitySettings.vSyncCount = 1;
            DataContainer._instance.SetTargeting(-1);
        } else
        {
            QualitySettings.vSyncCount = 0;
            // The dropdown's first entry is off, so the limiter list is shifted by one.
            DataContainer._instance.SetTargeting(fpsLimiters[currentVSyncMode-1]);
        }
    }

    private void SetAntialiasing()
    {
        // The toggle chooses between the two sample counts 4 and 2 for
        // QualitySettings.antiAliasing.
        if (antialiasing)
        {
            QualitySettings.antiAliasing = 4;
        }
        else
        {
            QualitySettings.antiAliasing = 2;
        }
    }

    private void SetAnisotropicFiltering()
    {
        if (anisotropicFiltering)
        {
            QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
        }
        else
        {
            QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
        }
    }

    public void SetSettings2()
    {
        SetGraphicDeviceName();
        // Dropdown labels come from txtsDB.texts, so texts are loaded first if they are still
        // empty.
        if (txtsDB.texts.Count == 0)
        {
            txtsDB.ChangeLanguage();
        }

        AddOptionsToResolutionsListbox();
        AddOptionsToLanguagesListbox();
        UpdateListBoxes();

        ChangeAudioMixer();
        ApplyChangedSettings();

        // Controls were just filled from the loaded fields, so nothing is pending.
        applyButton.SetActive(false);

        // Key bindings are applied only here, after the rest of the menu is set up.
        keyologyPanel.GetComponent<KeyBind>().ApplyStartConfiguration();
    }

    private void UpdateListBoxes()
    {
        // Rebuilt after any language change so the labels follow the new texts; the graphic
        // qualities list goes first because it reapplies quality settings that the shadows and
        // texture lists read back.
        AddOptionsToGraphicQualitiesListbox();
        AddOptionsToVsyncListbox();
        AddOptionsToShadowsListbox();
        AddOptionsToTextureListbox();
        AddOptionsToSSAOListbox();
    }

    private void AddOptionsToVsyncListbox()
    {
        List<string> listItems = new List<string>();
        listItems.Clear();

        // The list order is what the vsync index means: off at 0, the fpsLimiters values at 1 to
        // Count, and the other text entry last.
        listItems.Add(txtsDB.texts[102]); //off
        foreach(int i in fpsLimiters)
        {
            listItems.Add(i.ToString());
        }
        listItems.Add(txtsDB.texts[60]); //unlimit
        if (vsyncListbox != null)
        {
            vsyncListbox.ClearOptions();
            vsyncListbox.AddOptions(listItems);
            // Setting value selects the saved mode; an index past the list end is clamped by the
            // dropdown.
            vsyncListbox.value = currentVSyncMode;
        }
    }

    private void AddOptionsToShadowsListbox()
    {
        List<string> listItems = new List<string>();
        listItems.Clear();
        listItems.Add(txtsDB.texts[105]); //high
        listItems.Add(txtsDB.texts[106]); //medium
        listItems.Add(txtsDB.texts[102]); //off

        shadowsSettingsList.ClearOptions();
        shadowsSettingsList.AddOptions(listItems);
        // Reads the engine's live shadow setting rather than currentShadowQualityID; it is the
        // inverse of GetShadowQuality, with All and any value not listed below shown as index 0.
        shadowsSettingsList.value = GetCurrentShadowQualityID();
    }

    private int GetCurrentShadowQualityID()
    {
        ShadowQuality shadowQl = QualitySettings.shadows;

        // HardOnly maps to medium (1) and Disable to off (2), matching the entry order just built.
        if (shadowQl == ShadowQuality.HardOnly)
        {
            return 1;
        }
        else if (shadowQl == ShadowQuality.Disable)
        {
            return 2;
        }
        else
        {
            return 0;
        }
    }

    private ShadowQuality GetShadowQuality(int id)
    {
        // Ids 0 and 1 map to All and HardOnly; every other id, including out-of-range ones, turns
        // shadows off.
        if (id == 0)
        {
            return ShadowQuality.All;
        }
        else if (id == 1)
        {
            return ShadowQuality.HardOnly;
        }
        else
        {
            return ShadowQuality.Disable;
        }
    }

    private void AddOptionsToSSAOListbox()
    {
        List<string> listItems = new List<string>();
        listItems.Clear();
        listItems.Add(txtsDB.texts[105]); //deep
        listItems.Add(txtsDB.texts[106]); //normal
        listItems.Add(txtsDB.texts[107]); //low    
        listItems.Add(txtsDB.texts[102]); //off   
        if (ssaoList != null)
        {
            ssaoList.ClearOptions();
            ssaoList.AddOptions(listItems);
            ssaoList.value = ssao;
        }
    }

    private void AddOptionsToTextureListbox()
    {
        List<string> listItems = new List<string>();
        listItems.Clear();
        listItems.Add(txtsDB.texts[105]); //high
        listItems.Add(txtsDB.texts[106]); //medium
        listItems.Add(txtsDB.texts[107]); //low

        textureQualityList.ClearOptions();
        textureQualityList.AddOptions(listItems);
        // The live texture limit doubles as the dropdown index, so a limit of 3 or more would
        // point past the three entries.
        textureQualityList.value = QualitySettings.masterTextureLimit;
    }

    private void AddOptionsToLanguagesListbox()
    {
        // Cleared first because Dictionary.Add throws on a key that is already present, so a
        // second call would fail without it.
        languagesTranslations.Clear();
        languagesTranslations.Add("English", "English");
        languagesTranslations.Add("Polski","Polski");
        languagesTranslations.Add("Portuguese-Brazilian", "Brasileiro-Português");
        languagesTranslations.Add("German", "Deutsch");
        languagesTranslations.Add("French", "Francais");
        languagesTranslations.Add("Japan", "Japanese (日本語)");
        languagesTranslations.Add("Russian", "Русский");
        languagesTranslations.Add("Chinese", "中文 (Chinese)");
        languagesTranslations.Add("Spanish", "Español");
        languagesTranslations.Add("Turkish", "Türkçe");
        languagesTranslations.Add("Italian", "Italiano");
        languagesTranslations.Add("Korean", "한국어 (Korean)");

        languagesListbox.ClearOptions();
        List<string> results = new List<string>();
        foreach (KeyValuePair<string, string> entry in languagesTranslations)
        {
            results.Add(entry.Value);
        }
        languagesListbox.AddOptions(results);

        // The dropdown shows the display names, but its index is read as an index into languages,
        // so languages must list the keys in the same order as they are added above. IndexOf gives
        // -1 when currentLanguage is not in the list.
        languagesListbox.value = languages.IndexOf(currentLanguage);
    }

    private void SetGraphicDeviceName()
    {
        graphicDeviceTextbox.text = SystemInfo.graphicsDeviceName;
    }

    private void AddOptionsToResolutionsListbox()
    {
        List<string> listItems = new List<string>();

        Resolution[] totalResolutions = Screen.resolutions;

        for (int i = 0; i < totalResolutions.Length; i++)
        {
            // The label format "WIDTHxHEIGHT@RATEHz" is what ChangeResolution parses, so it must
            // stay in step with that code.
            listItems.Add(totalResolutions[i].width + "x" + totalResolutions[i].height + "@" + totalResolutions[i].refreshRate + "Hz");
        }

        resolutionsListbox.ClearOptions();
        resolutionsListbox.AddOptions(listItems);
        ResolutionCurrentOption();
    }

    private void ResolutionCurrentOption()
    {
        Resolution[] totalResolutions = Screen.resolutions;
        // Several entries can share a size and differ only in refresh rate; each match overwrites
        // the selection, so the last matching index wins (1920x1080@60Hz and @144Hz give the
        // @144Hz entry).
        for (int i = 0; i < resolutionsListbox.options.Count; i++)
        {
            Resolution res = Screen.currentResolution;
            if (res.width == totalResolutions[i].width)
            {
                if (Screen.currentResolution.height == totalResolutions[i].height)
                {
                    resolutionsListbox.value = i;
                }
            }
        }
    }

    private void ResolutionCurrentOption_Bck()
    {
        Resolution[] totalResolutions = Screen.resolutions;
        for (int i = 0; i < resolutionsListbox.options.Count; i++)
        {
            // Same search as ResolutionCurrentOption, but against the last applied size instead of
            // the live screen.
            if (appliedWidth == totalResolutions[i].width)
            {
                if (appliedHeight == totalResolutions[i].height)
                {
                    resolutionsListbox.value = i;
                }
            }
        }
    }

    public void ChangeResolution()
    {
        // Size is read back from the shown label. For "1920x1080@60Hz": "x" is at 4, so width is
        // "1920"; "@" is at 9, so len is 9 - 4 - 1 = 4 and height is the substring from 5 of
        // length 4, "1080".
        string str = resolutionsListbox.captionText.text;
        if (str != null)
        {
            width = int.Parse(str.Substring(0, str.IndexOf("x")).Trim());
            int idxStart = str.IndexOf("@");
            int idxStop = str.IndexOf("x");
            int len = idxStart - idxStop - 1;
            // Only the pending width and height change; nothing is applied until ApplySettings.
            height = int.Parse(str.Substring(idxStop+1, len));
        }
        CheckChenged();
    }

    public void CheckChenged()
    {
        // Each UI control is compared with its applied field, except the size, which is compared
        // with the saved settingsFile; the apply button is shown when any differs.
        if (height != settingsFile.ScreenHeight
        || width != settingsFile.ScreenWidth
        || isFullScreen != fullScreenToggle.isOn
        || currentQualityLevel != qualitiesListbox.value
        || currentLanguage != languages[languagesListbox.value]
        || isShowingSubtitles != showSubtitlesToggle.isOn
        || musicVolumeSlider.value != musicVolumeOnSlider
        || SFXVolumeSlider.value != SFXVolumeOnSlider
        || voiceVolumeSlider.value != voiceVolumeOnSlider
        || lookAroundSpeedSlider.value != lookAroundSpeed
        || brightnessSlider.value != brightnessValue
        || vsyncListbox.value != currentVSyncMode
        || invertX.isOn != invertXAxis
        || invertY.isOn != invertYAxis
        || shadowsSettingsList.value != currentShadowQualityID
        || textureQualityList.value != currentTextureQualityID
        || anisotropicFilteringToggle.isOn != anisotropicFiltering
        || antialiasingToggle.isOn != antialiasing
        || ssaoList.value != ssao
        )
        {
            applyButton.SetActive(true);
        }
        else
        {
            applyButton.SetActive(false);
        }
    }

    public void CheckChengedAdvanced()
    {
        // Called from the advanced controls: it updates the apply button, then labels the quality
        // dropdown with the matching preset, or with the custom text when no preset matches.
        CheckChenged();
        if (txtsDB.texts.Count==0)
        {
            txtsDB.ChangeLanguage();
        }
        if (qualitySettingsSets != null)
        {
            // The returned setID is used directly as a qualitiesListbox index, so preset IDs must
            // match the three quality entries.
            int checkResult = CheckQualitySet();
            if (checkResult != -1)
            {
                qualitiesListbox.value = checkResult;
                qualitiesListbox.captionText.text = qualitiesListbox.options[checkResult].text;
            }
            else
            {
                // Only the caption text changes here; qualitiesListbox.value keeps its old index.
                qualitiesListbox.captionText.text = txtsDB.texts[112]; //custom
            }
        }
    }

    private float GetDb(float sliderVolume)
    {
        // Slider 0..1 to decibels at 40 dB per decade: 0.5 gives log10(0.5) * 40 ≈ -12.04 dB, 0.1
        // gives -40 dB.
        float db = Mathf.Log10(sliderVolume) * 40;

        // Log10(0) is negative infinity, so silence is pinned to -80 dB; 1 is set to exactly 0 dB.
        if (sliderVolume == 0)
        {
            db = -80;
        }
        else if (sliderVolume == 1)
        {
            db = 0;
        }

        return db;
    }

    public void ApplySettings()
    {
        PublicSettingsFile settings = new PublicSettingsFile();

        // Each setting is copied from its control into its field and into the new file at the same
        // time, so the fields, the saved file and the controls agree afterwards.
        isFullScreen = fullScreenToggle.isOn;
        settings.UseFullScreen = isFullScreen;

        settings.ScreenHeight = height;

        settings.ScreenWidth = width;

        // The quality dropdown index is the quality level; its engine name is stored, as
        // GetQualityLevel looks it up in QualitySettings.names.
        settings.GameQuality = QualitySettings.names[qualitiesListbox.value];

        // Relies on the language dropdown order matching languages, as in
        // AddOptionsToLanguagesListbox.
        settings.SavedLanguage = languages[languagesListbox.value];

        isShowingSubtitles = showSubtitlesToggle.isOn;
        settings.ShowSubtitles = isShowingSubtitles;

        musicVolumeOnSlider = musicVolumeSlider.value;
        settings.MusicVolume = musicVolumeOnSlider;

        SFXVolumeOnSlider = SFXVolumeSlider.value;
        settings.SFXVolume = SFXVolumeOnSlider;

        voiceVolumeOnSlider = voiceVolumeSlider.value;
        settings.VoiceVolume = voiceVolumeOnSlider;

        lookAroundSpeed = lookAroundSpeedSlider.value;
        settings.LookAroundSpeed = lookAroundSpeed;

        brightnessValue = brightnessSlider.value;
        settings.Brightness = brightnessValue;

        currentVSyncMode = vsyncListbox.value;
        settings.VSyncMode = currentVSyncMode;

        invertXAxis = invertX.isOn;
        settings.InputSettings.InvertXAxis = invertXAxis;

        invertYAxis = invertY.isOn;
        settings.InputSettings.InvertYAxis = invertYAxis;

        currentShadowQualityID = shadowsSettingsList.value;
        settings.CurrentQualityProperties.ShadowQuality = currentShadowQualityID;

        currentTextureQualityID = textureQualityList.value;
        settings.CurrentQualityProperties.TextureQuality = currentTextureQualityID;

        anisotropicFiltering = anisotropicFilteringToggle.isOn;
        settings.CurrentQualityProperties.AnisotropicFiltering = anisotropicFiltering;

        antialiasing = antialiasingToggle.isOn;
        settings.CurrentQualityProperties.Antialiasing = antialiasing;

        ssao = ssaoList.value;
        settings.CurrentQualityProperties.SSAO = ssao;

        // The resolution prefs are updated before Screen.SetResolution is called.
        DeleteKeys();
        ChangeResoulution(width, height, isFullScreen);
        // ResolutionCurrentOption_Bck reselects the dropdown from the last applied resolution.
        appliedWidth = width;
        appliedHeight = height;

        // The quality dropdown index is used directly as the engine quality level.
        currentQualityLevel = qualitiesListbox.value;
        ApplyQualitySettings();

        currentLanguage = languages[languagesListbox.value];
        // Texts are reloaded for the new language before ApplyChangedSettings and UpdateListBoxes
        // relabel the interface.
        txtsDB.ChangeLanguage();

        ApplyChangedSettings();

        // A new SettingSave is used here; ResetToDefault saves through the shared settingSave
        // field instead.
        SettingSave save = new SettingSave();

        save.Save(settings);
        // Later CheckChenged calls compare width and height with this new file.
        settingsFile = settings;

        applyButton.SetActive(false);

        ChangeAudioMixer();
        UpdateListBoxes();
    }

    private void DeleteKeys()
    {
        PlayerPrefsSettings playerPrefsSettings = new PlayerPrefsSettings();
        playerPrefsSettings.UpdateResolutionPrefs();
    }

    public void ResetToDefault()
    {
        //Settings load
        settingsFile = defaultSettings;
        
        // After the assignment above, settingsFile and defaultSettings are the same object until
        // the next ApplySettings replaces settingsFile.
        width = defaultSettings.ScreenWidth;
        height = defaultSettings.ScreenHeight;
        appliedHeight = height;
        appliedWidth = width;

        // Resolved by name, so a default quality name missing from QualitySettings.names falls
        // back to level 0.
        currentQualityLevel = GetQualityLevel(settingsFile.GameQuality);

        currentLanguage = defaultSettings.SavedLanguage;
        txtsDB.ChangeLanguage();

        //Apply settings
        isFullScreen = defaultSettings.UseFullScreen;
        DeleteKeys();
        ChangeResoulution(width, height, isFullScreen);

        isShowingSubtitles = defaultSettings.ShowSubtitles;
        musicVolumeOnSlider = defaultSettings.MusicVolume;
        musicVolumeSlider.value = musicVolumeOnSlider;
        SFXVolumeOnSlider = defaultSettings.SFXVolume;
        SFXVolumeSlider.value = SFXVolumeOnSlider;
        voiceVolumeOnSlider = defaultSettings.VoiceVolume;
        voiceVolumeSlider.value = voiceVolumeOnSlider;

        lookAroundSpeed = defaultSettings.LookAroundSpeed;
        lookAroundSpeedSlider.value = lookAroundSpeed;

        brightnessValue = defaultSettings.Brightness;
        brightnessSlider.value = brightnessValue;

        currentVSyncMode = defaultSettings.VSyncMode;
        vsyncListbox.value = currentVSyncMode;
        invertXAxis = defaultSettings.InputSettings.InvertXAxis;
        invertYAxis = defaultSettings.InputSettings.InvertYAxis;
        invertX.isOn = invertXAxis;
        invertY.isOn = invertYAxis;

        currentShadowQualityID = defaultSettings.CurrentQualityProperties.ShadowQuality;
        shadowsSettingsList.value = currentShadowQualityID;
        currentTextureQualityID = defaultSettings.CurrentQualityProperties.TextureQuality;
        textureQualityList.value = currentTextureQualityID;
        anisotropicFiltering = defaultSettings.CurrentQualityProperties.AnisotropicFiltering;
        anisotropicFilteringToggle.isOn = anisotropicFiltering;
        antialiasing = defaultSettings.CurrentQualityProperties.Antialiasing;
        antialiasingToggle.isOn = antialiasing;
        ssao = defaultSettings.CurrentQualityProperties.SSAO;
        ssaoList.value = ssao;

        // Writes the defaults as the current settings, so the reset persists across restarts.
        settingSave.Save(settingsFile);

        ApplyChangedSettings();
        ApplyQualitySettings();
        // The dropdown is reselected from the applied resolution, not from the live screen, because
        // SetResolution may not have taken effect yet.
        ResolutionCurrentOption_Bck();

        // Copies every field back into its control and hides the apply button, which also sets the
        // full screen toggle and the quality and language dropdowns not set above.
        ResetControls();

        ChangeAudioMixer();
        UpdateListBoxes();
    }

    public void ResetControls()
    {
        //Interface reset
        fullScreenToggle.isOn = isFullScreen;
        // Same index pairing of languages and dropdown entries as in AddOptionsToLanguagesListbox;
        // a missing language gives -1.
        languagesListbox.value = languages.IndexOf(currentLanguage);
        showSubtitlesToggle.isOn = isShowingSubtitles;
        musicVolumeSlider.value = musicVolumeOnSlider;
        SFXVolumeSlider.value = SFXVolumeOnSlider;
        voiceVolumeSlider.value = voiceVolumeOnSlider;
        lookAroundSpeedSlider.value = lookAroundSpeed;
        brightnessSlider.value = brightnessValue;
        vsyncListbox.value = currentVSyncMode;

        invertX.isOn = invertXAxis;
        invertY.isOn = invertYAxis;

        qualitiesListbox.value = currentQualityLevel;
        shadowsSettingsList.value = currentShadowQualityID;
        textureQualityList.value = currentTextureQualityID;
        anisotropicFilteringToggle.isOn = anisotropicFiltering;
        antialiasingToggle.isOn = antialiasing;
        ssaoList.value = ssao;

        // Open dropdown lists are closed so none stays open after a reset or when leaving the
        // menu.
        shadowsSettingsList.Hide();
        textureQualityList.Hide();
        languagesListbox.Hide();
        ssaoList.Hide();
        vsyncListbox.Hide();
        qualitiesListbox.Hide();
        resolutionsListbox.Hide();

        applyButton.SetActive(false);
    }

    public void BackBtn()
    {
        // Discards pending edits: the key panel, the resolution dropdown and all other controls
        // return to the applied state.
        keyologyPanel.GetComponent<KeyBind>().ResetWindow();
        ResolutionCurrentOption_Bck();
        ResetControls();
    }

    void AddOptionsToGraphicQualitiesListbox()
    {
        qualitiesListbox.ClearOptions();
        // Exactly three entries, so only quality levels 0 to 2 can be picked, and the preset IDs
        // must stay within 0 to 2.
        qualitiesNames = new List<string>();
        qualitiesNames.Add(txtsDB.texts[105]);
        qualitiesNames.Add(txtsDB.texts[106]);
        qualitiesNames.Add(txtsDB.texts[107]);
        qualitiesListbox.AddOptions(qualitiesNames);
        // The quality level is reapplied here with the per-level options that override it, so
        // the shadow and texture lists built next read the applied values.
        ApplyQualitySettings();
        // Selects the applied level; a level above 2 is clamped by the dropdown.
        qualitiesListbox.value = currentQualityLevel;
    }

    public int GetQualityLevel(string qualityLevel)
    {
        string[] qNames = QualitySettings.names;

        // Linear search by name over the engine's quality levels; an empty or unknown name gives
        // 0.
        for (int i = 0; i < qNames.Length; i++)
        {
            if (qNames[i] == qualityLevel)
            {
                return i;
            }
        }
        return 0;
    }

    void ChangeAudioMixer()
    {
        // Reads the sliders, not the applied fields, so it reflects whatever the controls hold
        // when called; the three strings must match parameters exposed on masterMixer.
        masterMixer.SetFloat("MusicVolume", GetDb(musicVolumeSlider.value));
        masterMixer.SetFloat("SFXVolume", GetDb(SFXVolumeSlider.value));
        masterMixer.SetFloat("VoiceVolume", GetDb(voiceVolumeSlider.value));
    }

    public void ApplyChangedSettings()
    {
        if (fontsController != null)
        {
            fontsController.ChangeFont(currentLanguage);
        }
        
        // Values shared with gameplay go through DataContainer, and FillVeriables is called after
        // all of them are set.
        DataContainer._instance.UsedLanguage = currentLanguage;
        DataContainer._instance.ShowSubtitles = isShowingSubtitles;
        DataContainer._instance.LookAroundSpeed = lookAroundSpeed;
        DataContainer._instance.InvertXAxis = invertXAxis;
        DataContainer._instance.InvertYAxis = invertYAxis;
        DataContainer._instance.FillVeriables();

        //Apply brightness and ssao to main menu camera and game camera
        cameraPrefab.GetComponent<BeautifyEffect.Beautify>().brightness = brightnessValue;
        // Brightness is written to both the prefab and the live menu camera, since the menu camera
        // is a separate object.
        mainMenuCamera.GetComponent<BeautifyEffect.Beautify>().brightness = brightnessValue;

        ApplySSAO();

        if (UIController._instance != null)
        {
            UIController._instance.ChangeInterfaceLang();
        }
    }

    private void ApplySSAO()
    {
        // Starts from the prefab's current sample count, so an ssao value outside 0 to 3 keeps
        // SSAO enabled with that count unchanged.
        SSAOPro.SampleCount samplesCount = cameraPrefab.GetComponent<SSAOPro>().Samples;
        bool isEnabled = true;
        if (ssao == 0)
        {
            samplesCount = SSAOPro.SampleCount.High;
        }
        else if (ssao == 1)
        {
            samplesCount = SSAOPro.SampleCount.Medium;
        }
        else if (ssao == 2)
        {
            samplesCount = SSAOPro.SampleCount.Low;
        }
        else if (ssao == 3)
        {
            isEnabled = false;
        }
        // Both cameras get the same enabled state; sample counts are only written when SSAO stays
        // on.
        cameraPrefab.GetComponent<SSAOPro>().enabled = isEnabled;
        mainMenuCamera.GetComponent<SSAOPro>().enabled = isEnabled;
        if (isEnabled)
        {
            cameraPrefab.GetComponent<SSAOPro>().Samples = samplesCount;
            mainMenuCamera.GetComponent<SSAOPro>().Samples = samplesCount;
        }
    }

    private void ChangeResoulution(int _width, int _height, bool _isFullScreen)
    {
        // Applies the size and full screen mode together; Screen.SetResolution takes effect later,
        // which is why ResetToDefault reselects from the applied size.
        Screen.SetResolution(_width, _height, _isFullScreen);
    }

    private List<QualitySettingsSet> CreateQualitiesSet()
    {
        List<QualitySettingsSet> sets = new List<QualitySettingsSet>();
        // Three presets, matched against the advanced controls in CheckQualitySet; their setID
        // values double as qualitiesListbox indices.
        sets.Add(new QualitySettingsSet(0, 0, 0, true, true, 1));
        sets.Add(new QualitySettingsSet(1, 1, 1, false, true, 2));
        sets.Add(new QualitySettingsSet(2, 2, 1, false, false, 3));
        return sets;
    }

    public void ChangeQualitySet()
    {
        // Only the advanced controls change; the fields stay as they are until ApplySettings.
        ChangeFields(qualitySettingsSets[qualitiesListbox.value]);
    }

    private void ChangeFields(QualitySettingsSet set)
    {
        shadowsSettingsList.value = set.shadowQuality;
        textureQualityList.value = set.textureQuality;
        anisotropicFilteringToggle.isOn = set.anisotropicFiltering;
        antialiasingToggle.isOn = set.antialiasing;
        ssaoList.value = set.ssao;
    }

    private int CheckQualitySet()
    {
        // Presets are checked in list order, and the first whose five values all equal the
        // controls wins; -1 means none match.
        foreach (QualitySettingsSet set in qualitySettingsSets)
        {
            if (CompareSet(set))
            {
                return set.setID;
            }
        }
        return -1;
    }

    private bool CompareSet(QualitySettingsSet set)
    {
        // All five advanced controls must match for the preset to count.
        if ( shadowsSettingsList.value == set.shadowQuality &&
             textureQualityList.value == set.textureQuality &&
             anisotropicFilteringToggle.isOn == set.anisotropicFiltering &&
             antialiasingToggle.isOn == set.antialiasing &&
             ssaoList.value == set.ssao)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private string GetLanguage()
    {

        // Picks the default language key from the OS language; Portuguese maps to the Brazilian
        // key.
        if (Application.systemLanguage == SystemLanguage.English)
        {
            return "English";

        }
        else if (Application.systemLanguage == SystemLanguage.Polish)
        {
            return "Polski";

        }
        else if (Application.systemLanguage == SystemLanguage.Portuguese)
        {
            return "Portuguese-Brazilian";
        }
        else if (Application.systemLanguage == SystemLanguage.German)
        {
            return "German";
        }
        else if (Application.systemLanguage == SystemLanguage.French)
        {
            return "French";

        }
        else if (Application.systemLanguage == SystemLanguage.Russian)
        {
            return "Russian";

        }
        else if (Application.systemLanguage == SystemLanguage.Chinese)
        {
            return "Chinese";
        }
        else if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            return "Spanish";
        }
        else if(Application.systemLanguage == SystemLanguage.Turkish)
        {
            return "Turkish";
        }
        else if (Application.systemLanguage == SystemLanguage.Italian)
        {
            return "Italian";
        }
        // Any system language not listed above, including Japanese and Korean, falls back to
        // English.
        return "English";
    }
}
