/*
 * Opens a level through the loading scene after storing its name, or returns to the menu. Each
 * blacks the screen first when a BlackScreen instance exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class LoadingLevel : MonoBehaviour
{
    public void LoadLevel(string lvlName)
    {
        if(BlackScreen._instance != null)
        {
            BlackScreen._instance.SetBlackScreen();
        }

        PlayerPrefsSettings pps = new PlayerPrefsSettings();
        pps.SaveLevel(lvlName);
        SceneManager.LoadScene("0_LoadingScreen");
    }
    public void LoadMenu()
    {
        // The menu scene loads even without a DataContainer.
        if(DataContainer._instance != null)
        {
            DataContainer._instance.ReturnToMenu = true;
        }

        if(BlackScreen._instance != null)
        {
            BlackScreen._instance.SetBlackScreen();
        }

        SceneManager.LoadScene("0_Menu");
    }
}
