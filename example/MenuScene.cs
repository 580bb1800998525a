/*
 * Builds the main menu's object tree in code and wires the menu scripts: the camera with its
 * effects, the settings screen, the intro panels, the menu's buttons and the camera views for
 * options, side stories and credits. All objects go under one inactive root through Add, every
 * reference and button listener is set, and the root is switched on last so scripts wake on
 * finished wiring. The public fields let outside code reach the buttons and panels, as Program
 * does with continuePanel and the two game buttons.
 */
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
    public SettingsPanel settingsPanel;
    public SettingsManager settings;
    public TextsDatabase texts;
    public MenuCameraController menuCamera;
    public OptionsController options;
    public Button newGameButton, continueButton, quitButton, yesButton, noButton;
    public GameObject continuePanel, newGamePanel, confirmWindow;
    public CanvasGroup blackScreen;
    public InitialPanelsController intro;
    public CanvasGroup skipHint;
    public Button optionsButton, creditsButton, sideStoriesButton, storiesBackButton, creditsBackButton;
    public GameObject sideStoriesLocked;
    public Transform creditsRoll;

    public MenuScene()
    {
        root.SetActive(false);
        GameObject camera = Add<Camera>("Main Camera").gameObject;
        camera.tag = "MainCamera";
        camera.AddComponent<BeautifyEffect.Beautify>();
        camera.AddComponent<SSAOPro>();
        AudioSource music = camera.AddComponent<AudioSource>();
        // The music source starts disabled and is handed to MenuCameraController as its music.
        music.enabled = false;
        // An inactive object with Beautify and SSAOPro, handed to SettingsPanel as the camera
        // prefab.
        GameObject gameCamera = Add<BeautifyEffect.Beautify>("Game camera prefab").gameObject;
        gameCamera.AddComponent<SSAOPro>();
        gameCamera.SetActive(false);

        // With the root as parent, root.transform.root is the root itself, so SettingsPanel's
        // light and ShadowsController land directly under it.
        settingsPanel = new SettingsPanel(root.transform, gameCamera);
        settings = settingsPanel.settings;
        texts = settingsPanel.texts;

        menu = Add<MenuManager>("Menu");
        menu.settingsManager = settings;
        menu.loadingScreenLevelName = "0_LoadingScreen";
        intro = Add<InitialPanelsController>("Initial panels");
        menu.initialPanels = intro.gameObject;
        // The intro panels are listed in the order added; logo and title get 1 for showTime and 3
        // for hideTime, the black cover 0 and 0.
        intro.initialPanels.Add(IntroPanel<Image>("Studio logo", 1f, 3f));
        intro.initialPanels.Add(IntroPanel<Text>("Game title", 1f, 3f));
        intro.initialPanels.Add(IntroPanel<Image>("Black cover", 0f, 0f));
        // One CanvasGroup is both the intro's canvasGroup and skipHint; it starts invisible and
        // inactive.
        intro.canvasGroup = skipHint = Add<CanvasGroup>("Skip hint");
        skipHint.alpha = 0f;
        skipHint.gameObject.SetActive(false);
        menu.settingsBackBtn = Add<Button>("Settings back", settings.transform);
        // Both game panels start active and the confirmation window inactive; Program reads
        // continuePanel.activeSelf after the first run to choose its click.
        menu.continuePanel = continuePanel = Add<Transform>("Continue panel").gameObject;
        menu.newGamePanel = newGamePanel = Add<Transform>("New game panel").gameObject;
        menu.newGameConfirmWindow = confirmWindow = Add<Transform>("New game confirmation").gameObject;
        confirmWindow.SetActive(false);
        menu.blackScreen = Add<Image>("Black screen");
        // The public blackScreen is the CanvasGroup on the black image, at alpha 0 and inactive;
        // Program reads its alpha after the click.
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
        // manuCamera is the menu camera's transform.
        menuCamera.manuCamera = camera.transform;
        menuCamera.music = music;
        // Panel gives each of the four screens a PanelController with a CanvasGroup.
        menuCamera.menuPanelController = Panel("Main menu panel");
        menuCamera.optionsPanelController = Panel("Options panel");
        menuCamera.storiesPanelContoller = Panel("Side stories panel");
        menuCamera.creditsController = Panel("Credits panel");
        menuCamera.mainMenuTarget = Add<Transform>("Main menu view");
        menuCamera.optionsTarget = Add<Transform>("Options view");
        menuCamera.creditsTarget = Add<Transform>("Credits view");
        // The main menu view stays at the origin; options at x = 10 and credits at x = -10 put
        // those views on either side.
        menuCamera.optionsTarget.position = new Vector3(10f, 0f, 0f);
        menuCamera.creditsTarget.position = new Vector3(-10f, 0f, 0f);
        // The same OptionsController is set on MenuManager and kept here; it shares the options
        // PanelController with the camera controller.
        options = menu.opt = Add<OptionsController>("Options");
        options.optionsPanelController = menuCamera.optionsPanelController;

        Transform mainPanel = menuCamera.menuPanelController.transform;
        optionsButton = Add<Button>("Options", mainPanel);
        optionsButton.onClick.AddListener(menu.ShowOptions);
        sideStoriesButton = Add<Button>("Side stories", mainPanel);
        sideStoriesButton.onClick.AddListener(menu.ShowSideStories);
        // The side-stories button starts inactive and is listed in sideStoriesPanel; the locked
        // text is listed in sideStoriesDis.
        sideStoriesButton.gameObject.SetActive(false);
        menu.sideStoriesPanel.Add(sideStoriesButton.gameObject);
        sideStoriesLocked = Add<Text>("Side stories locked", mainPanel).gameObject;
        menu.sideStoriesDis.Add(sideStoriesLocked);
        storiesBackButton = Add<Button>("Back", menuCamera.storiesPanelContoller.transform);
        storiesBackButton.onClick.AddListener(menu.BackToMainMenu);

        GameObject creditsPanel = menuCamera.creditsController.gameObject;
        creditsRoll = Add<RectTransform>("Credits roll", creditsPanel.transform);
        creditsRoll.gameObject.AddComponent<Text>();
        // The roll sits at x = -10 like the credits view, 5 units in front of it.
        creditsRoll.position = new Vector3(-10f, 0f, 5f);
        // CreditsController and CreditsInMainMenu both live on the credits panel object and share
        // the roll.
        var credits = creditsPanel.AddComponent<CreditsController>();
        credits.creditsPanelController = menuCamera.creditsController;
        credits.creditsPanel = creditsRoll;
        var creditsRollIn = menuCamera.creditsInMain = creditsPanel.AddComponent<CreditsInMainMenu>();
        creditsRollIn.creditsPanel = creditsPanel;
        creditsRollIn.panel = creditsRoll.gameObject;
        creditsRollIn.secondPanel = Add<RectTransform>("Credits second roll", creditsPanel.transform).gameObject;
        creditsRollIn.animator = creditsRollIn.secondPanel.AddComponent<Animator>();
        creditsRollIn.animator.enabled = false;
        creditsButton = Add<Button>("Credits", mainPanel);
        // Two listeners run in the order added: MenuManager.ShowCredits, then the roll's
        // StartMoving.
        creditsButton.onClick.AddListener(menu.ShowCredits);
        creditsButton.onClick.AddListener(credits.StartMoving);
        creditsBackButton = Add<Button>("Back", creditsPanel.transform);
        creditsBackButton.onClick.AddListener(credits.BackToMainMenu);

        // Switched on last so every script wakes with its references set.
        root.SetActive(true);
    }

    /// <summary>
    /// A null parent means the root, so nothing wakes before the root does.
    /// </summary>
    T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Host.Add<T>(name, parent ?? root.transform);
    }

    /// <summary>
    /// Creates the panel's visual, an Image or a Text, under the intro object and adds InitialPanel
    /// beside it with its two times.
    /// </summary>
    InitialPanel IntroPanel<T>(string name, float showTime, float hideTime) where T : Component
    {
        InitialPanel panel = Add<T>(name, intro.transform).gameObject.AddComponent<InitialPanel>();
        panel.showTime = showTime;
        panel.hideTime = hideTime;
        return panel;
    }

    PanelController Panel(string name)
    {
        PanelController panel = Add<PanelController>(name);
        panel.group = panel.gameObject.AddComponent<CanvasGroup>();
        return panel;
    }
}
