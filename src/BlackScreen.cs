/*
 * Drives a full-screen CanvasGroup fade and the end-of-run screen. Awake registers the static
 * instance, forces the overlay opaque and starts fading it out. Other code then calls Fade to aim
 * the alpha at a target, and Update moves it there each frame until it arrives. SetDeathScreen
 * chooses the message and achievement from the player's GameManager state, shows the inventory
 * cursor and fades the overlay back in.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlackScreen : MonoBehaviour
{
    public static BlackScreen _instance;

    public GameObject deathScreen;
    public Text deathStatement;
    public Text madnessStatement;
    public Text catchStatement;
    CanvasGroup group;
    private bool fading;
    private float targetAlpha;
    /// <summary>
    /// Alpha units per second; at 0.5 a fade from 1 to 0 lasts two seconds.
    /// </summary>
    private float fadeSpeed = 1f;

    private void Awake()
    {
        _instance = this;
        group = GetComponent<CanvasGroup>();
        SetBlackScreen();
        Fade(0.5f, 0f);
    }

    public void Fade(float _fadeSpeed, float _fadeTarget)
    {
        targetAlpha = _fadeTarget;
        fadeSpeed = _fadeSpeed;
        fading = true;
    }

    public void SetBlackScreen()
    {
        // The lazy lookup lets SetBlackScreen work even when it is called before this object's
        // Awake has run.
        if(group == null)
        {
            group = GetComponent<CanvasGroup>();
        }
        group.alpha = 1f;
    }

    public void SetDeathScreen()
    {
        SteamAchievements sa = new SteamAchievements();
        if (GameManager._instance.playerState == GameManager.PlayerState.death)
        {
            deathStatement.text = UIController._instance.texts[50];
            deathStatement.transform.parent.gameObject.SetActive(true);
            sa.ID = "ach_08";
        }
        else if (GameManager._instance.playerState == GameManager.PlayerState.madness)
        {
            madnessStatement.text = UIController._instance.texts[55];
            madnessStatement.transform.parent.gameObject.SetActive(true);
            sa.ID = "ach_09";
        }
        else if (GameManager._instance.playerState == GameManager.PlayerState.caught)
        {
            catchStatement.text = UIController._instance.texts[56];
            catchStatement.transform.parent.gameObject.SetActive(true);
            sa.ID = "ach_10";
        }
        sa.UnlockSteamAchievements();

        CursorController._instance.ShowInventoryCursor();
        deathScreen.SetActive(true);
        // Makes the death screen's controls clickable; at speed 2 the fade to opaque takes half a
        // second.
        group.interactable = true;
        group.blocksRaycasts = true;
        Fade(2f, 1f);
    }

    private void Update()
    {
        if (fading)
        {
            group.alpha = Mathf.MoveTowards(group.alpha, targetAlpha, Time.deltaTime * fadeSpeed);
            if (targetAlpha > 0f)
            {
                if (group.alpha >= targetAlpha - 0.001f)
                {
                    fading = false;
                }
            }
            else
            {
                if (group.alpha <= targetAlpha + 0.001f)
                {
                    fading = false;
                }
            }
        }
    }
}
