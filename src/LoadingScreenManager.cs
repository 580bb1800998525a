/*
 * Picks the loading-screen content for the level saved in player prefs and starts loading that
 * level. Awake loads the interface texts, either from DataContainer or by parsing interfaceXML,
 * and registers the static instance. Start then finds the matching panel, labels the continue
 * button and starts the load. GetDescription and GetPicture serve that panel's content and fall
 * back to an empty string or defaultPicture when no panel matched.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenManager : MonoBehaviour
{
    //loading panels list
    public List<LoadingScreenPanel> loadingScreenPanels = new List<LoadingScreenPanel>();
    //loading screen manager instance
    public static LoadingScreenManager _instance;
    public bl_SceneLoader sceneLoader;
    public TextAsset interfaceXML;
    public Text btnContinue;
    public FontsController fontController;
    public Sprite defaultPicture;
    //current loading panel
    private LoadingScreenPanel currentLoadingPanel;
    //localized texts by line in XML
    private List<string> interfaceTexts = new List<string>();

    /// <summary>
    /// Awake runs before Start, so interfaceTexts is filled before Start reads index 0 from it.
    /// </summary>
    void Awake()
    {
        Cursor.visible = false;
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        Cursor.lockState = CursorLockMode.Locked;

        _instance = this;

        // Shared texts from DataContainer win; only without it is the local interfaceXML parsed.
        if (DataContainer._instance != null)
        {
            interfaceTexts = DataContainer._instance.LocalizedTexts;
        }
        else
        {
            XMLDataLoader xmlLoader = new XMLDataLoader();
            interfaceTexts = xmlLoader.LoadInterface(interfaceXML);
        }
    }

    void Start()
    {
        // Time scale and audio pause are global and carry over between scenes, so they are reset
        // here before loading.
        Time.timeScale = 1;
        AudioListener.pause = false;
        PlayerPrefsSettings playerPrefsSettings = new PlayerPrefsSettings();
        string loadedLevel = playerPrefsSettings.GetSavedLevel();

        //try to find panel with this level
        foreach (LoadingScreenPanel loadingPanel in loadingScreenPanels)
        {
            // The first panel with an equal name wins; with no match currentLoadingPanel stays
            // null and both getters use their fallbacks.
            if (loadingPanel.loadingLevelName == loadedLevel) //if we find that panel it's ready to be used
            {
                currentLoadingPanel = loadingPanel;
                break;
            }
        }

        btnContinue.text = interfaceTexts[0];

        if (DataContainer._instance != null)
        {
            sceneLoader.SkipType = Lovatto.SceneLoader.SceneSkipType.Button;
        }
        else
        {
            sceneLoader.SkipType = Lovatto.SceneLoader.SceneSkipType.Button;
        }

        bl_SceneLoaderUtils.GetLoader.LoadLevel(loadedLevel);

        if (DataContainer._instance != null && fontController != null)
        {
            fontController.ChangeFont(DataContainer._instance.UsedLanguage);
        }
    }

    public string GetDescription()
    {
        if (currentLoadingPanel != null && currentLoadingPanel.loadDescription)
        {
            // descriptionId indexes the same interfaceTexts list as the button label and must be
            // within its range.
            return interfaceTexts[currentLoadingPanel.descriptionId];
        }

        return string.Empty;
    }

    public Sprite GetPicture()
    {
        if (currentLoadingPanel != null && currentLoadingPanel.picture != null)
        {
            return currentLoadingPanel.picture;
        }

        return defaultPicture;
    }
}
