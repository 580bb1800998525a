/*
 * Runs the menu scene and the loading screen through GameLoop's simulated time and input: the
 * intro panels and skip hint, the camera moving between menu views, the credits roll, and the path
 * from the menu's Continue through 0_LoadingScreen into the saved level. Scenes are built by
 * constructing MenuScene or LoadingScreen, and saved progress is prepared through
 * PlayerPrefsSettings beforehand. Assertions read component state after fixed runs of time, so the
 * durations are part of what is checked. GameLoop.SceneLoaded lets a test build a scene's objects
 * when that scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuFlowTests : GameTest
{
    /// <summary>The menu scene with its intro skipped by a key and Escape, the menu shown.</summary>
    static MenuScene MenuAfterIntro()
    {
        var scene = new MenuScene();
        GameLoop.Run(1.5f);
        // Space at 1.5 s brings up the skip hint, and Escape 0.2 s later, while the hint shows,
        // skips the intro, as the skip test checks; the final 2 s let the menu come in before
        // callers press its buttons.
        GameLoop.Tap(KeyCode.Space);
        GameLoop.Run(0.2f);
        GameLoop.Tap(KeyCode.Escape);
        GameLoop.Run(2f);
        return scene;
    }

    [Fact]
    public void IntroPanelsShowInTurnThenTheMenuStarts()
    {
        var scene = new MenuScene();
        // Index 0 is the logo panel and index 1 the title panel; both are captured before any time
        // passes, because the logo is destroyed once its turn ends and the references are later
        // compared with currentPanel.
        InitialPanel logo = scene.intro.initialPanels[0], title = scene.intro.initialPanels[1];
        PanelController mainMenu = scene.menuCamera.menuPanelController;
        // At 3 s the logo is nearly opaque and the title still fully transparent; the main menu
        // object stays inactive through the intro.
        GameLoop.Run(3f);
        Assert.Same(logo, scene.intro.currentPanel);
        Assert.True(logo.GetComponent<Image>().color.a > 0.9f);
        Assert.Equal(0f, title.GetComponent<Text>().color.a);
        Assert.False(mainMenu.gameObject.activeSelf);

        GameLoop.Run(6f);
        // Assert.True on == null rather than Assert.Null, because Unity's equality reports a
        // destroyed object as null while the C# reference itself is not; at 9 s the logo has been
        // destroyed and the title is current, with the menu music still off.
        Assert.True(logo == null);
        Assert.Same(title, scene.intro.currentPanel);
        Assert.True(title.GetComponent<Text>().color.a > 0.9f);
        Assert.False(scene.menuCamera.music.enabled);

        // By 15 s the menu is shown with its music and the cursor, and the skip hint, never called
        // up, has been destroyed; the intro object itself goes one second later.
        GameLoop.Run(6f);
        Assert.True(mainMenu.visible && mainMenu.gameObject.activeSelf);
        Assert.True(scene.menuCamera.music.enabled);
        Assert.True(Cursor.visible);
        Assert.True(scene.skipHint == null);
        GameLoop.Run(1f);
        Assert.True(scene.intro == null);
    }

    [Fact]
    public void AKeyShowsTheSkipHintAndEscapeThenSkipsToTheMenu()
    {
        var scene = new MenuScene();
        // Space and Escape tapped in the same frame at 0.7 s leave the hint hidden one second
        // later; a lone Escape then brings it up without ending the intro.
        GameLoop.Run(0.7f);
        GameLoop.Tap(KeyCode.Space);
        GameLoop.Tap(KeyCode.Escape);
        GameLoop.Run(1f);
        Assert.False(scene.skipHint.gameObject.activeSelf);
        GameLoop.Tap(KeyCode.Escape);
        GameLoop.Run(0.1f);
        Assert.True(scene.intro != null);
        Assert.True(scene.skipHint.gameObject.activeSelf);

        GameLoop.Run(0.1f);
        // Escape while the hint shows skips: 1.5 s later the intro and the hint are both destroyed
        // and the menu is up with its music.
        GameLoop.Tap(KeyCode.Escape);
        GameLoop.Run(1.5f);

        Assert.True(scene.intro == null && scene.skipHint == null);
        Assert.True(scene.menuCamera.menuPanelController.visible);
        Assert.True(scene.menuCamera.music.enabled);
    }

    [Fact]
    public void OptionsAndSideStoriesMoveTheCameraShowTheirPanelAndBackReturns()
    {
        var prefs = new PlayerPrefsSettings();
        // Saving the end level and marking the game finished unlocks the side stories: their
        // button is shown and the locked marker hidden once the menu comes up.
        prefs.DeleteSavingAndStayLevel("5_Koniec");
        prefs.SaveGameEnd();
        MenuScene scene = MenuAfterIntro();
        MenuCameraController views = scene.menuCamera;
        Transform camera = views.manuCamera;
        Assert.True(scene.sideStoriesButton.gameObject.activeSelf);
        Assert.False(scene.sideStoriesLocked.activeSelf);

        // Each view change is given 3 s; by then the camera sits within 0.1 m of the view's target
        // and only the matching panel's object is active.
        scene.optionsButton.onClick.Invoke();
        GameLoop.Run(3f);
        Assert.False(views.menuPanelController.gameObject.activeSelf);
        Assert.True(views.optionsPanelController.visible);
        Assert.True((camera.position - views.optionsTarget.position).magnitude < 0.1f);

        // The settings' back button lives on scene.menu, not on the camera controller, yet it
        // returns the camera to the main view the same way.
        scene.menu.settingsBackBtn.onClick.Invoke();
        GameLoop.Run(3f);
        Assert.False(views.optionsPanelController.gameObject.activeSelf);
        Assert.True(views.menuPanelController.visible);
        Assert.True((camera.position - views.mainMenuTarget.position).magnitude < 0.1f);

        scene.sideStoriesButton.onClick.Invoke();
        GameLoop.Run(3f);
        Assert.True(views.storiesPanelContoller.visible);
        Assert.False(views.menuPanelController.gameObject.activeSelf);
        scene.storiesBackButton.onClick.Invoke();
        GameLoop.Run(3f);
        Assert.False(views.storiesPanelContoller.gameObject.activeSelf);
        Assert.True(views.menuPanelController.visible);
        Assert.True((camera.position - views.mainMenuTarget.position).magnitude < 0.1f);
    }

    [Fact]
    public void CreditsScrollAndEndBackAtTheMainViewAndStartOverOnTheNextVisit()
    {
        MenuScene scene = MenuAfterIntro();
        MenuCameraController views = scene.menuCamera;
        // The roll's start height, read before the first visit, is the reference for checking that
        // a later visit starts the roll over.
        float startY = scene.creditsRoll.position.y;

        scene.creditsButton.onClick.Invoke();
        GameLoop.Run(3f);
        Assert.True(views.creditsController.visible);
        Assert.True((views.manuCamera.position - views.creditsTarget.position).magnitude < 0.1f);
        float y = scene.creditsRoll.position.y;
        // Five seconds of scrolling raise the roll by more than 3 m; 48 s more close the credits
        // by themselves and put the camera back at the main view.
        GameLoop.Run(5f);
        Assert.True(scene.creditsRoll.position.y > y + 3f);

        GameLoop.Run(48f);
        Assert.False(views.creditsController.gameObject.activeSelf);
        Assert.True(views.menuPanelController.visible);
        Assert.True((views.manuCamera.position - views.mainMenuTarget.position).magnitude < 0.1f);

        // Reopened, the roll is within 1 m of its start after 2 s; leaving by the back button
        // instead of waiting closes the credits just the same.
        scene.creditsButton.onClick.Invoke();
        GameLoop.Run(2f);
        Assert.True(scene.creditsRoll.position.y < startY + 1f);
        scene.creditsBackButton.onClick.Invoke();
        GameLoop.Run(3f);
        Assert.False(views.creditsController.gameObject.activeSelf);
        Assert.True(views.menuPanelController.visible);
        // Right after the back button, creditsInMain's animator is off; it is expected back on
        // after 55 s.
        Assert.False(views.creditsInMain.animator.enabled);
        GameLoop.Run(55f);
        Assert.True(views.creditsInMain.animator.enabled);

        // The first visit's roll ends at 471.5 s: it stops scrolling, with no skip, fade or game here.
        Assert.False(DataContainer._instance.ReturnToMenu);
        // After 350 s more, a third visit is expected to find creditsInMain's second panel holding
        // still and DataContainer's ReturnToMenu flag set.
        GameLoop.Run(350f);
        scene.creditsButton.onClick.Invoke();
        GameLoop.Run(10f);
        Transform secondRoll = views.creditsInMain.secondPanel.transform;
        float rollY = secondRoll.position.y;
        GameLoop.Run(1f);
        Assert.Equal(rollY, secondRoll.position.y);
        Assert.True(DataContainer._instance.ReturnToMenu);
    }

    /// <summary>The loading screen scene, "0_LoadingScreen": a panel per level with its description
    /// and picture, the loading image, the Continue button and the background loader.</summary>
    class LoadingScreen
    {
        /// <summary>
        /// Its panels list is filled in level order, so index 0 belongs to 1_Piwnica and index 1 to
        /// 2_Mieszkanie2.
        /// </summary>
        public readonly LoadingSceneManager manager;
        public readonly List<Text> descriptions = new List<Text>();
        public readonly Button continueButton;

        public LoadingScreen()
        {
            Transform root = new GameObject("Loading screen").transform;
            // The root stays inactive while fields are assigned, so the components' Awake and
            // OnEnable run only on the final SetActive(true), with everything already wired, as
            // when a scene loads.
            root.gameObject.SetActive(false);
            manager = Host.Add<LoadingSceneManager>("Loading scene manager", root);
            manager.interfaceXML = Resources.Load<TextAsset>("Xmls/Interface");
            manager.panels = new List<GameObject>();
            // Each panel carries a localized description (ids 90 and 91) and a picture and starts
            // hidden; the manager is expected to show only the saved level's panel.
            foreach (var (level, descriptionId) in new[] { ("1_Piwnica", 90), ("2_Mieszkanie2", 91) })
            {
                Transform panel = Host.Add<Transform>(level, root);
                LocalizedText description = Host.Add<Text>("Description", panel).gameObject.AddComponent<LocalizedText>();
                description.id = descriptionId;
                manager.localizedTexts.Add(description);
                descriptions.Add(description.GetComponent<Text>());
                Host.Add<Image>("Picture", panel);
                panel.gameObject.SetActive(false);
                manager.panels.Add(panel.gameObject);
            }
            manager.darkImage = Host.Add<Image>("Dark image", root).gameObject;
            manager.loadingImg = Host.Add<Image>("Loading", root);
            manager.btnContinue = Host.Add<Text>("Continue", root);
            // The Continue text gets a LocalizedText with no id set here; its shown text is later
            // expected to read Continue.
            manager.localizedTexts.Add(manager.btnContinue.gameObject.AddComponent<LocalizedText>());
            continueButton = manager.btnContinue.gameObject.AddComponent<Button>();
            // Clicking Continue calls the manager's LoadLevel; the button starts hidden and is
            // expected to appear once the level has loaded in the background.
            continueButton.onClick.AddListener(manager.LoadLevel);
            manager.btnContinue.gameObject.SetActive(false);
            manager.loadSc = Host.Add<LoadSc>("Loader", root);
            // The loader keeps a link back to the manager, and its progress slider is set next.
            manager.loadSc.loadingSceneManager = manager;
            manager.loadSc.slider = Host.Add<Slider>("Progress", root);
            root.gameObject.SetActive(true);
        }
    }

    [Fact]
    public void LoadingScreenLoadsTheSavedLevelShowsItsDescriptionAndContinueLetsItIn()
    {
        new PlayerPrefsSettings().DeleteSavingAndStayLevel("2_Mieszkanie2");
        var menu = new MenuScene();
        LoadingScreen loading = null;
        // The handler builds the loading screen's objects whenever a scene named 0_LoadingScreen
        // loads and sets loading to null for any other scene.
        GameLoop.SceneLoaded += name => loading = name == "0_LoadingScreen" ? new LoadingScreen() : null;
        GameLoop.Run(0.5f);
        menu.continueButton.onClick.Invoke();
        // 0.8 s after Continue the loading screen is the active scene, with only the saved level's
        // panel shown, its description already localized, and the cursor hidden.
        GameLoop.Run(0.8f);
        Assert.Equal("0_LoadingScreen", SceneManager.GetActiveScene().name);
        Assert.False(loading.manager.panels[0].activeSelf);
        Assert.True(loading.manager.panels[1].activeSelf);
        Assert.Equal("Level 2: the flat", loading.descriptions[1].text);
        Assert.False(Cursor.visible);

        // Two seconds later the description has faded in and the saved level has been requested
        // after the loading screen, yet the loading screen stays active until Continue is clicked;
        // the cursor is back.
        GameLoop.Run(2f);
        Assert.True(loading.descriptions[1].color.a > 0.9f);
        Assert.Equal(new[] { "0_LoadingScreen", "2_Mieszkanie2" }, SceneManager.Requests);
        Assert.True(loading.continueButton.gameObject.activeSelf);
        Assert.Equal("Continue", loading.manager.btnContinue.text);
        Assert.True(Cursor.visible);
        Assert.Equal("0_LoadingScreen", SceneManager.GetActiveScene().name);

        loading.continueButton.onClick.Invoke();
        GameLoop.Run(1f);
        Assert.Equal("2_Mieszkanie2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ContinueClickedWhileTheButtonFadesInStillLetsTheLevelIn()
    {
        new PlayerPrefsSettings().DeleteSavingAndStayLevel("1_Piwnica");
        var loading = new LoadingScreen();
        while (!loading.continueButton.gameObject.activeSelf) GameLoop.Step();
        // After the loop above steps until the button first turns active, 0.2 s more puts the
        // click inside its fade-in.
        GameLoop.Run(0.2f);

        loading.continueButton.onClick.Invoke();
        GameLoop.Run(2f);

        // The manager is expected destroyed once the level is in; == null is used for Unity's
        // destroyed-object check.
        Assert.True(loading.manager == null);
        Assert.Equal("1_Piwnica", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheLoadingScreenManagerServesTheSavedLevelsPanelAndTheSceneLoaderLoadsIt()
    {
        new PlayerPrefsSettings().DeleteSavingAndStayLevel("2_Mieszkanie2");
        Transform root = new GameObject("Loading screen").transform;
        root.gameObject.SetActive(false);
        var manager = Host.Add<LoadingScreenManager>("Loading screen manager", root);
        manager.interfaceXML = Resources.Load<TextAsset>("Xmls/Interface");
        // Here the panels are LoadingScreenPanel components that name their own level, and the
        // Continue button calls the scene loader's LoadNextScene rather than a manager method.
        manager.defaultPicture = Resources.Load<Sprite>("Loading/Default");
        manager.sceneLoader = Host.Add<bl_SceneLoader>("Scene loader", root);
        manager.btnContinue = Host.Add<Text>("Continue", manager.sceneLoader.transform);
        Button continueButton = manager.btnContinue.gameObject.AddComponent<Button>();
        continueButton.onClick.AddListener(manager.sceneLoader.LoadNextScene);
        foreach (var (level, descriptionId) in new[] { ("1_Piwnica", 90), ("2_Mieszkanie2", 91) })
        {
            LoadingScreenPanel panel = Host.Add<LoadingScreenPanel>(level, root);
            panel.loadingLevelName = level;
            panel.loadDescription = true;
            panel.descriptionId = descriptionId;
            panel.picture = Resources.Load<Sprite>("Loading/" + level);
            manager.loadingScreenPanels.Add(panel);
        }
        root.gameObject.SetActive(true);
        // After 1 s the manager serves panel 1's description and picture through its static
        // _instance and has requested only the saved level, while the active scene name is still
        // empty because nothing has been activated.
        GameLoop.Run(1f);

        Assert.Equal("Continue", manager.btnContinue.text);
        Assert.Equal("Level 2: the flat", LoadingScreenManager._instance.GetDescription());
        Assert.Same(manager.loadingScreenPanels[1].picture, LoadingScreenManager._instance.GetPicture());
        Assert.Equal(new[] { "2_Mieszkanie2" }, SceneManager.Requests);
        Assert.Equal("", SceneManager.GetActiveScene().name);

        // A single frame after the click, the requested level is the active scene.
        continueButton.onClick.Invoke();
        GameLoop.Step();
        Assert.Equal("2_Mieszkanie2", SceneManager.GetActiveScene().name);
    }
}
