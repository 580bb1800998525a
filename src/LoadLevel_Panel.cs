/*
 * Level-select panel actions. Starting a level clears LevelManager's level id, hides the pause
 * panel, stores the level and opens the loading scene. A checkpoint save rewrites the stored level
 * and checkpoint ids.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class LoadLevel_Panel : MonoBehaviour
{
    int levelId;

    public void DeleteSavings()
    {
        // Without a LevelManager in the scene, nothing is cleared.
        if (FindObjectOfType<LevelManager>())
        {
            LevelManager lm = FindObjectOfType<LevelManager>();
            lm.levelId = -1;
        }
    }

    public void SetLevelId(int _levelId)
    {
        levelId = _levelId;
    }

    public void SaveCheckopint(int checkpoint)
    {
        GameSaveFile gameSaveFile = new GameSaveFile();
        
        GameSave gameSave = new GameSave();
        gameSaveFile = gameSave.Load();
        // levelId is the int default 0 until SetLevelId runs.
        gameSaveFile.LevelID = levelId;
        gameSaveFile.CheckpointID = checkpoint;

        gameSave.Save(gameSaveFile);

        }

    public void LoadLevel(string level)
    {
        DeleteSavings();

        if (PausePanelController._instance != null)
        {
            PausePanelController._instance.HidePausePanel();
        }

        PlayerPrefsSettings pps = new PlayerPrefsSettings();
        pps.DeleteSavingAndStayLevel(level);
        SceneManager.LoadScene("0_LoadingScreen");
    }

    public void BackToScene()
    {
    }
}
