/*
 * Starts an async scene load with activation held back and copies its progress into the slider.
 * When progress reaches 0.9, it fills the slider and tells loadingSceneManager to hide loading,
 * once, guarded by endLoad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadSc : MonoBehaviour
{
    public LoadingSceneManager loadingSceneManager;
    public bool endLoad;
    public Slider slider;
    public AsyncOperation async;

    public void LoadScreenExample(string lvl)
    {
        Debug.Log("lvl: " + lvl);
        StartCoroutine(LoadingScreen(lvl));
    }

    IEnumerator LoadingScreen(string lvl)
    {
        async = SceneManager.LoadSceneAsync(lvl);
        // With activation held, isDone stays false, so the loop keeps running until another
        // component sets allowSceneActivation to true.
        async.allowSceneActivation = false;

        while (!async.isDone)
        {
            slider.value = async.progress;

            if ((async.progress == 0.9f) && !endLoad)
            {
                slider.value = 1f;
                HideLoading();
                endLoad = true;
            }          

            yield return null;
        }
    }

    void HideLoading()
    {
        loadingSceneManager.HideLoading();
    }
}
