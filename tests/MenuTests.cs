/*
 * Checks the main menu's buttons from a fresh or prepared save: New game and Continue fade the
 * black screen to full before requesting 0_LoadingScreen, New game after a finished game first
 * asks Yes or No, and Quit fades to an application quit with no scene requested.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void NewGameFadesSavesTheStartLevelAndRequestsTheLoadingScreen()
    {
        var scene = new MenuScene();
        GameLoop.Run(0.5f);
        // With nothing saved only the New game panel shows; 0.2 s after the click the black screen
        // is mid-fade and no scene is requested yet, so the request waits for the fade.
        Assert.True(scene.newGamePanel.activeSelf);
        Assert.False(scene.continuePanel.activeSelf);

        scene.newGameButton.onClick.Invoke();
        GameLoop.Run(0.2f);
        Assert.InRange(scene.blackScreen.alpha, 0.1f, 0.9f);
        Assert.Empty(SceneManager.Requests);
        GameLoop.Run(0.5f);

        Assert.Equal(1f, scene.blackScreen.alpha);
        // New game saves 1_Piwnica as the level before requesting the loading screen.
        Assert.Equal("1_Piwnica", new PlayerPrefsSettings().GetSavedLevel());
        Assert.Equal(new[] { "0_LoadingScreen" }, SceneManager.Requests);
        Assert.Equal("0_LoadingScreen", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ContinueShowsWithASavedLevelAndKeepsIt()
    {
        new PlayerPrefsSettings().DeleteSavingAndStayLevel("2_Mieszkanie2");
        var scene = new MenuScene();
        GameLoop.Run(0.5f);
        Assert.True(scene.continuePanel.activeSelf);
        Assert.False(scene.newGamePanel.activeSelf);

        scene.continueButton.onClick.Invoke();
        GameLoop.Run(1f);

        Assert.Equal(new[] { "0_LoadingScreen" }, SceneManager.Requests);
        // Continue requests the loading screen but keeps the saved level rather than resetting it.
        Assert.Equal("2_Mieszkanie2", new PlayerPrefsSettings().GetSavedLevel());
    }

    [Fact]
    public void AfterAFinishedGameNewGameAsksForConfirmationFirst()
    {
        var prefs = new PlayerPrefsSettings();
        prefs.DeleteSavingAndStayLevel("5_Koniec");
        prefs.SaveGameEnd();
        var scene = new MenuScene();
        GameLoop.Run(0.5f);
        Assert.True(scene.newGamePanel.activeSelf);

        scene.newGameButton.onClick.Invoke();
        // The confirm window opens at once, with no time run; No closes it and leaves the game-end
        // flag and the request list unchanged.
        Assert.True(scene.confirmWindow.activeSelf);
        scene.noButton.onClick.Invoke();
        GameLoop.Run(1f);
        Assert.False(scene.confirmWindow.activeSelf);
        Assert.Empty(SceneManager.Requests);
        Assert.True(prefs.CheckGameEnd());

        scene.newGameButton.onClick.Invoke();
        // Yes clears the game-end flag and starts over from 1_Piwnica.
        scene.yesButton.onClick.Invoke();
        GameLoop.Run(1f);
        Assert.False(prefs.CheckGameEnd());
        Assert.Equal("1_Piwnica", prefs.GetSavedLevel());
        Assert.Equal(new[] { "0_LoadingScreen" }, SceneManager.Requests);
    }

    [Fact]
    public void QuitFadesAndEndsInApplicationQuit()
    {
        var scene = new MenuScene();
        GameLoop.Run(0.5f);
        scene.quitButton.onClick.Invoke();
        GameLoop.Run(1f);

        Assert.True(Application.quitRequested);
        Assert.Empty(SceneManager.Requests);
    }
}
