using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the engine's part for the first scene, the main menu. It builds the scene's
/// objects, runs the player loop, clicks Continue when a save shows the Continue panel and New Game
/// otherwise, and prints what the game did.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameLoop.Reset(sceneName: "0_MainMenu");
        Console.WriteLine("Saves in: " + Application.persistentDataPath);
        var scene = new MenuScene();
        GameLoop.Run(1f);
        Console.WriteLine("Language: " + DataContainer._instance.UsedLanguage
            + ", settings.xml written: " + File.Exists(Path.Combine(Application.persistentDataPath, "settings.xml")));
        bool saved = scene.continuePanel.activeSelf;
        string panel = saved ? "Continue" : "New Game";
        Console.WriteLine("Panel shown: " + panel);

        Console.WriteLine("Click: " + panel);
        (saved ? scene.continueButton : scene.newGameButton).onClick.Invoke();
        GameLoop.Run(1f);
        Console.WriteLine("Black screen alpha: " + scene.blackScreen.alpha);
        Console.WriteLine("Saved level: " + new PlayerPrefsSettings().GetSavedLevel());
        Console.WriteLine("Scene loads requested: " + string.Join(", ", SceneManager.Requests));
        Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name);
    }
}
