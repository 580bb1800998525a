/*
 * Shows short tips and subtitles in one shared Text. SetTip fades the text in, and HideTip fades
 * it out 2 s later, both through the FixedUpdate alpha lerp. Subtitles instead set alpha directly
 * and either hide on their own timer or stay up. ChangeShowingSubtitles reads the setting from
 * DataContainer and, if a timed subtitle is still pending, shows or hides it at once.
 */
using UnityEngine.UI;
using UnityEngine;

public class TipBoxController : MonoBehaviour {

    public static TipBoxController _instance;

    public Text tipBox;
    bool isLerping;
    float alphaTarget;

    float timeTakenDuringLerp = 7;
    float timeStartedLerping;

    bool showSubtitles = true;
    /// <summary>
    /// Keeps the last subtitle so it can be shown again when subtitles are switched back on.
    /// </summary>
    string tipBoxText = string.Empty;

    public void Start()
    {
        _instance = this;
        ChangeShowingSubtitles();

        // alphaTarget is still 0 here, so the box starts invisible.
        tipBox.color = new Color(tipBox.color.r, tipBox.color.g, tipBox.color.b, alphaTarget);
    }

    public void SetTip(string _text)
    {
        if (IsInvoking("HideTip"))
            CancelInvoke("HideTip");
        tipBox.text = _text;
        timeStartedLerping = Time.time;
        alphaTarget = 1f;
        isLerping = true;
        Invoke("HideTip", 2f);
    }

    public void ChangeShowingSubtitles()
    {
        if(DataContainer._instance != null)
        {
            showSubtitles = DataContainer._instance.ShowSubtitles;
            if(IsInvoking("HideSubtitles"))
            {
                if (showSubtitles)
                {
                    tipBox.text = tipBoxText;
                    tipBox.color = new Color(tipBox.color.r, tipBox.color.g, tipBox.color.b, 1);
                }
                else
                    HideSubtitles();
            }  
        }
    }

    void HideTip()
    {
        timeStartedLerping = Time.time;
        alphaTarget = 0;
        isLerping = true;
    }

    /// <summary>
    /// Set subtitles
    /// </summary>
    /// <param name="_text"> Text that will be inserted to textbox </param>
    /// <param name="_hideTime"> = 0 is don't hide, > 0 hide after seconds </param>
    public void SetSubtitles(string _text, float _hideTime)
    {
        tipBoxText = _text;   

        if (IsInvoking("HideSubtitles"))
            CancelInvoke("HideSubtitles");

        if (IsInvoking("HideTip"))
            CancelInvoke("HideTip");

        if (showSubtitles)
        {
            // A tip's fade still running would take the subtitle with it.
            isLerping = false;
            tipBox.text = _text;
            tipBox.color = new Color(tipBox.color.r, tipBox.color.g, tipBox.color.b, 1);
        }

        // A hide time of 0 leaves the subtitle up until something replaces or hides it. The text
        // is stored in tipBoxText even when subtitles are off.
        if (_hideTime != 0)
            Invoke("HideSubtitles", _hideTime);
    }

    public void SetSubtitles(string _text)
    {
        tipBox.text = _text;
        tipBox.color = new Color(tipBox.color.r, tipBox.color.g, tipBox.color.b, 1);
    }
    public void HideSubtitles()
    {
        tipBox.text = string.Empty;
        tipBox.color = new Color(tipBox.color.r, tipBox.color.g, tipBox.color.b, 0);
    }

    void FixedUpdate ()
    {
        if (isLerping)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            // The lerp factor is elapsed / 0.7 s: at 0.35 s each step closes half the gap. It
            // reaches 1 at 0.7 s, the moment percentageComplete hits 0.1, so the alpha lands
            // exactly on alphaTarget when the fade stops.
            tipBox.color = Color.Lerp(tipBox.color, new Color(tipBox.color.r, tipBox.color.g, tipBox.color.b, alphaTarget), percentageComplete * 10);

            if (percentageComplete >= 0.1f)
            {
                isLerping = false;
            }
        }
    }

    public void EnableTipbox(bool enable)
    {
        tipBox.enabled = enable;
    }
}
