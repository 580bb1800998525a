/*
 * Keeps settings and localized texts on an object that survives scene loads, reached through
 * _instance, which each Awake overwrites. FillVeriables pulls every text set from XMLDataLoader
 * and stores it in the properties. It then pushes the texts to whichever of ObjectivesDB, ItemsDB,
 * UIController and GameManager exist, ending with the interface language and the settings. The
 * text properties stay null until it runs.
 */
using Eppy;
using System.Collections.Generic;
using UnityEngine;

public class DataContainer : MonoBehaviour {

    #region PUBLIC_VARIABLES
    /// <summary>
    /// These are initial sizes only; FillVeriables replaces the arrays with the loader's.
    /// </summary>
    public string[,] sideObjectives = new string[4, 5];
    public string[,] sideObjectivesDescs = new string[4, 5];
    public string[] sideObjectivesNames = new string[3];
    #endregion

    #region INSTANCE
    public static DataContainer _instance;
    #endregion

    #region DATA_VARIABLES

    private bool returnToMenu = false;

    #endregion

    #region PRIVATE_VARIABLES
    private FPSLimiter fpsLimiter = null;

    /// <summary>
    /// The defaults are English, subtitles on and a look speed of 2.8; both axis inversions start
    /// false.
    /// </summary>
    private string usedLanguage = "English";
    private bool showSubtitles = true;
    private float lookAroundSpeed = 2.8f;
    #endregion

    #region PROPERTIES
    public string UsedLanguage
    {
        get
        {
            return usedLanguage;
        }

        set
        {
            usedLanguage = value;
        }
    }

    public List<string> ObjectivesTexts
    {
        get;
        set;
    }

    public List<string> PlotsTexts
    {
        get;
        set;
    }

    public Dictionary<int, string> ItemsTexts
    {
        get;
        set;
    }

    public List<string> LocalizedTexts
    {
        get;
        set;
    }

    public List<string> Languges
    {
        get;
        set;
    }

    public Dictionary<int, string> Tips
    {
        get;
        set;
    }

    public bool ReturnToMenu
    {
        get
        {
            return returnToMenu;
        }

        set
        {
            returnToMenu = value;
        }
    }

    public bool ShowSubtitles
    {
        get
        {
            return showSubtitles;
        }

        set
        {
            showSubtitles = value;
        }
    }

    public float LookAroundSpeed
    {
        get
        {
            return lookAroundSpeed;
        }

        set
        {
            lookAroundSpeed = value;
        }
    }

    public bool InvertXAxis
    {
        get;
        set;
    }

    public bool InvertYAxis
    {
        get;
        set;
    }
    #endregion

    #region UNITY_CALBAKS
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
        fpsLimiter = GetComponent<FPSLimiter>();
        _instance = this;
    }
    #endregion

    #region PUBLIC_METHODS

    public void FillVeriables()
    {
        Tuple<List<string>, List<string>> objectivesTexts = XMLDataLoader._instance.LoadObjectivesa();
        // Only the first list of the objectives pair is kept.
        ObjectivesTexts = objectivesTexts.Item1;

        Tuple<string[,], string[,], string[]> sideObjectivesTexts = XMLDataLoader._instance.LoadSideObjectives();
        sideObjectives = sideObjectivesTexts.Item1;
        sideObjectivesDescs = sideObjectivesTexts.Item2;
        sideObjectivesNames = sideObjectivesTexts.Item3;

        PlotsTexts = XMLDataLoader._instance.LoadPlots();
        ItemsTexts = XMLDataLoader._instance.LoadItems();
        LocalizedTexts = XMLDataLoader._instance.LoadInterface();
        Tips = XMLDataLoader._instance.LoadTips();


        // Each receiver is null-checked, so this also works in scenes where some are absent.
        if (ObjectivesDB._instance != null)
        {
            ObjectivesDB._instance.plots = PlotsTexts;
        }


        if (ItemsDB._instance != null)
        {
            ItemsDB._instance.texts = ItemsTexts;
        }

        if (UIController._instance != null)
        {
            UIController._instance.ChangeInterfaceLang();
        }

        if (GameManager._instance != null)
        {
            GameManager._instance.ApplySettings();
        }
    }

    /// <summary>
    /// A target of -1 turns frame-rate targeting off, and any other value is passed on as the
    /// target; an FPSLimiter must be on this object.
    /// </summary>
    public void SetTargeting(int target)
    {
        if (target != -1)
        {
            fpsLimiter.SetCanTargeting(true);
            fpsLimiter.SetTargetFrameRate(target);
        }
        else
        {
            fpsLimiter.SetCanTargeting(false);
        }
    }

    #endregion
}
