/*
 * Back button handler: tells SettingsManager, moves the menu camera to the main view, then fades
 * out the options panel.
 */
using UnityEngine;

public class OptionsController : MonoBehaviour {

    public PanelController optionsPanelController;

	public void BackToMainMenu()
    {
        SettingsManager._instance.BackBtn();
        MenuCameraController._instance.MoveCameraToMainMenuView();
        optionsPanelController.HidePanel();
    }
}
