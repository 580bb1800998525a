/*
 * Drives whole level flows through a simulated game loop and checks what each flow leaves behind:
 * the saved level, the scene-load requests, the fade and pause state, and the death and credits
 * screens. Tests build their scene objects with Host.Add and small helpers, advance time with
 * GameLoop.Run, Step and simulated input, and then assert on SceneManager.Requests,
 * PlayerPrefsSettings and GameSave. Level, Loader, PauseButton and EndCredits wire up the pieces a
 * test needs. AssertDeathScreen holds the checks shared by the death, madness and capture endings.
 * Most timing checks bracket a delay between one Run that sees nothing yet and a later Run that
 * sees the result.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelFlowTests : GameTest
{
    /// <summary>A level entered from the menu's New Game: the save holds the level.</summary>
    static LevelScene Level(string name = "1_Piwnica")
    {
        // The save must name the level before LevelScene is built, because the level reads it
        // while it starts.
        new PlayerPrefsSettings().DeleteSavingAndStayLevel(name);
        var level = new LevelScene();
        // Lets 2.5 s of game time pass so the level's opening has settled before the test acts.
        // The first test confirms the black screen is clear by then.
        GameLoop.Run(2.5f);
        return level;
    }

    static SceneLoader Loader(SceneLoader.Type type, string levelName, Vector3 position)
    {
        BoxCollider box = Host.Add<BoxCollider>("Scene loader", null);
        box.transform.position = position;
        // A trigger loader needs a trigger collider so the player can walk into it. A ray loader
        // keeps a solid collider so the player's ray can hit it.
        box.isTrigger = type == SceneLoader.Type.trigger;
        SceneLoader loader = box.gameObject.AddComponent<SceneLoader>();
        loader.type = type;
        loader.loadedLevelName = levelName;
        return loader;
    }

    [Fact]
    public void WalkingIntoATriggerLoaderSavesTheNextLevelFadesToBlackAndRequestsTheLoadingScreen()
    {
        LevelScene level = Level();
        // The loader stands 2 units ahead of the player, inside the distance one second of walking
        // covers.
        Loader(SceneLoader.Type.trigger, "2_Mieszkanie2", new Vector3(0f, 1f, 2f));
        CanvasGroup black = level.blackScreen.GetComponent<CanvasGroup>();
        Assert.Equal(0f, black.alpha, 3);

        Walk(1f);
        // The next level is saved as soon as the trigger fires, before any scene is requested.
        Assert.Equal("2_Mieszkanie2", new PlayerPrefsSettings().GetSavedLevel());
        Assert.False(level.fpc.enabled);
        Assert.False(level.pause.canOpenPausePanel);
        Assert.True(black.alpha > 0.99f);
        // The fade has already reached black, but the load waits. No request is made in the same
        // frame as the fade.
        Assert.Empty(SceneManager.Requests);

        // After another 1.5 s, the trigger loader always goes through the loading screen, never
        // straight to its target level.
        GameLoop.Run(1.5f);
        Assert.Equal(new[] { "0_LoadingScreen" }, SceneManager.Requests);
        Assert.Equal("0_LoadingScreen", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ClickingARayLoaderToTheMenuReturnsToTheMenuAfterTheFade()
    {
        LevelScene level = Level();
        // Set at eye height and straight ahead, so the centre-screen ray hits it.
        SceneLoader exit = Loader(SceneLoader.Type.ray, "0_Menu", new Vector3(0f, 1.7f, 2f));
        GameLoop.Step();
        // One step lets the loader tag itself; the ray only acts on objects with the SceneLoader
        // tag.
        Assert.Equal("SceneLoader", exit.tag);

        // A full click is a press, a step so the press is seen, and then a release.
        GameLoop.PressMouse(0);
        GameLoop.Step();
        GameLoop.ReleaseMouse(0);
        Assert.False(level.ray.enabled);
        Assert.False(level.fpc.enabled);
        GameLoop.Run(1.5f);
        // The menu exit waits longer than the trigger loader. Nothing is requested at 1.5 s, and
        // the request appears by 2.1 s.
        Assert.Empty(SceneManager.Requests);

        GameLoop.Run(0.6f);
        Assert.True(DataContainer._instance.ReturnToMenu);
        Assert.Equal(new[] { "0_Menu" }, SceneManager.Requests);
        // Going back to the menu leaves the save on the current level.
        Assert.Equal("1_Piwnica", new PlayerPrefsSettings().GetSavedLevel());
    }

    [Fact]
    public void ThePauseMenusLevelPanelRequestsItsLevelAndCheckpoint()
    {
        LevelScene level = Level("2_Mieszkanie2");
        // The level panel is added at run time to the pause menu's levelPanels object, which the
        // key sequence below reveals.
        LoadLevel_Panel levels = level.pause.levelPanels.AddComponent<LoadLevel_Panel>();
        Button checkpoint = Host.Add<Button>("1_Piwnica, checkpoint 2", levels.transform);
        checkpoint.onClick.AddListener(() => levels.LoadLevel("1_Piwnica"));
        checkpoint.onClick.AddListener(() => levels.SetLevelId(1));
        checkpoint.onClick.AddListener(() => levels.SaveCheckopint(2));

        GameLoop.Tap(KeyCode.Escape);
        GameLoop.Press(KeyCode.T);
        GameLoop.Press(KeyCode.I);
        GameLoop.Tap(KeyCode.P);
        GameLoop.Release(KeyCode.T);
        GameLoop.Release(KeyCode.I);
        Assert.True(levels.gameObject.activeInHierarchy);
        checkpoint.onClick.Invoke();
        GameLoop.Step();

        // Loading from the pause menu sets the time scale back to 1. Without this, the next scene
        // would start frozen.
        Assert.Equal(1f, Time.timeScale);
        GameSaveFile save = new GameSave().Load();
        // The three listeners each fill one field of the save, so all three values come from the
        // single click.
        Assert.Equal(("1_Piwnica", 1, 2), (save.currentLevel, save.LevelID, save.CheckpointID));
        Assert.Equal(new[] { "0_LoadingScreen" }, SceneManager.Requests);
    }

    /// <summary>The pause menu's buttons, as the level's pause panel holds them.</summary>
    static Button PauseButton(LevelScene level, string name, UnityEngine.Events.UnityAction click)
    {
        Button button = Host.Add<Button>(name, level.pause.menuGroup.transform);
        button.onClick.AddListener(click);
        return button;
    }

    [Fact]
    public void EscapePausesTheLevelAndResumesItAndReturnToMainMenuLoadsTheMenu()
    {
        LevelScene level = Level();
        // The button calls ReturnToMainMenu directly, as the pause panel's own button does.
        Button mainMenu = PauseButton(level, "Main menu", level.pause.ReturnToMainMenu);

        GameLoop.Tap(KeyCode.Escape);
        Assert.True(level.pause.pausePanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.False(level.ray.enabled);
        // While paused, walking must not move the player. Time scale 0 keeps the position on z at
        // 0.
        Walk(1f);
        Assert.Equal(0f, level.player.transform.position.z, 3);

        // A second Escape undoes every pause effect: time, audio, cursor and ray.
        GameLoop.Tap(KeyCode.Escape);
        Assert.False(level.pause.pausePanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(level.ray.enabled);

        GameLoop.Tap(KeyCode.Escape);
        mainMenu.onClick.Invoke();
        GameLoop.Step();
        Assert.True(DataContainer._instance.ReturnToMenu);
        Assert.Equal(new[] { "0_Menu" }, SceneManager.Requests);
    }

    [Fact]
    public void PauseOptionsOpenAndGoBackAndRestartLevelReloadsTheLevelThroughTheLoadingScreen()
    {
        // In 2_Mieszkanie2, reached without the loading screen: the save still names 1_Piwnica.
        GameLoop.Reset(dataPath, "2_Mieszkanie2");
        // Level saves 1_Piwnica, while the active scene stays 2_Mieszkanie2.
        LevelScene level = Level("1_Piwnica");
        Button options = PauseButton(level, "Options", level.pause.ShowOptions);
        Button restart = PauseButton(level, "Restart level", level.pause.ResterLevel);
        CanvasGroup menu = level.pause.menuGroup, settings = level.pause.optionsGroup;

        GameLoop.Tap(KeyCode.Escape);
        options.onClick.Invoke();
        // One second is enough for both canvas groups to finish their fade.
        GameLoop.Run(1f);
        Assert.Equal(0f, menu.alpha);
        Assert.True(settings.gameObject.activeSelf);
        Assert.Equal(1f, settings.alpha);
        Assert.True(settings.interactable);

        level.pause.optionsBack.onClick.Invoke();
        GameLoop.Run(1f);
        Assert.Equal(0f, settings.alpha);
        Assert.Equal(1f, menu.alpha);
        Assert.True(menu.interactable);

        restart.onClick.Invoke();
        GameLoop.Step();
        // The restart saves the active scene's name, not the level already in the save.
        Assert.Equal("2_Mieszkanie2", new PlayerPrefsSettings().GetSavedLevel());
        Assert.Equal(new[] { "0_LoadingScreen" }, SceneManager.Requests);
    }

    static void AssertDeathScreen(LevelScene level, Text statement, string text)
    {
        BlackScreen screen = level.blackScreen;
        Assert.True(screen.deathScreen.activeSelf);
        Assert.Equal(text, statement.text);
        // Only the statement under test may have its parent active. The other two statement
        // parents must be hidden.
        foreach (Text shown in new[] { screen.deathStatement, screen.madnessStatement, screen.catchStatement })
            Assert.Equal(shown == statement, shown.transform.parent.gameObject.activeSelf);
        Assert.False(level.fpc.enabled);
        Assert.False(level.ray.enabled);
        Assert.False(level.pause.canOpenPausePanel);
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void ADeathTriggerKillsThePlayerAndTheDeathScreenFollowsWithTryAgain()
    {
        LevelScene level = Level();
        DeathTrigger trap = Host.Add<BoxCollider>("Death trigger", null).gameObject.AddComponent<DeathTrigger>();
        trap.GetComponent<BoxCollider>().isTrigger = true;
        trap.transform.position = new Vector3(0f, 1f, 2f);
        trap.enemy = Host.Add<Transform>("Monster", null);
        // The item id is set, but the player is never given it, so the trap kills.
        trap.neededItemId = 12;
        // The buttons sit under the death screen, so they only become reachable when that screen
        // is shown.
        LoadLevelOnButton buttons = Host.Add<LoadLevelOnButton>("Death buttons", level.blackScreen.deathScreen.transform);
        Button tryAgain = Host.Add<Button>("Try again", buttons.transform);
        tryAgain.onClick.AddListener(buttons.LoadCurrentLevel);

        // In 0.6 s the player reaches the trap, which stands 2 units ahead. The state turns to
        // death at once, while the screen is still hidden.
        Walk(0.6f);
        Assert.Equal(GameManager.PlayerState.death, level.gameManager.playerState);
        Assert.False(level.blackScreen.deathScreen.activeSelf);
        GameLoop.Run(1.5f);
        AssertDeathScreen(level, level.blackScreen.deathStatement, "You died");
        // The screen fades in after the statement appears; the group is fully opaque and
        // interactable by 2 s.
        GameLoop.Run(0.5f);
        CanvasGroup black = level.blackScreen.GetComponent<CanvasGroup>();
        Assert.Equal(1f, black.alpha);
        Assert.True(black.interactable);

        tryAgain.onClick.Invoke();
        GameLoop.Step();
        Assert.Equal(new[] { "0_LoadingScreen" }, SceneManager.Requests);
        // Trying again reloads the saved level through the loading screen and leaves the save as
        // it was.
        Assert.Equal("1_Piwnica", new PlayerPrefsSettings().GetSavedLevel());
    }

    [Fact]
    public void MadnessAndCaptureShowTheirOwnStatementAfterTheLongerDelay()
    {
        LevelScene level = Level();
        // Ten points are enough to end the run by madness.
        level.madness.AddMadnessPoints(10);
        // These endings wait longer than a trap. The screen is still hidden at 3.4 s and shown by
        // 3.6 s.
        GameLoop.Run(3.4f);
        Assert.False(level.blackScreen.deathScreen.activeSelf);
        GameLoop.Run(0.2f);
        AssertDeathScreen(level, level.blackScreen.madnessStatement, "You went mad");

        // Starts from a fresh game state, so the capture case does not inherit the madness ending.
        GameLoop.Reset(dataPath);
        level = Level();
        // Turning the player first means the facing check below cannot pass just because both
        // objects share the default orientation.
        GameLoop.SetAxis("Mouse X", 1f);
        GameLoop.Run(0.1f);
        GameLoop.SetAxis("Mouse X", 0f);
        GameLoop.Run(0.5f);
        level.player.Caught();
        // The body that takes the camera faces the player's way.
        Transform body = Object.FindObjectOfType<AnimationBodyController>().transform;
        Assert.True(Vector3.Distance(level.player.transform.forward, body.forward) < 0.01f);
        GameLoop.Run(3.4f);
        Assert.False(level.blackScreen.deathScreen.activeSelf);
        GameLoop.Run(0.2f);
        AssertDeathScreen(level, level.blackScreen.catchStatement, "You were caught");
    }

    /// <summary>The last level's end credits: the title card, the scrolling credits, their music
    /// and the skip hint.</summary>
    static CreditsInGame EndCredits(LevelScene level)
    {
        CreditsInGame credits = Host.Add<AudioSource>("End credits", level.canvas).gameObject.AddComponent<CreditsInGame>();
        credits.audioSource = credits.GetComponent<AudioSource>();
        credits.audioSource.clip = Resources.Load<AudioClip>("Audio/Credits");
        // The audio, title card, second roll, animator and skip hint all start off, so each
        // assertion sees the credits turn them on.
        credits.audioSource.enabled = false;
        credits.secondMusic = Resources.Load<AudioClip>("Audio/Credits 2");
        credits.letsfuckpanel = Host.Add<Image>("Title card", level.canvas).gameObject;
        credits.letsfuckpanel.SetActive(false);
        credits.creditsPanel = Host.Add<Transform>("Credits panel", level.canvas).gameObject;
        credits.panel = Host.Add<RectTransform>("Credits roll", credits.creditsPanel.transform).gameObject;
        credits.secondPanel = Host.Add<RectTransform>("Credits second roll", credits.creditsPanel.transform).gameObject;
        credits.animator = credits.secondPanel.AddComponent<Animator>();
        credits.animator.enabled = false;
        credits.secondPanel.SetActive(false);
        credits.creditsPanel.SetActive(false);
        credits.skipController = Host.Add<SkipController>("Skip", level.canvas);
        credits.skipController.canvasGroup = Host.Add<CanvasGroup>("Skip hint", credits.skipController.transform);
        credits.skipController.canvasGroup.gameObject.SetActive(false);
        return credits;
    }

    [Fact]
    public void TheEndCreditsRunAndAKeyThenEscapeEndTheGameAndOpenTheMenu()
    {
        // A save naming 5_Koniec makes this level the last one, which runs the credits.
        new PlayerPrefsSettings().DeleteSavingAndStayLevel("5_Koniec");
        LevelScene level = new LevelScene();
        CreditsInGame credits = EndCredits(level);
        MenuScene menu = null;
        // The menu scene is only built when 0_Menu loads, so its checks see the menu the credits
        // lead to.
        GameLoop.SceneLoaded += name => menu = name == "0_Menu" ? new MenuScene() : null;
        GameLoop.Run(1f);
        Assert.True(credits.audioSource.enabled);
        Assert.True(credits.letsfuckpanel.activeSelf);
        Assert.False(credits.creditsPanel.activeSelf);
        // During the credits, Escape does not open the pause panel.
        GameLoop.Tap(KeyCode.Escape);
        Assert.False(level.pause.pausePanel.activeSelf);

        // The title card is followed by the scrolling panel by 8.5 s.
        GameLoop.Run(7.5f);
        Assert.True(credits.creditsPanel.activeSelf);
        float y = credits.panel.transform.position.y;
        GameLoop.Run(1f);
        // The roll rises about one unit per second of game time.
        Assert.Equal(y + 1f, credits.panel.transform.position.y, 2);

        // The first key only shows the skip hint. The Escape that follows performs the skip.
        GameLoop.Tap(KeyCode.Space);
        Assert.True(credits.skipController.canvasGroup.gameObject.activeSelf);
        GameLoop.Run(0.2f);
        GameLoop.Tap(KeyCode.Escape);
        GameLoop.Run(1.5f);
        Assert.Equal(1f, level.blackScreen.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(0f, credits.audioSource.volume);
        Assert.True(DataContainer._instance.ReturnToMenu);
        // After 1.5 s the skip has faded to black and silenced the music, but the menu load waits
        // longer.
        Assert.Empty(SceneManager.Requests);

        GameLoop.Run(2f);
        Assert.Equal(new[] { "0_Menu" }, SceneManager.Requests);
        // Reaching the menu this way marks the game as finished in the save.
        Assert.True(new GameSave().Load().endGame);
        GameLoop.Run(1f);
        // With the game finished, the menu skips its intro and shows its panel and the
        // side-stories button.
        Assert.False(menu.intro.gameObject.activeSelf);
        Assert.True(menu.menuCamera.menuPanelController.visible);
        Assert.True(menu.sideStoriesButton.gameObject.activeSelf);
        Assert.True(menu.newGamePanel.activeSelf);
    }

    [Fact]
    public void TheGardenInterludeFadesInAndOutThenGoesOnToTheFlatThroughTheLoadingScreen()
    {
        new PlayerPrefsSettings().DeleteSavingAndStayLevel("1_Piwnica");
        GardenViewController garden = Host.Add<CanvasGroup>("Garden view", null).gameObject.AddComponent<GardenViewController>();
        garden.group = garden.GetComponent<CanvasGroup>();
        // The audio source starts disabled so the check at 1.5 s can show the garden view enables
        // it.
        garden.gameObject.AddComponent<AudioSource>().enabled = false;
        garden.fire = Host.Add<Transform>("Fire", null).gameObject;
        garden.fire.SetActive(false);

        GameLoop.Run(1.5f);
        Assert.Equal(0f, garden.group.alpha, 3);
        Assert.True(garden.GetComponent<AudioSource>().enabled);
        // At 5.5 s the view is partly faded and no load has started yet.
        GameLoop.Run(4f);
        Assert.True(garden.group.alpha > 0.4f);
        Assert.Empty(SceneManager.Requests);

        GameLoop.Run(1f);
        Assert.Equal(new[] { "0_LoadingScreen" }, SceneManager.Requests);
        // The garden view saves 2_Mieszkanie2 as the next level before it asks for the loading
        // screen.
        Assert.Equal("2_Mieszkanie2", new PlayerPrefsSettings().GetSavedLevel());
    }

    [Fact]
    public void TheDebugKeysLoadTheirLevelOrTheNextBuildSceneAndALevelButtonSavesItsLevel()
    {
        // In this order, the build index after 1_Piwnica is 2_Mieszkanie2, and that is the scene N
        // loads.
        SceneManager.BuildScenes.AddRange(new[] { "0_Menu", "0_LoadingScreen", "1_Piwnica", "2_Mieszkanie2" });
        // Makes 1_Piwnica the active scene, so the next build scene is counted from it.
        GameLoop.Reset(dataPath, "1_Piwnica");
        new PlayerPrefsSettings().DeleteSavingAndStayLevel("1_Piwnica");
        GameObject keys = new GameObject("Debug keys");
        keys.AddComponent<LoadLevelOnButtonK>();
        keys.AddComponent<LoadLevelOnN>();
        // A K component without a level set makes no request.
        GameLoop.Tap(KeyCode.K);
        Assert.Empty(SceneManager.Requests);
        GameLoop.Tap(KeyCode.N);
        Assert.Equal("2_Mieszkanie2", SceneManager.GetActiveScene().name);

        // The first K component is still present, yet the tap below adds only one request. The
        // unset component stays silent again.
        new GameObject("Debug keys").AddComponent<LoadLevelOnButtonK>().level = "1_Piwnica";
        GameLoop.Tap(KeyCode.K);
        Assert.Equal("1_Piwnica", SceneManager.GetActiveScene().name);

        LoadingLevel buttons = new GameObject("Level buttons").AddComponent<LoadingLevel>();
        Button next = Host.Add<Button>("Next level", buttons.transform);
        next.onClick.AddListener(() => buttons.LoadLevel("2_Mieszkanie2"));
        next.onClick.Invoke();
        GameLoop.Step();
        Assert.Equal("2_Mieszkanie2", new PlayerPrefsSettings().GetSavedLevel());
        // The two debug keys load their scene directly, while the level button goes through the
        // loading screen.
        Assert.Equal(new[] { "2_Mieszkanie2", "1_Piwnica", "0_LoadingScreen" }, SceneManager.Requests);
        // BuildScenes is static on SceneManager, so it is cleared to keep these scenes out of
        // later tests.
        SceneManager.BuildScenes.Clear();
    }
}
