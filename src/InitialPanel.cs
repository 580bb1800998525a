/*
 * Fades one intro UI element (a Text, Image or RawImage on the same object) in and out, and tells
 * InitialPanelsController when it is gone. Non-menu panels schedule Show and Hide from Awake using
 * showTime and hideTime; menu panels wait for Show to be called and then schedule their own Hide.
 * Showing registers the panel as the controller's current panel and starts any movie texture.
 * Hiding destroys a RawImage panel at once, while other panels fade to zero and are removed and
 * destroyed when the fade ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class InitialPanel : MonoBehaviour
{
    public float showTime;
    public float hideTime;
    public bool isMenu = true;

    Text text;
    Image img;
    RawImage rawImg;
    public MovieTexture movieTexture;

    private bool isLerping;
    private bool hide;
    private float timeStartedLerping;
    private float timeTakenDuringLerp = 1f;
    private float targetAlpha;
    private float speed = 40f;

    void Awake()
    {
        // A showTime of zero starts the element fully opaque; otherwise alpha starts at 0 so it
        // can fade in.
        if (showTime == 0)
        {
            targetAlpha = 1;
        }

        if (GetComponent<Text>())
        {
            text = GetComponent<Text>();
            text.color = new Color(text.color.r, text.color.g, text.color.b, targetAlpha);
        }

        if (GetComponent<Image>())
        {
            img = GetComponent<Image>();
            img.color = new Color(img.color.r, img.color.g, img.color.b, targetAlpha);
        }

        if (GetComponent<RawImage>())
        {
            rawImg = GetComponent<RawImage>();
            rawImg.color = new Color(rawImg.color.r, rawImg.color.g, rawImg.color.b, targetAlpha);
        }

        if(!isMenu){
            Invoke("Show", showTime);
            // A hideTime of -1 means no automatic hide.
            if(hideTime != -1){
                Invoke("Hide", hideTime);
            }
        }
    }
    
    public void Show()
    {

        if (InitialPanelsController._instance != null)
        {
            InitialPanelsController._instance.currentPanel = this;
        }

        // Cancelling the pending Show lets a panel shown early by the controller skip its own
        // timed Show.
        if (IsInvoking("Show"))
        {
            CancelInvoke("Show");
        }

        if (rawImg != null && movieTexture != null)
        {
            movieTexture.Play();

            if (GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().enabled = true;
            }
        }

        StartLerping(1);

        if(isMenu){
           Invoke("Hide", hideTime);
        }
    }

    public void HidePanelInstant()
    {
        Destroy(gameObject);
    }

    public void ShowPanelInstant()
    {
        if (InitialPanelsController._instance != null)
        {
            InitialPanelsController._instance.currentPanel = this;
        }

        if (text != null)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, 1);
        }

        if (img != null)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, 1);
        }

        if (rawImg != null)
        {
            rawImg.color = new Color(rawImg.color.r, rawImg.color.g, rawImg.color.b, 1);
        }

        if (IsInvoking("Show"))
        {
            CancelInvoke("Show");
        }
        if (isMenu)
        {
           // An instantly shown menu panel hides four seconds later.
           Invoke("Hide", 4);
        }

    }

    public void Hide()
    {
        // RawImage panels skip the fade and leave the controller's list immediately.
        if (rawImg)
        {
            if (InitialPanelsController._instance != null)
            {
                InitialPanelsController._instance.RemovePanel(this);
            }
            Destroy(gameObject);
        }
        else
        {
            StartLerping(0);
            hide = true;
        }
    }

    public void StartLerping(float targetValue)
    {
        targetAlpha = targetValue;
        timeStartedLerping = Time.time;
        isLerping = true;
    }

    /// <summary>
    /// Each step moves alpha toward the target by percentageComplete / 40 of the remaining gap, an
    /// easing that speeds up over time; one second in, a step covers 1/40 of the gap. The fade ends
    /// once three seconds have passed, and a hiding panel then removes itself from the controller
    /// before it is destroyed, so the list is updated first.
    /// </summary>
    void FixedUpdate()
    {
        if (isLerping)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            if (text)
            {        
                text.color = Color.Lerp(text.color, new Color(text.color.r,text.color.g,text.color.b, targetAlpha), percentageComplete/speed);
            }

            if (img)
            {
                img.color = Color.Lerp(img.color, new Color(img.color.r, img.color.g, img.color.b, targetAlpha), percentageComplete / speed);
            }

            if (rawImg)
            {
                rawImg.color = Color.Lerp(rawImg.color, new Color(rawImg.color.r, rawImg.color.g, rawImg.color.b, targetAlpha), percentageComplete / speed);
            }

            if (percentageComplete > 3)
            {           
                isLerping = false;
                if (hide)
                {
                    if (InitialPanelsController._instance != null)
                    {
                        InitialPanelsController._instance.RemovePanel(this);
                    }
                    Destroy(gameObject);
                }
            }

        }

    }
}
