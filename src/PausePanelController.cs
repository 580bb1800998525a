/*
 * Runs the in-game pause menu: Escape opens or closes it, freezing and restoring the game, and it
 * cross-fades between a menu CanvasGroup and an options CanvasGroup. LockPlayer records what was
 * enabled before it disables it, and UnlockPlayer writes those recorded values back, so the two
 * work as a pair. The fade is a small state machine that Update drives through currentGroup,
 * targetAlpha and the showOptions/showMenu flags. ShowOptions and BackToMenu fade one group out,
 * and on the frame it reaches zero Update swaps to the other group and fades that one in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class PausePanelController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; other scripts reach the pause panel through it.
    /// </summary>
    public static PausePanelController _instance;

    public GameObject pausePanel;
    public RayController rayController;
    [HideInInspector]
    public bool canOpenPausePanel = true;

    /// <summary>
    /// These four hold what the last LockPlayer call saw. Until LockPlayer runs they are false, so
    /// an earlier UnlockPlayer leaves the ray controller and cursor image disabled.
    /// </summary>
    bool rayControllerIsEnable;
    bool cursorImgIsEnable;
    bool mainObjectivePanelIsEnable;
    bool sideObjectivePanelIsEnable;

    // Alpha Canvas
    bool fading;
    CanvasGroup currentGroup;
    public CanvasGroup optionsGroup;
    public CanvasGroup menuGroup;
    public Button optionsBack;
    float targetAlpha;

    public EventSystem eventSystem;

    //Level panels
    public GameObject levelPanels;

    /// <summary>
    /// Start time of the current fade in unscaled seconds; realtimeSinceStartup is used because
    /// LockPlayer sets Time.timeScale to 0.
    /// </summary>
    private float lastTime;
    private bool showOptions;
    private bool showMenu;

    private void Awake()
    {
        _instance = this;
    }

    private void Update()
    {
        if(canOpenPausePanel)
        {
            // All three keys must report GetKeyDown in the same frame, and only while the pause
            // panel is showing.
            if (Input.GetKeyDown(KeyCode.T) && Input.GetKeyDown(KeyCode.I) && Input.GetKeyDown(KeyCode.P) && pausePanel.activeInHierarchy)
            {
                levelPanels.SetActive(!levelPanels.activeInHierarchy);
            }

            if(Input.GetKeyDown(KeyCode.Escape))
            {
                // With the objectives panel open, Escape closes that panel instead of toggling
                // pause.
                if(!ObjectivesPanelController._instance.isShowed)
                {
                    if (pausePanel.activeInHierarchy)
                    {
                        if(levelPanels.activeInHierarchy)
                        {
                            levelPanels.SetActive(false);
                        }
                        // Closing resumes the game and also starts the fade back to the menu
                        // group, so the next opening shows the menu rather than options.
                        HidePausePanel();
                        BackToMenu();
                    }
                    else
                    {
                        ShowPausePanel();
                    }
                }
                else
                {
                    UnlockPlayer();
                    ObjectivesPanelController._instance.SetObjectivesPanel(false);
                }
            }
        }

        if (fading)
        {
            // t is the time since the fade began, not since the last frame, so the per-frame step
            // t * 0.5 grows as the fade goes on: at 0.2 s alpha may move 0.1 in a frame, at 1 s it
            // may move 0.5.
            float t = Time.realtimeSinceStartup - lastTime;

            currentGroup.alpha = Mathf.MoveTowards(currentGroup.alpha, targetAlpha, t * 0.5f);

            // Fade-in ends within 0.001 of the target, and only then does the group accept input
            // again.
            if (targetAlpha > 0)
            {
                if (currentGroup.alpha > targetAlpha - 0.001f)
                {
                    currentGroup.interactable = true;
                    fading = false;
                }
            }
            else
            {
                // Fade-out is finished: whichever flag is set picks the group to fade in. fading
                // stays true, so the next frames raise that group to 1 from a fresh lastTime.
                if (currentGroup.alpha < targetAlpha + 0.001f)
                {
                    // Show Options
                    if (showOptions)
                    {
                        lastTime = Time.realtimeSinceStartup;
                        currentGroup = optionsGroup;
                        currentGroup.blocksRaycasts = true;
                        optionsGroup.gameObject.SetActive(true);
                        targetAlpha = 1;
                        showOptions = false;
                    }

                    // Show Menu
                    if(showMenu)
                    {
                        lastTime = Time.realtimeSinceStartup;
                        // The options group stops catching raycasts before the menu group takes
                        // over.
                        currentGroup.blocksRaycasts = false;
                        currentGroup = menuGroup;
                        menuGroup.gameObject.SetActive(true);
                        targetAlpha = 1;
                        showMenu = false;
                    }

                }
            }

        }

    }

    public void LockPlayer()
    {
        // The previous enabled state is read before disabling, so UnlockPlayer can restore it.
        rayControllerIsEnable = rayController.enabled;
        rayController.enabled = false;
        cursorImgIsEnable = CursorController._instance.ReturnCursorEnabled();
        mainObjectivePanelIsEnable = MainObjectivesManager._instance.CheckPanelEnable();
        sideObjectivePanelIsEnable = SideObjectivesManager._instance.CheckPanelEnable();

        Cursor.visible = true;
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        Cursor.lockState = CursorLockMode.None;
        if (mainObjectivePanelIsEnable) MainObjectivesManager._instance.EnableMainObjectivePanel(false);
        if (sideObjectivePanelIsEnable) SideObjectivesManager._instance.EnableMainObjectivePanel(false);
        ObjectivesPanelController._instance.canOpenObjectivesPanel = false;
        // With timeScale at 0, gameplay and scaled timers stop, and AudioListener.pause silences
        // audio.
        AudioListener.pause = true;
        TipBoxController._instance.EnableTipbox(false);
        Time.timeScale = 0;
    }

    public void UnlockPlayer()
    {
        // If a drag is in progress on resume, it is ended: camera control is handed back, and the
        // door and any held rigidbody are dropped.
        if(rayController.dragging)
        {
            CameraControll._instance.EnabledFPC(true);
            CameraControll._instance.EnabledCameraLooking(true);
            rayController.DropDoor();
            rayController.dragging = false;
            DragRigidbody._instance.DropObject();
        }

        rayController.enabled = rayControllerIsEnable;
        CursorController._instance.EnabledCursor(cursorImgIsEnable);
        if (mainObjectivePanelIsEnable) MainObjectivesManager._instance.EnableMainObjectivePanel(true);
        if (sideObjectivePanelIsEnable) SideObjectivesManager._instance.EnableMainObjectivePanel(true);
        
        // The cursor is hidden and locked again for first-person play.
        Cursor.visible = false;
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        Cursor.lockState = CursorLockMode.Locked;
        ObjectivesPanelController._instance.canOpenObjectivesPanel = true;
        Time.timeScale = 1;
        AudioListener.pause = false;
        TipBoxController._instance.EnableTipbox(true);
    }

    private void ShowPausePanel()
    {
        LockPlayer();
        // LockPlayer runs before the panel is activated.
        MainObjectivesManager._instance.ObjectiveOnPausePanel();
        pausePanel.SetActive(true);
    }

    public void HidePausePanel()
    {
        UnlockPlayer();
        pausePanel.SetActive(false);
    }


    public void ReturnToMainMenu()
    {
        // The flag is set only when a DataContainer exists; the menu loads either way.
        if(DataContainer._instance != null)
        {
            DataContainer._instance.ReturnToMenu = true;
        }
        GameManager._instance.LoadMenu();
    }

    public void ResterLevel()
    {
        // The active scene's name is stored through PlayerPrefsSettings before the loading screen
        // is loaded.
        PlayerPrefsSettings p = new PlayerPrefsSettings();
        p.SaveLevel(SceneManager.GetActiveScene().name);

        GameManager._instance.LoadLoadingScreen();
    }

    public void ShowOptions()
    {
        showOptions = true;
        // Fades the menu out and cuts its input at once rather than after the fade; when alpha
        // reaches 0, Update switches to the options group.
        currentGroup = menuGroup;
        currentGroup.interactable = false;
        targetAlpha = 0;
        lastTime = Time.realtimeSinceStartup;
        fading = true;
        // The listener is removed before it is added, so repeated visits to options keep one
        // BackToMenu handler on the back button.
        optionsBack.onClick.RemoveListener(BackToMenu);
        optionsBack.onClick.AddListener(BackToMenu);
    }

    public void BackToMenu()
    {
        MainObjectivesManager._instance.ObjectiveOnPausePanel();
        // Clearing the EventSystem selection leaves no button selected when the menu returns.
        eventSystem.SetSelectedGameObject(null);
        showMenu = true;
        // Mirror of ShowOptions: fades options out, then Update fades the menu in.
        currentGroup = optionsGroup;
        currentGroup.interactable = false;
        targetAlpha = 0;
        lastTime = Time.realtimeSinceStartup;
        fading = true;

        // SettingsManager is notified only if one exists in the scene.
        if(SettingsManager._instance != null)
        {
            SettingsManager._instance.BackBtn();
        }
    }
}
