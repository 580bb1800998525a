using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part for the first scene, the main menu: the objects the scene holds, with the
/// game's components wired as the Inspector would. Everything is built under an inactive root and
/// then woken in scene order, as a scene load does.
/// </summary>
public class MenuScene
{
    readonly GameObject root = new GameObject("Menu scene");
    public MenuManager menu;
    public SettingsManager settings;
    public TextsDatabase texts;
    public MenuCameraController menuCamera;
    public OptionsController options;
    public Button newGameButton, continueButton, quitButton, yesButton, noButton;
    public GameObject continuePanel, newGamePanel, confirmWindow;
    public CanvasGroup blackScreen;

    public MenuScene()
    {
        root.SetActive(false);
        GameObject camera = Add<Camera>("Main Camera").gameObject;
        camera.tag = "MainCamera";
        camera.AddComponent<BeautifyEffect.Beautify>();
        camera.AddComponent<SSAOPro>();
        AudioSource music = camera.AddComponent<AudioSource>();
        GameObject gameCamera = Add<BeautifyEffect.Beautify>("Game camera prefab").gameObject;
        gameCamera.AddComponent<SSAOPro>();
        gameCamera.SetActive(false);

        var settingsPanel = new SettingsPanel(root.transform, gameCamera);
        settings = settingsPanel.settings;
        texts = settingsPanel.texts;

        menu = Add<MenuManager>("Menu");
        menu.settingsManager = settings;
        menu.loadingScreenLevelName = "0_LoadingScreen";
        menu.initialPanels = Add<Transform>("Initial panels").gameObject;
        menu.settingsBackBtn = Add<Button>("Settings back", settings.transform);
        menu.continuePanel = continuePanel = Add<Transform>("Continue panel").gameObject;
        menu.newGamePanel = newGamePanel = Add<Transform>("New game panel").gameObject;
        menu.newGameConfirmWindow = confirmWindow = Add<Transform>("New game confirmation").gameObject;
        confirmWindow.SetActive(false);
        menu.blackScreen = Add<Image>("Black screen");
        menu.blackScreenGroup = blackScreen = menu.blackScreen.gameObject.AddComponent<CanvasGroup>();
        blackScreen.alpha = 0f;
        menu.blackScreen.gameObject.SetActive(false);
        menu.buttonsAudioSource = Add<AudioSource>("Buttons audio");
        menu.environmentAudioSource = Add<AudioSource>("Environment audio");
        menu.buttonStartGameAudioSource = Add<AudioSource>("Start game audio");
        menu.willardMask = Add<Transform>("Willard mask").gameObject;
        menu.amandaMask = Add<Transform>("Amanda mask").gameObject;
        menu.amandaMask.SetActive(false);
        newGameButton = Add<Button>("New game", newGamePanel.transform);
        newGameButton.onClick.AddListener(menu.StartNewGame);
        continueButton = Add<Button>("Continue", continuePanel.transform);
        continueButton.onClick.AddListener(menu.ContinueGame);
        yesButton = Add<Button>("Yes", confirmWindow.transform);
        yesButton.onClick.AddListener(menu.StartNewGameYes);
        noButton = Add<Button>("No", confirmWindow.transform);
        noButton.onClick.AddListener(menu.StartNewGameNo);
        quitButton = Add<Button>("Quit");
        quitButton.onClick.AddListener(menu.QuitGame);

        menuCamera = Add<MenuCameraController>("Menu camera controller");
        menuCamera.manuCamera = camera.transform;
        menuCamera.music = music;
        menuCamera.menuPanelController = Panel("Main menu panel");
        menuCamera.optionsPanelController = Panel("Options panel");
        menuCamera.storiesPanelContoller = Panel("Side stories panel");
        menuCamera.creditsController = Panel("Credits panel");
        menuCamera.mainMenuTarget = Add<Transform>("Main menu view");
        menuCamera.optionsTarget = Add<Transform>("Options view");
        menuCamera.creditsTarget = Add<Transform>("Credits view");
        menuCamera.optionsTarget.position = new Vector3(10f, 0f, 0f);
        options = menu.opt = Add<OptionsController>("Options");
        options.optionsPanelController = menuCamera.optionsPanelController;

        root.SetActive(true);
    }

    T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Host.Add<T>(name, parent ?? root.transform);
    }

    PanelController Panel(string name)
    {
        PanelController panel = Add<PanelController>(name);
        panel.group = panel.gameObject.AddComponent<CanvasGroup>();
        return panel;
    }
}
