/*
 * Runs the intro sequence. Half a second after start it shows the first panel, and each panel that
 * removes itself triggers the next, until one remains, which is hidden while the main menu starts.
 * After one second, any key fades in a skip hint on canvasGroup that fades out again after the
 * current panel's hideTime; while it is up, Escape jumps straight to the menu and destroys this
 * controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class InitialPanelsController : MonoBehaviour
{

    public static InitialPanelsController _instance;


    public List<InitialPanel> initialPanels = new List<InitialPanel>();
    public InitialPanel currentPanel;
    public CanvasGroup canvasGroup;       

    private bool unlockedKeyboard;
    private bool isLerping;
    private bool canSkip;
    private float timeStartedLerping;
    private float timeTakenDuringLerp = 1f;
    private float alphaTarget;
    private float speed = 0.5f;
    private bool skipUnlocked;

    void Start()
    {
        _instance = this;
        Invoke("ShowPanel", 0.5f);
        // The keyboard unlocks at 1 s, after ShowPanel at 0.5 s has set currentPanel through
        // InitialPanel.Show, which ShopPanel reads.
        Invoke("UnlockKeyboard", 1);
    }

    void ShowPanel()
    {
        initialPanels[0].Show();
    }

    void UnlockKeyboard()
    {
        unlockedKeyboard = true;
    }

    void Update()
    {
        if (unlockedKeyboard)
        {
            if (Input.anyKeyDown){
                ShopPanel();
            }
            if (isLerping)
            {
                float timeSinceStarted = Time.time - timeStartedLerping;
                float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

                if (canvasGroup != null)
                {
                    // Each frame moves alpha by percentageComplete / 0.5 of the remaining gap, so
                    // by 0.25 s the step reaches half the gap.
                    canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, alphaTarget, percentageComplete / speed);
                }

                // The fade counts as done at 0.45 s; a fade to zero also hides the hint and blocks
                // skipping.
                if (percentageComplete >= 0.45f)
                {
                    isLerping = false;
                    if (alphaTarget == 0)
                    {
                        canSkip = false;
                        if (canvasGroup != null)
                        {
                            canvasGroup.gameObject.SetActive(false);
                        }
                    }
                }

                // Escape becomes usable 0.1 s into a fade-in; skipUnlocked is reset by each
                // ShopPanel call.
                if (percentageComplete >= 0.1f && !skipUnlocked)
                {
                    skipUnlocked = true;
                    canSkip = true;
                }

            }

            if (canSkip && Input.GetKeyDown(KeyCode.Escape)){
                unlockedKeyboard = false;
                if (canvasGroup != null)
                {
                    canvasGroup.alpha = 0;
                }
                canSkip = false;
                MenuCameraController._instance.StartMenu();
                canSkip = false;

                if (canvasGroup != null)
                {
                    Destroy(canvasGroup.gameObject);
                }

                Destroy(gameObject);
            }
        }
    }
    
    /// <summary>
    /// Every key press restarts the fade-in and reschedules the hide, so the hint stays up while
    /// keys keep coming.
    /// </summary>
    private void ShopPanel()
    {
        if(canvasGroup != null)
        {
            canvasGroup.gameObject.SetActive(true);
        }
        skipUnlocked = false;
        if (IsInvoking("HidePanel"))
        {
            CancelInvoke("HidePanel");
        }
        Invoke("HidePanel", currentPanel.hideTime);
        alphaTarget = 1;
        timeStartedLerping = Time.time;
        isLerping = true;
    }

    private void HidePanel()
    {
        alphaTarget = 0;
        timeStartedLerping = Time.time;
        isLerping = true;

    }

    public void RemovePanel(InitialPanel panel)
    {
        if (initialPanels.Contains(panel))
        {
            initialPanels.Remove(panel);
        }

        // With one panel left, that panel is hidden and the menu starts 0.3 s later; with none
        // left, the controller destroys itself.
        if(initialPanels.Count == 0)
        {
            Destroy(gameObject);
        }else if(initialPanels.Count == 1)
        {
            initialPanels[0].Hide();
            Invoke("ShowMainMenu", 0.3f);

        }
        else
        {
            initialPanels[0].Show();
        }
    }

    void ShowMainMenu()
    {
        MenuCameraController._instance.StartMenu();
        if (canvasGroup != null)
        {
            Destroy(canvasGroup.gameObject);
        }
    }
}
