/*
 * Two button handlers: one reads the save, blacks the screen and loads the loading screen; the
 * other flags a return to the menu, blacks the screen and opens the menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevelOnButton : MonoBehaviour
{
    public void LoadCurrentLevel()
    {
        GameSave gameSave = new GameSave();
        GameSaveFile sf = new GameSaveFile();
        sf = gameSave.Load();
        BlackScreen._instance.SetBlackScreen();
        GameManager._instance.LoadLoadingScreen();
    }

    public void LoadMenu()
    {
        if(DataContainer._instance != null)
        {
            DataContainer._instance.ReturnToMenu = true;
        }
        
        BlackScreen._instance.SetBlackScreen();
        SceneManager.LoadScene("0_Menu");
    }
}
