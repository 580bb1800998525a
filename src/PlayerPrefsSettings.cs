/*
 * Reads and writes game progress through GameSave: each call loads the save file, changes one
 * field such as the current level or the end-game flag, and saves it back. Only
 * UpdateResolutionPrefs touches PlayerPrefs, and it deletes every key.
 */
using UnityEngine;

public class PlayerPrefsSettings
{
    public PlayerPrefsSettings()
    {
    }

    public void SaveLevel(string saveLevelName)
    {
        GameSave saveSystem = new GameSave();
        GameSaveFile settingsFile = saveSystem.Load();

        settingsFile.currentLevel = saveLevelName;

        saveSystem.Save(settingsFile);
    }

    public void DeleteSavingAndStayLevel(string saveLevelName)
    {
        GameSave saveSystem = new GameSave();
        // A fresh GameSaveFile drops every other saved field and keeps only the level name.
        GameSaveFile settingsFile = new GameSaveFile() ;

        settingsFile.currentLevel = saveLevelName;

        saveSystem.Save(settingsFile);
    }

    public void DeleteGameEnd()
    {
        GameSave saveSystem = new GameSave();
        GameSaveFile settingsFile = saveSystem.Load();

        settingsFile.endGame = false;

        saveSystem.Save(settingsFile);
    }

    public void SaveGameEnd()
    {
        GameSave saveSystem = new GameSave();
        GameSaveFile settingsFile = saveSystem.Load();

        settingsFile.endGame = true;

        saveSystem.Save(settingsFile);
    }

    public bool CheckGameEnd()
    {
        GameSave saveSystem = new GameSave();
        GameSaveFile settingsFile = saveSystem.Load();

        return settingsFile.endGame;
    }

    public string GetSavedLevel()
    {
        // Falls back to this hard-coded first level when no level is saved.
        string level = "1_Piwnica";
        GameSave saveSystem = new GameSave();
        GameSaveFile settingsFile = saveSystem.Load();

        // An empty name gives the default; a null name is not equal to string.Empty and is
        // returned as null.
        if (settingsFile.currentLevel == string.Empty)
         level = "1_Piwnica";
        else if(settingsFile.currentLevel != string.Empty)
            level = settingsFile.currentLevel;
        else
            level = "1_Piwnica";

        return level;
    }

    public bool CheckHavingSavedLevel()
    {
        GameSave saveSystem = new GameSave();
        GameSaveFile settingsFile = saveSystem.Load();

        // Null also counts as a saved level here, since only string.Empty returns false.
        if (settingsFile.currentLevel == string.Empty)
            return false;
        else
            return true;
    }

    public void DeleteSavedLevel()
    {
        GameSave saveSystem = new GameSave();
        GameSaveFile settingsFile = saveSystem.Load();

        // The empty string marks "no saved level" for both GetSavedLevel and
        // CheckHavingSavedLevel.
        settingsFile.currentLevel = string.Empty;

        saveSystem.Save(settingsFile);
    }

    public void UpdateResolutionPrefs()
    {
        PlayerPrefs.DeleteAll();
    }
}
