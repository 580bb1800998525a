/*
 * Holds session progress and drives level flow. Awake registers the static instance and applies
 * settings. When a save file exists, Awake copies its items, plots, objectives, NPC and toggle
 * state into this object and the scene, and may jump to the saved checkpoint. During play other
 * code adds plot, objective, NPC and toggle ids here, and SaveGameDataByCheckpoint writes them
 * back to disk with the item lists. LoadLevel and GameOver lock the player, then use delayed
 * Invoke calls to change scene or show the death screen; Update handles the Tab panel toggle and
 * the mask key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SmartFPController;

public class GameManager : MonoBehaviour
{
    public enum PlayerState { normal , death, madness, caught}
    
    public static GameManager _instance;

    [HideInInspector]
    public bool moverMode;
    public AudioClip deathAudioClip;
    public Transform player;

    private ItemsDB itemsDB;
    private ItemPanelContoller itemPanelController;

    private GameSaveFile gameSaveFile;
    private GameSave gameSave;
    
    public PlayerState playerState;

    [HideInInspector]
    public bool canOpenHistoryPanel = false;
    public SettingsManager settingsManager;
    string loadingScreenLevelName = "0_LoadingScreen";
    string menuLevelName = "0_Menu";
    string loadLevelName = string.Empty;
    bool withoutBlackScreen;
    [HideInInspector]
    public bool panelIsOn;

    [HideInInspector]
    public List<int> collectedItems = new List<int>();
    [HideInInspector]
    public List<int> ownedItems = new List<int>();
    [HideInInspector]
    public List<int> plots = new List<int>();
    [HideInInspector]
    public List<int> objectives = new List<int>();
    [HideInInspector]
    public string sideObjective_0 = "00000";
    [HideInInspector]
    public string sideObjective_1 = "00000";
    [HideInInspector]
    public string sideObjective_2 = "00000";
    [HideInInspector]
    public List<int> talkedWithNPC = new List<int>();
    /// <summary>
    /// Keys are toggle ids; values are the state given when the id was first registered.
    /// </summary>
    [HideInInspector]
    public Dictionary<int, bool> toggledObjects = new Dictionary<int, bool>();
    
    private void Awake()
    {
        _instance = this;
        settingsManager.SetSettings();
        settingsManager.SetSettings2();
        // Time scale and the audio pause are global and survive scene loads, so they are reset
        // here.
        Time.timeScale = 1f;
        AudioListener.pause = false;
        itemsDB = FindObjectOfType<ItemsDB>();
        itemPanelController = FindObjectOfType<ItemPanelContoller>();
        gameSave = new GameSave();
        if (gameSave.FileExsist())
        {
            gameSaveFile = gameSave.Load();
            LoadSavings();
        }
    }

    public void ApplySettings()
    {
        if (DataContainer._instance != null)
        {
            SmartFPController.GameSettings.LookSensitivity = DataContainer._instance.LookAroundSpeed;
            SmartFPController.GameSettings.InvertLookX = DataContainer._instance.InvertXAxis;
            SmartFPController.GameSettings.InvertLookY = DataContainer._instance.InvertYAxis;
        }
        if(TipBoxController._instance != null)
        {
            TipBoxController._instance.ChangeShowingSubtitles();
        }
    }

    private void LoadSavings()
    {
        itemsDB.collectedItems = gameSaveFile.CollectedItems;
        itemsDB.ownedItems = gameSaveFile.OwnedItems;
        // SaveGameDataByCheckpoint always writes three entries, so a non-empty list is assumed to
        // hold at least three.
        if(gameSaveFile.SideObjectives.Count > 0)
        {
            sideObjective_0 = gameSaveFile.SideObjectives[0];
            sideObjective_1 = gameSaveFile.SideObjectives[1];
            sideObjective_2 = gameSaveFile.SideObjectives[2];
        }
        // Runs after ownedItems is replaced, so the panel is built from the loaded ids.
        itemPanelController.InstantiateOwnedItemsAtStart(itemsDB);
        plots = gameSaveFile.Plots;
        objectives = gameSaveFile.Objectives;
        if(gameSaveFile.TalkedWithNPC.Count > 0)
        {
            talkedWithNPC = gameSaveFile.TalkedWithNPC;
        }
        if (gameSaveFile.ToggleObjectsState.Count > 0)
        {
            toggledObjects = gameSaveFile.ToggleObjectsState;
        }
        if (FindObjectOfType<LevelManager>())
        {
            LevelManager _lm = FindObjectOfType<LevelManager>();
            // A checkpoint is restored only in the same level and only when one was recorded;
            // LoadLevel saves -1, so entering a new level starts from its beginning.
            if (_lm.levelId == gameSaveFile.LevelID && gameSaveFile.CheckpointID != -1)
            {
                _lm.LoadCheckpoint(gameSaveFile.CheckpointID);
            }
        }
        if (EyeMaskController._instance != null)
        {
            EyeMaskController._instance.owned = gameSaveFile.EyeMaskOwned;
        }
        else
        {
            FindObjectOfType<EyeMaskController>().owned = gameSaveFile.EyeMaskOwned;
        }
    }
    
    public void LoadLevel(string _levelName, bool withoutBlackScreen)
    {
        loadLevelName = _levelName;
        LockPlayer();
        BlackScreen._instance.Fade(2f, 1f);
        CursorController._instance.EnabledCursor(false);
        // -1 clears the saved checkpoint before the scene change; see LoadSavings.
        SaveGameDataByCheckpoint(-1);
        if (loadLevelName != menuLevelName)
        {
            // Only the loading-screen path records the target level name through
            // PlayerPrefsSettings.
            if (!withoutBlackScreen)
            {
                SaveGameLevel(false);
            }
            // The parameter shadows the field, so it is stored here for LoadLoadingScreen, which
            // runs later by name.
            this.withoutBlackScreen = withoutBlackScreen;
            // The two-second delay lets the half-second fade to black finish before the scene
            // changes.
            Invoke("LoadLoadingScreen", 2f);
        }
        else
        {
            Invoke("LoadMenu", 2f);
        }
    }

    public void GameOver()
    {
        // No sound plays when the player is caught; DeathTrigger also clears the clip for its
        // kills.
        if (deathAudioClip != null && playerState != PlayerState.caught)
        {
            GetComponent<AudioSource>().PlayOneShot(deathAudioClip, 1f);
        }
        LockPlayer();
        CursorController._instance.EnabledCursor(false);
        // Madness and caught wait longer than death; the normal state shows no death screen.
        if(playerState == PlayerState.death)
        {
            Invoke("SetDeathScreen", 1.5f);
        }
        else if (playerState == PlayerState.madness || playerState == PlayerState.caught)
        {
            Invoke("SetDeathScreen", 3.5f);
        }
    }
    
    private void LockPlayer()
    {
        // Blocks the pause panel, movement and mouse look; nothing in this class undoes it,
        // because a scene change or death screen follows.
        PausePanelController._instance.canOpenPausePanel = false;
        CameraControll._instance.EnabledFPC(false);
        CameraControll._instance.EnabledCameraLooking(false);
    }
    

    public void AddObjective(int objectiveId)
    {
        // Duplicates are ignored, so re-adding an id does not make it the current objective again.
        if (!objectives.Contains(objectiveId))
        {
            objectives.Add(objectiveId);
        }
    }

    public bool ReachedObjective(int objectiveId)
    {
        if (objectives.Contains(objectiveId))
        {
            return true;
        }
        return false;
    }

    public int GetCurrentObjective()
    {
        // The current objective is the most recently added id, or -1 when there is none; for
        // objectives [3, 7] it returns 7.
        if(objectives.Count > 0)
        {
            return objectives[objectives.Count - 1];
        }
        return -1;
    }

    public void AddPlot(int plotId)
    {
        if (!plots.Contains(plotId))
        {
            plots.Add(plotId);
        }
    }

    public bool ReachedPlot(int plotId)
    {
        if (plots.Contains(plotId))
        {
            return true;
        }
        return false;
    }

    public void AddTalkedWithNPC(int npcID)
    {
        if (!talkedWithNPC.Contains(npcID))
        {
            talkedWithNPC.Add(npcID);
        }
    }

    public void AddToggledObjects(int id, bool toggleAtStart)
    {
        // -1 is ignored, and the first state stored for an id is kept.
        if (id != -1 && !toggledObjects.ContainsKey(id))
        {
            toggledObjects.Add(id, toggleAtStart);
        }
    }
    
    public void LoadLoadingScreen()
    {
        // false means going through the loading-screen scene; true loads the target scene
        // directly.
        if (!withoutBlackScreen)
        {
            SceneManager.LoadScene(loadingScreenLevelName);
        }
        else
        {
            SceneManager.LoadScene(loadLevelName);
        }
    }
    
    public void LoadMenu()
    {
        if(DataContainer._instance != null)
        {
            DataContainer._instance.ReturnToMenu = true;
        }
        SceneManager.LoadScene(menuLevelName);
    }

    public void SetDeathScreen()
    {
        // Stops ray interaction and sets the inventory cursor before BlackScreen builds the end
        // screen.
        RayController._instance.enabled = false;
        CursorController._instance.UnlockCursor(false);
        CursorController._instance.SetInventoryNormalCursor();
        BlackScreen._instance.SetDeathScreen();
    }
    
    private void SaveGameLevel(bool gameEnd)
    {
        PlayerPrefsSettings pps = new PlayerPrefsSettings();
        pps.SaveLevel(loadLevelName);
    }

    /// <summary>
    /// currentLevel is copied from the existing save file, if any. Lists are stored by reference,
    /// not copied.
    /// </summary>
    public void SaveGameDataByCheckpoint(int checkpointId)
    {
        GameSaveFile gsf = new GameSaveFile();
        // Reads the existing file on every save just to carry currentLevel over.
        GameSaveFile _load = gameSave.FileExsist() ? gameSave.Load() : new GameSaveFile();
        gsf.currentLevel = _load.currentLevel;
        gsf.CollectedItems = itemsDB.collectedItems;
        gsf.OwnedItems = itemsDB.ownedItems;
        gsf.Plots = plots;
        gsf.Objectives = objectives;
        List<string> sideObjectives = new List<string>();
        // Side objectives come from ObjectivesPanelController, not from this class's sideObjective
        // fields, which only LoadSavings fills.
        sideObjectives.Add(ObjectivesPanelController._instance.sideObjective_0);
        sideObjectives.Add(ObjectivesPanelController._instance.sideObjective_1);
        sideObjectives.Add(ObjectivesPanelController._instance.sideObjective_2);
        gsf.SideObjectives = sideObjectives;
        gsf.TalkedWithNPC = talkedWithNPC;
        gsf.ToggleObjectsState = toggledObjects;
        if (FindObjectOfType<LevelManager>())
        {
            LevelManager _lm = FindObjectOfType<LevelManager>();
            // Without a LevelManager, LevelID and CheckpointID keep their -1 defaults; a
            // LevelManager whose levelId is -1 also leaves LevelID at -1.
            if (_lm.levelId != -1)
            {
                gsf.LevelID = _lm.levelId;
            }
            gsf.CheckpointID = checkpointId;
        }

        // EyeMaskOwned stays false unless the mask is currently owned.
        if(EyeMaskController._instance != null && EyeMaskController._instance.owned)
        {
            gsf.EyeMaskOwned = true;
        }

        gameSave.Save(gsf);
    }

    public void GameEnd()
    {
        // Assumes a save file exists; File.Open with FileMode.Open throws on a missing file.
        GameSaveFile _load = gameSave.Load();
        _load.endGame = true;
        gameSave.Save(_load);
    }
    
    private void Update()
    {
        if (SmartFPController.SmartInputManager.tabAction)
        {
            // Tab works when the pause panel is closed and both the pause and history panels may
            // open, or at any time in item-view or mover mode.
            if ((!PausePanelController._instance.pausePanel.activeInHierarchy && PausePanelController._instance.canOpenPausePanel 
                && canOpenHistoryPanel) || (ItemsController._instance.viewItemMode || moverMode))
            {
                // panelIsOn selects lock or unlock; this class never assigns it.
                if (!panelIsOn)
                {
                    PausePanelController._instance.LockPlayer();
                }
                else
                {
                    PausePanelController._instance.UnlockPlayer();
                }
                ObjectivesPanelController._instance.SetObjectivesPanel(!panelIsOn);
                if (moverMode)
                {
                    // In mover mode the cursor is freed and shown after either toggle.
                    Cursor.lockState = CursorLockMode.None;
                    Cursor.visible = true;
                }
            }
        }

        // The exact timeScale check keeps the mask from toggling while time is paused or slowed.
        if (SmartFPController.SmartInputManager.maskAction && Time.timeScale == 1f 
            && EyeMaskController._instance != null)
        {
            EyeMaskController._instance.ToggleMask();
        }
    }
}
