/*
 * Moves the main-menu camera between fixed viewpoints and shows the matching UI panel after a
 * delay. Each MoveCameraTo method records a target pose through StartLerping, hides the main menu
 * panel if it is visible and schedules a panel through Invoke, while FixedUpdate eases the camera
 * toward that pose. StartMenu begins the sequence, and one second later ChangeSpeed makes later
 * moves faster and their panels appear sooner. Other menu code reaches this object through the
 * static _instance, which is set in Start.
 */
using UnityEngine;

public class MenuCameraController : MonoBehaviour {

    public static MenuCameraController _instance;

    public Transform manuCamera;
    public AudioSource music;
    float timeTakenDuringLerp = 1f;    
    float speed = 150;
    float invokePanelTime = 4f;

    [Header("Panels Controllers")]
    public PanelController menuPanelController;
    public PanelController optionsPanelController;
    public PanelController storiesPanelContoller;
    public PanelController creditsController;

    [Header("Targets")]
    public Transform mainMenuTarget;    
    public Transform creditsTarget;
    public Transform optionsTarget;

    Vector3 positionTarget;
    Quaternion rotationTarget;

    bool isLerping;
    float timeStartedLerping;
    float targetAlpha;

    public CreditsInMainMenu creditsInMain;

    /// <summary>
    /// The cursor starts hidden and locked; UnlockCursor releases it once the menu is shown.
    /// </summary>
    void Awake() {
        Cursor.visible = false;
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        Cursor.lockState = CursorLockMode.Locked;
    }

    void Start() {
        _instance = this;

        // When the flag is false nothing starts here, and StartMenu has to be called explicitly.
        if (DataContainer._instance.ReturnToMenu) {
            StartMenu();
        }
    } 
    
    public void StartMenu() {
        PlayMusic();
        Invoke("ShowMainMenu", 0f);
        Invoke("UnlockCursor", 0f);
        Invoke("ChangeSpeed", 1);
    }

    public void MoveCameraToMainMenuView() {
        StartLerping(mainMenuTarget);
        Invoke("InvokeMainMenuPanel", invokePanelTime);
    }

    void UnlockCursor() {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    /// <summary>
    /// Lowers the divisor used in FixedUpdate from 150 to 40, so each step covers more of the
    /// remaining distance, and shortens the main-menu panel delay from 4 to 1.8 seconds.
    /// </summary>
    void ChangeSpeed() {
        speed = 40;
        invokePanelTime = 1.8f;
    }

    public void MoveCameraToOptionsView() {
        StartLerping(optionsTarget);
        if (menuPanelController.visible) {
            menuPanelController.HidePanel();
        }
        Invoke("InvokeOptionsPanel", 1.8f);
    }

    public void MoveCameraToSideStoriesView() {
        // Uses the same viewpoint as the options view.
        StartLerping(optionsTarget);
        if (menuPanelController.visible) {
            menuPanelController.HidePanel();
        }
        Invoke("InvokeSideStoriesPanel", 1.8f);
    } 

    public void MoveCameraToCreditsView() {
        StartLerping(creditsTarget);
        if (menuPanelController.visible) {
            menuPanelController.HidePanel();
        }
        Invoke("InvokeCreditsPanel", 1.8f);
    }

    void InvokeCreditsPanel() {
        if (!creditsController.visible) {
            creditsController.ShowPanel();
            if(creditsInMain != null) {
                creditsInMain.StartCredits();
            }
        }
    }

    void StartLerping(Transform target) {
        positionTarget = target.position;
        rotationTarget = target.rotation;
        timeStartedLerping = Time.time;
        isLerping = true;
    }

    void PlayMusic() {
        music.enabled = true;
    }

    void FixedUpdate() {
        if (isLerping) {
            float timeSinceStarted = Time.time - timeStartedLerping;
            // Lerp clamps its factor to 1. With speed 40, each step moves 1/40 of the remaining
            // distance one second after the move began, and the full distance after 40 seconds.
            // Earlier steps are smaller, which gives an ease-in toward the target.
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            manuCamera.transform.rotation = Quaternion.Lerp(manuCamera.transform.rotation, rotationTarget, percentageComplete / speed);
            manuCamera.transform.position = Vector3.Lerp(manuCamera.transform.position, positionTarget, percentageComplete / speed);
        }
    }

    void ShowMainMenu() {
        InvokeMainMenuPanel();
    }

    void InvokeOptionsPanel() {
        if (!optionsPanelController.visible) {
            optionsPanelController.ShowPanel();
        }
    }

    void InvokeSideStoriesPanel() {
        if (!storiesPanelContoller.visible) {
            storiesPanelContoller.ShowPanel();
        }
    }

    void InvokeMainMenuPanel() {
        if(!menuPanelController.visible) {
            menuPanelController.ShowPanel();
        }
    }

}
