// Stand-in for the Lovatto Scene Loader asset package: bl_SceneLoader loads the next scene in the
// background through SceneManager.LoadSceneAsync and, by its SkipType, lets it in at once or after
// the continue button (or any key), as the package's loading screen does.
using UnityEngine;
using UnityEngine.SceneManagement;
using Lovatto.SceneLoader;

namespace Lovatto.SceneLoader
{
    public enum SceneSkipType { Button, AnyKey, Instant, InstantComplete }
}

[RequireComponent(typeof(AudioSource))]
public class bl_SceneLoader : MonoBehaviour
{
    public SceneSkipType SkipType = SceneSkipType.Button;
    /// <summary>The background load that LoadLevel started, or null.</summary>
    public AsyncOperation asyncOperation;

    /// <summary>The scene is loaded and waits for the continue button (or key).</summary>
    public bool CanSkip { get { return asyncOperation != null && !asyncOperation.allowSceneActivation && asyncOperation.progress >= 0.9f; } }

    public void LoadLevel(string level)
    {
        asyncOperation = SceneManager.LoadSceneAsync(level);
        asyncOperation.allowSceneActivation = SkipType == SceneSkipType.Instant || SkipType == SceneSkipType.InstantComplete;
    }

    /// <summary>The continue button: lets the loaded scene in.</summary>
    public void LoadNextScene()
    {
        if (asyncOperation != null) asyncOperation.allowSceneActivation = true;
    }

    void Update()
    {
        if (SkipType == SceneSkipType.AnyKey && CanSkip && Input.anyKeyDown) LoadNextScene();
    }
}

public static class bl_SceneLoaderUtils
{
    /// <summary>The scene's loader.</summary>
    public static bl_SceneLoader GetLoader { get { return Object.FindObjectOfType<bl_SceneLoader>(); } }
}
