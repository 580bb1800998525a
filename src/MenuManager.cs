/*
 * Runs the main menu. At Start it resets time and audio, reads save and end-of-game state to
 * decide which panels and masks are shown, and wires the settings back button. Button handlers
 * either forward to MenuCameraController or set btnState and begin a fade to black with
 * SetBlackScreen. FixedUpdate advances the fade and, once it completes, quits the application or
 * loads the loading screen scene, storing newLevel first for a new game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour {

    public GameObject initialPanels;
    public Button settingsBackBtn;
    public OptionsController opt;
    public SettingsManager settingsManager;

    [Header("Continue-NewGame")]
    public GameObject continuePanel;
    public GameObject newGamePanel;

    [Header("Black Screen")]
    public Image blackScreen;
    public CanvasGroup blackScreenGroup;

    [Header("AudioSources")]
    public AudioSource buttonsAudioSource;
    public AudioSource environmentAudioSource;
    public AudioSource buttonStartGameAudioSource;

    bool isLerping;
    float timeStartedLerping;
    float timeTakenDuringLerp = 1f;
    float targetAlpha = 1;

    ButtonState btnState;
    public string loadingScreenLevelName = "LoadingScreen";
    public string newLevel = "1_Piwnica";

    PlayerPrefsSettings playerPrefsSettings;

    [Header("Masks")]
    public GameObject willardMask;
    public GameObject amandaMask;

    public List<GameObject> sideStoriesPanel = new List<GameObject>();
    public List<GameObject> sideStoriesDis = new List<GameObject>();

    public GameObject newGameConfirmWindow;

    /// <summary>
    /// Settings are applied in Awake, before this object's Start runs.
    /// </summary>
    void Awake()
    {
        ActiveSettings();
    }

    void ToggleMask() {
        willardMask.SetActive(false);
        amandaMask.SetActive(true);

        // This runs on every menu Start after the game has been finished, so the achievement
        // unlock is requested each time.
        SteamAchievements achievements = new SteamAchievements();
        achievements.ID = "ach_13";
        achievements.UnlockSteamAchievements();
    }

    void Start() {

        // Resets time scale and the audio pause, so the fade and sounds run even if they were left
        // paused before this scene loaded.
        Time.timeScale = 1f;
        AudioListener.pause = false;

        GameSave gameSave = new GameSave();
        // When the save file is missing, any leftover saved data is cleared as well.
        if(!gameSave.FileExsist()) {
            gameSave.DeleteSavedData();
        }

        playerPrefsSettings = new PlayerPrefsSettings();

        // After a finished game, the side stories are unlocked and the saved level is deleted, so
        // ActiveNewGameOrContinuePanel below shows the New Game panel.
        if (playerPrefsSettings.CheckGameEnd()) {
            ToggleMask();
            foreach(GameObject go in sideStoriesPanel) {
                go.SetActive(true);
            }
            foreach(GameObject go in sideStoriesDis) {
                go.SetActive(false);
            }
            // Delete last Saved Level so the player can start new game and instead of Continue Window he will have New Game Window (new levle always reprezents start level)
            playerPrefsSettings.DeleteSavedLevel();
        }

        ActiveNewGameOrContinuePanel();

        if (DataContainer._instance.ReturnToMenu) {
            initialPanels.SetActive(false);
        }

        settingsBackBtn.onClick.AddListener(opt.BackToMainMenu);
    }

    void ActiveSettings() {
        settingsManager.SetSettings2();
    }

    public void ActiveNewGameOrContinuePanel() {
        // Exactly one of the two panels is active: New Game when no level is saved, Continue when
        // one is.
        if (!playerPrefsSettings.CheckHavingSavedLevel()) {
            continuePanel.SetActive(false);
            newGamePanel.SetActive(true);
        } else {
            continuePanel.SetActive(true);
            newGamePanel.SetActive(false);
        }
    }

    public void StartNewGame() {
        // If player ended the game don't let him click on this button only ask him does he want to 
        // and only after that delte Saved Data and Level
        if (playerPrefsSettings.CheckGameEnd()) {
            // A finished game asks for confirmation first; StartNewGameYes then does the same
            // reset as the else branch.
            StartNewGameWhenContinue();
        } else {
            GameSave gameSave = new GameSave();
            gameSave.DeleteSavedData();
            playerPrefsSettings.DeleteGameEnd();

            btnState = ButtonState.newGame;
            SetBlackScreen(1);
        }
    }

    public void StartNewGameYes() {
        GameSave gameSave = new GameSave();
        gameSave.DeleteSavedData();
        playerPrefsSettings.DeleteGameEnd();
        btnState = ButtonState.newGame;
        SetBlackScreen(1);
    }

    public void StartNewGameNo() {
        newGameConfirmWindow.SetActive(false);
    }

    public void StartNewGameWhenContinue() {
        newGameConfirmWindow.SetActive(true);
    }

    /// <summary>
    /// Continue leaves the stored level untouched, unlike a new game, which saves newLevel before
    /// loading.
    /// </summary>
    public void ContinueGame() {
        btnState = ButtonState.continueGame;
        SetBlackScreen(1);
    }

    public void ShowOptions() {
        MenuCameraController._instance.MoveCameraToOptionsView();
    }

    public void ShowCredits() {
        MenuCameraController._instance.MoveCameraToCreditsView();
    }

    public void ShowSideStories() {
        MenuCameraController._instance.MoveCameraToSideStoriesView();
    }

    public void BackToMainMenu() {
        MenuCameraController._instance.MoveCameraToMainMenuView();
        MenuCameraController._instance.storiesPanelContoller.HidePanel();
    }

    public void QuitGame() {
        btnState = ButtonState.quit;
        SetBlackScreen(1);
    }

    public void PlayAudioOnButton(Button btn) {
        if (btn.interactable) {
            buttonsAudioSource.Play();
        }
    }

    void SetBlackScreen(float target) 
    {
        blackScreen.gameObject.SetActive(true);
        targetAlpha = target;
        timeStartedLerping = Time.time;
        isLerping = true;
    }

    void FixedUpdate() 
    {
        if (isLerping) 
        {
            // Both alpha and music volume move by 2 per second, so fading from 0 to 1 takes about
            // half a second.
            float delta = Time.deltaTime * 2;
            blackScreenGroup.alpha = Mathf.MoveTowards(blackScreenGroup.alpha, targetAlpha, delta);
            environmentAudioSource.volume = Mathf.MoveTowards(environmentAudioSource.volume, 0, delta);

            // MoveTowards lands exactly on the target, so this fires once alpha reaches 1;
            // clearing isLerping first keeps the quit or scene load from being triggered again.
            if (blackScreenGroup.alpha > targetAlpha - 0.001f) {
                isLerping = false;
                if (btnState == ButtonState.quit) {
                    Application.Quit();
                } else if(btnState == ButtonState.newGame) {
                    playerPrefsSettings.SaveLevel(newLevel);
                    SceneManager.LoadScene(loadingScreenLevelName);
                } else if(btnState == ButtonState.continueGame) {
                    SceneManager.LoadScene(loadingScreenLevelName);
                }

            }
            
        }
    }

    /// <summary>
    /// Records which button started the fade, so FixedUpdate knows what to do when it ends.
    /// </summary>
    enum ButtonState {
        newGame,
        continueGame,
        quit
    }

}
