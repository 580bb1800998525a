/*
 * Shows newly gained main objectives on a fading HUD panel and keeps the current objective's text
 * on the pause panel. ShowMainObjective records the objective with GameManager, fills the name
 * from DataContainer, fades the text in to full alpha and the background to 0.25, and schedules
 * HideObjective after 4 s, which fades everything to zero. FixedUpdate does the fading and
 * deactivates the panel after a fade-out. The static currentMainObjectiveId holds the shown id,
 * with -1 meaning no objective.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainObjectivesManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, not Awake, so other scripts' Awake calls cannot use it yet.
    /// </summary>
    public static MainObjectivesManager _instance;
    //id of current mainobjective
    public static int currentMainObjectiveId = 0;
    public static bool haveCurrentObjective = false;

    [Header("MainMobjective")]
    public GameObject mainObjectivePanel;
    public Text textMainObjective;
    public Text textMainObjectiveName;
    public Image backgroundImage;
    public AudioClip audioClip;

    [Header("PausePanel")]
    public GameObject objectivesPausePanel;
    public Text pausePanelObjective;

    private AudioSource audioSource;
    private bool isLerping;
    private float timeStartedLerping;
    private float alphaTarget;
    private float alphaTargetBck;
    /// <summary>
    /// Progress is measured against 5 s, and fading stops at 0.5 of it, after 2.5 s.
    /// </summary>
    private float timeTakenDuringLerp = 5f;

    // Use this for initialization
    void Start()
    {
        _instance = this;
        audioSource = GetComponent<AudioSource>();

        // All three start fully transparent, so the first ShowMainObjective fades in from nothing.
        textMainObjective.color = new Color(textMainObjective.color.r, textMainObjective.color.g, textMainObjective.color.b, 0);
        textMainObjectiveName.color = new Color(textMainObjectiveName.color.r, textMainObjectiveName.color.g, textMainObjectiveName.color.b, 0);
        backgroundImage.color = new Color(backgroundImage.color.r, backgroundImage.color.g, backgroundImage.color.b, 0);

        // The objective id comes from GameManager so the pause panel shows it right from the
        // start.
        currentMainObjectiveId = GameManager._instance.GetCurrentObjective();

        ObjectiveOnPausePanel(currentMainObjectiveId);
    }

    //lerp image and text
    void FixedUpdate()
    {
        if (isLerping)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            // Each step moves the colour part of the remaining way. Example: at 1 s the progress
            // is 0.2, so the alpha covers 20% of what is left.
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            textMainObjective.color = Color.Lerp(textMainObjective.color, new Color(textMainObjective.color.r,
                textMainObjective.color.g, textMainObjective.color.b, alphaTarget), percentageComplete * 1);

            textMainObjectiveName.color = Color.Lerp(textMainObjectiveName.color, new Color(textMainObjectiveName.color.r,
               textMainObjectiveName.color.g, textMainObjectiveName.color.b, alphaTarget), percentageComplete * 1);

            backgroundImage.color = Color.Lerp(backgroundImage.color, new Color(backgroundImage.color.r,
                backgroundImage.color.g, backgroundImage.color.b, alphaTargetBck),percentageComplete * 1);

            if (percentageComplete >= 0.5f)
            {
                // The panel is deactivated only after a fade-out; a fade-in leaves it active.
                if(alphaTarget == 0)
                {
                    mainObjectivePanel.SetActive(false);
                }

                isLerping = false;
            }
        }
    }

    //is main objective panel displayed
    public bool CheckPanelEnable()
    {
        // This is also false when a parent object is inactive, even if the panel itself is active.
        return mainObjectivePanel.activeInHierarchy;
    }

    public void EnableMainObjectivePanel(bool enable)
    {
        mainObjectivePanel.SetActive(enable);
    }

    //spawn and diplay main objective
    public void ShowMainObjective(int objectiveId)
    {
        // An id of -1 skips the popup and only updates the pause-panel state.
        if (objectiveId != -1)
        {
            // Cancelling a pending hide lets a new objective keep the panel for its own full 4 s.
            if(IsInvoking("HideObjective"))
            {
                CancelInvoke("HideObjective");
            }

            audioSource.PlayOneShot(audioClip, 0.5f);
            GameManager._instance.AddObjective(objectiveId);
            textMainObjectiveName.text = DataContainer._instance.ObjectivesTexts[objectiveId];
            haveCurrentObjective = true;

            mainObjectivePanel.SetActive(true);
            alphaTarget = 1;
            alphaTargetBck = 0.25f;
            timeStartedLerping = Time.time;

            // The fade-in ends after 2.5 s, so the text stays fully visible for about 1.5 s before
            // the fade-out starts.
            Invoke("HideObjective", 4.0f);
            isLerping = true;
        }

        // Runs for -1 as well, which stores -1 as the current id.
        ObjectiveOnPausePanel(objectiveId);
    }

    //hide objective (lerp effect)
    private void HideObjective()
    {
        alphaTarget = 0;
        alphaTargetBck = 0;
        timeStartedLerping = Time.time;

        isLerping = true;
    }

    //add objective to pausepanel
    public void ObjectiveOnPausePanel()
    {
        // Re-applies the stored id, then shows the pause-panel section only when an objective
        // exists.
        ObjectiveOnPausePanel(currentMainObjectiveId);

        if (currentMainObjectiveId == -1)
        {
            objectivesPausePanel.SetActive(false);
        }
        else
        {
            objectivesPausePanel.SetActive(true);
        }
    }

    //add objective by id to pausepanel
    private void ObjectiveOnPausePanel(int objectiveId)
    {
        // The text is replaced only when all three checks pass; otherwise the previous pause-panel
        // text stays.
        if (objectiveId != -1 && ObjectivesDB._instance != null && DataContainer._instance.ObjectivesTexts[objectiveId] != null)
        {
            pausePanelObjective.text = DataContainer._instance.ObjectivesTexts[objectiveId];
        }

        // The id is stored even when the text was not updated.
        currentMainObjectiveId = objectiveId;
    }
}
