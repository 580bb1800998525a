/*
 * Fades a canvas group from opaque to clear. At endTime it fades back to opaque and, once the fade
 * is full, loads the loading scene and passes loadLevelName to SaveLevel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GardenViewController : MonoBehaviour
{
    public CanvasGroup group;
    public string loadLevelName = "2_Mieszkanie2";
    public float endTime = 5f;
    public GameObject fire;

    bool fading = false;

    float fadeSpeed = 1f;
    float targetAlpha;

    bool end = false;

    void Start()
    {
        // Reset so that fading and Invoke timers run even if an earlier scene left time paused.
        Time.timeScale = 1;
        group.alpha = 1;
        targetAlpha = 0;
        fading = true;

        Invoke("End", endTime);
        Invoke("ActiveFire", 15f);

        Invoke("SetAudio", 1f);
    }

    void Update()
    {
        if (fading)
        {
            // At fadeSpeed 1, a full fade takes one second.
            group.alpha = Mathf.MoveTowards(group.alpha, targetAlpha, Time.deltaTime * fadeSpeed);

            if (targetAlpha > 0f)
            {
                // The 0.001 margin ends the fade at its target. A scene load happens only on the
                // fade started by End.
                if (group.alpha >= targetAlpha - 0.001f)
                {
                    fading = false;

                    if (end)
                        LoadScene();
                }
            }
            else
            {
                if (group.alpha <= targetAlpha + 0.001f)
                {
                    fading = false;

                    if (end)
                        LoadScene();
                }
            }
        }
    }

    void End()
    {
        targetAlpha = 1f;
        fading = true;
        end = true;
    }

    void SetAudio()
    {
        GetComponent<AudioSource>().enabled = true;
    }

    void LoadScene()
    {
        // LoadScene completes after the current frame, so SaveLevel below still runs.
        SceneManager.LoadScene("0_LoadingScreen");
        PlayerPrefsSettings settings = new PlayerPrefsSettings();
        settings.SaveLevel(loadLevelName);
    }

    void ActiveFire()
    {
        fire.SetActive(true);
    }
}
