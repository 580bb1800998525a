/*
 * Shows the panel at once and, 1.5 seconds later, fades its canvas group in during FixedUpdate,
 * then asks the cursor controller to unlock the cursor.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverPanelController : MonoBehaviour
{
    public GameObject panel;
    public CanvasGroup canvasGroup;
    float timeStartedLerping;

    public void ShowPanel()
    {
        panel.SetActive(true);

        Invoke("Show", 1.5f);
    }
    void Show()
    {
        timeStartedLerping = Time.time;
        isLerping = true;
    }

   

    float timeTakenDuringLerp = 5f;
    float speed=7;
    bool isLerping;
    void FixedUpdate()
    {
        if (isLerping)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 1, percentageComplete * speed);

            // With speed 7 the fade ends at 0.07 complete, 0.35 seconds in, when each step moves
            // alpha 49 percent of the way to 1.
            if(percentageComplete >= speed / 100)
            {
                isLerping = false;

                CursorController._instance.UnlockCursor(true);
            }
        }
    }
}
