using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The panel shown while UniversalMover holds the camera on an object: an exit button that runs
/// exitModeAction and a description text, faded in and out through the CanvasGroup.
/// </summary>
public class UniversalUIPanel : MonoBehaviour
{
    public UnityAction exitModeAction;

    public CanvasGroup canvasGroup;
    public Button exitButton;
    public LocalizedText exitText;
    public Text descriptionText;

    private bool fading;
    private float alphaTarget;
    private float alphaSpeed = 2f;

    /// <summary>
    /// Called once after exitModeAction is set.
    /// </summary>
    public void InitiatePanel()
    {
        exitButton.onClick.AddListener(exitModeAction);
    }

    /// <summary>
    /// The exit label shows the bound put-down key, so it is reloaded each time the panel shows.
    /// </summary>
    public void UpdatePanelTexts()
    {
        exitText.LoadText();
    }

    public void Fade(float alpha)
    {
        alphaTarget = alpha;
        fading = true;
        // A hidden panel cannot be clicked.
        canvasGroup.interactable = alpha > 0;
        canvasGroup.blocksRaycasts = alpha > 0;
    }

    public void Fade(float alpha, string text)
    {
        descriptionText.text = text;
        Fade(alpha);
    }

    void Update()
    {
        if (fading)
        {
            // At speed 2 the panel shows or hides in half a second.
            canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, alphaTarget, Time.deltaTime * alphaSpeed);

            if (canvasGroup.alpha == alphaTarget)
            {
                fading = false;
            }
        }
    }
}
