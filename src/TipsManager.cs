/*
 * Displays numbered tips in a text box faded through a CanvasGroup. SetTip stores the id and
 * display time and schedules InvokeTip, replacing any pending tip. InvokeTip fills the text, plays
 * the attached sound, fades in and schedules Fade after the display time. Update moves alpha
 * toward the target at 2 per second, so a full fade takes 0.5 s.
 */
using UnityEngine.UI;
using UnityEngine;

public class TipsManager : MonoBehaviour
{
    public static TipsManager _instance;

    [Header("UI")]
    public Text tipTextbox;
    CanvasGroup canvasGroup;
    AudioSource audioSource;
    bool fading;
    float fadeTarget;
    int tipId = -1;
    float fadeTime = -1;

    void Start()
    {
        _instance = this;
        canvasGroup = GetComponent<CanvasGroup>();
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        Fading();
    }

    void Fading()
    {
        if (fading)
        {
            canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, fadeTarget, Time.deltaTime * 2);
            if (fadeTarget > 0)
            {
                if (canvasGroup.alpha >= fadeTarget - 0.001f)
                    fading = false;
            }
            else
            {
                if (canvasGroup.alpha <= fadeTarget + 0.001)
                    fading = false;
            }
        }
    }

    public void SetTip(int tipId, float fadeTime, float invokeTime)
    {
        // -1 is the default id of a TipController, so requests from an unassigned tip are dropped.
        if (tipId != -1)
        {
            this.tipId = tipId;
            this.fadeTime = fadeTime;
            if (IsInvoking("InvokeTip"))
                CancelInvoke("InvokeTip");
            Invoke("InvokeTip", invokeTime);
        }
       
    }

    void InvokeTip()
    {      
        SetTipText(tipId);
        PlayAudioSource();
        Appear(fadeTime);
    }

    void SetTipText(int tipId)
    {     
        if (DataContainer._instance != null)
        {
            // Tip strings use ? as a key placeholder. Tips 0, 1 and 6 take the first key of action
            // entries 2, 0 and 1, and any other tip replaces ? with an empty string. Without
            // DataContainer, the previous text stays.
            string s = DataContainer._instance.Tips[tipId];

            SmartFPController.InputSettings.ActionData[] ActionDB = SmartFPController.InputSettings.ActionDB;
            string replaceS = string.Empty;

            if (tipId == 0)
                replaceS = ActionDB[2].keys[0].ToString().ToUpper();
            else if (tipId == 1)
            {
                replaceS = ActionDB[0].keys[0].ToString();
                if (replaceS == "LeftShift" || replaceS == "RightShift")
                    replaceS = "SHIFT";
                else
                    replaceS = replaceS.ToUpper();
            }
            else if (tipId == 6)
            {
                replaceS = ActionDB[1].keys[0].ToString().ToUpper();
            }

            s = s.Replace("?", replaceS);
            tipTextbox.text = s;
        }
        
    }

    void PlayAudioSource()
    {
        if (audioSource != null)
            audioSource.Play();
    }

    void Appear(float fadeTime)
    {
        fadeTarget = 1;
        fading = true;

        if (IsInvoking("Fade"))
            CancelInvoke("Fade");
        Invoke("Fade", fadeTime);
    }

    void Fade()
    {
        fadeTarget = 0;
        fading = true;
    }
}
