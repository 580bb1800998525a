/*
 * Fades a CanvasGroup in or out in FixedUpdate and ties interactivity and the object's active
 * state to the fade. Input is enabled only once the panel is fully shown, and the object is
 * deactivated once it is hidden. Panels not marked visible start hidden and inactive.
 */
using UnityEngine;

public class PanelController : MonoBehaviour {

    public CanvasGroup group;
    public bool visible;
    bool isLerping;
    float targetAlpha;

    void Start() {

        if (!visible)
        {
            group.alpha = 0;
            group.interactable = false;
            gameObject.SetActive(false);
        }
    }

    public void ShowPanel()
    {
        // Activation comes first because FixedUpdate does not run on an inactive object.
        gameObject.SetActive(true);
        StartLerping(1);
        visible = true;        
    }

    public void HidePanel()
    {
        group.interactable = false;
        StartLerping(0);
        visible = false;
    }

    void StartLerping(float targetValue)
    {
        targetAlpha = targetValue;
        isLerping = true;
    }

    void FixedUpdate()
    {
        if (isLerping)
        {
            // Time.deltaTime here is the fixed step, so alpha moves 1 per second and a full fade
            // takes about one second.
            group.alpha = Mathf.MoveTowards(group.alpha, targetAlpha, Time.deltaTime);

            if (targetAlpha > 0)
            {
                if (group.alpha >= targetAlpha - 0.001f)
                {
                    group.interactable = true;
                    isLerping = false;
                }
            }
            else if (group.alpha <= targetAlpha + 0.001f)
            {
                isLerping = false;
                gameObject.SetActive(false);
            }
        }
    }
}
