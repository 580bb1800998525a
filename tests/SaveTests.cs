/*
 * Checks game_data.sav under dataPath through PlayerPrefsSettings and GameSave. The first test
 * sets and clears the saved level and the game-end flag. The second saves a full GameSaveFile and
 * resets it to just the level. The third writes a Hashtable with BinaryFormatter into the save
 * path and expects Load to throw.
 */
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void LevelProgressIsKeptInGameDataSav()
    {
        var prefs = new PlayerPrefsSettings();
        // Deleting first means the "1_Piwnica" value below is what GetSavedLevel returns when no
        // save exists.
        new GameSave().DeleteSavedData();
        Assert.False(prefs.CheckHavingSavedLevel());
        Assert.Equal("1_Piwnica", prefs.GetSavedLevel());

        prefs.SaveLevel("3_Ogrod");
        Assert.True(File.Exists(Path.Combine(dataPath, "game_data.sav")));
        Assert.True(prefs.CheckHavingSavedLevel());
        // A second PlayerPrefsSettings reads the level back, so it must come from the file and not
        // from the first instance.
        Assert.Equal("3_Ogrod", new PlayerPrefsSettings().GetSavedLevel());

        prefs.SaveGameEnd();
        Assert.True(prefs.CheckGameEnd());
        prefs.DeleteGameEnd();
        Assert.False(prefs.CheckGameEnd());
        // Setting and clearing the game-end flag leaves the saved level as it was.
        Assert.Equal("3_Ogrod", prefs.GetSavedLevel());
    }

    [Fact]
    public void DeleteSavingAndStayLevelKeepsOnlyTheLevel()
    {
        var file = new GameSaveFile { currentLevel = "2_Mieszkanie2", CheckpointID = 4, endGame = true };
        file.OwnedItems.Add(3);
        file.ToggleObjectsState[7] = true;
        new GameSave().Save(file);
        // Confirms the dictionary entry survives a save and load, so the empty dictionary below
        // comes from the reset and not from a lost write.
        Assert.True(new GameSave().Load().ToggleObjectsState[7]);

        new PlayerPrefsSettings().DeleteSavingAndStayLevel("2_Mieszkanie2");

        GameSaveFile after = new GameSave().Load();
        Assert.Equal("2_Mieszkanie2", after.currentLevel);
        // The reset checkpoint is -1, not 0.
        Assert.Equal(-1, after.CheckpointID);
        Assert.Empty(after.OwnedItems);
        Assert.Empty(after.ToggleObjectsState);
        Assert.False(after.endGame);
    }

    [Fact]
    public void ASaveHoldingATypeOutsideTheAllowedSetIsRefused()
    {
        using (var stream = File.Create(Path.Combine(dataPath, "game_data.sav")))
            new BinaryFormatter().Serialize(stream, new Hashtable { { "level", "1_Piwnica" } });

        // Load must refuse the file with SerializationException rather than hand back its content.
        Assert.Throws<SerializationException>(() => new GameSave().Load());
    }
}
