/*
 * Runs the loading screen as a chain of fades. Awake hides and locks the cursor, shows the panel
 * named after the saved level, and zeroes the alpha of that panel's direct Text and Image
 * children. It fills localized texts and starts a fade-in. Only one fade runs at a time: SetAction
 * replaces the lists and target, and FixedUpdate steps it. When a fade finishes, the first set
 * flag picks the next step. After the fade-in, the async load starts. LoadSc's HideLoading call
 * fades out the loading image, and the continue button then fades in. LoadLevel fades everything
 * out and lets the scene activate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingSceneManager : MonoBehaviour
{
    private string loadedLevelName = string.Empty;

    [Header("Panels")]
    public List<GameObject> panels;

    [Header("References")]
    public LoadSc loadSc;

    [Header("XML")]
    public TextAsset interfaceXML;

    [Header("UI")]
    public GameObject darkImage;
    public Text btnContinue;
    public Image loadingImg;

    public List<LocalizedText> localizedTexts = new List<LocalizedText>();

    /// <summary>
    /// A fade counts as finished once elapsed time passes endTime times timeTakenDuringLerp, here
    /// 0.5 s, and speed scales the lerp factor.
    /// </summary>
    private float timeTakenDuringLerp = 1f;
    private float speed = 1f;
    private float endTime = 0.5f;

    private bool isLerping;
    private float timeStartedLerping;
    private float targetAlpha;
    private bool loadLevel;
    private bool hideLoading;
    private bool showButton;
    private bool allowLoadLevel;

    private List<Text> panelTexts = new List<Text>();
    private List<Image> panelImages = new List<Image>();

    private List<Text> txts = new List<Text>();
    private List<Image> imgs = new List<Image>();

    private List<string> interfaceTexts = new List<string>();

    void Awake()
    {
        Cursor.visible = false;
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        Cursor.lockState = CursorLockMode.Locked;

        PlayerPrefsSettings settings = new PlayerPrefsSettings();
        loadedLevelName = settings.GetSavedLevel();
        Debug.Log(loadedLevelName);

        foreach(GameObject node in panels)
        {
            // If no panel name matches the saved level, both panel lists stay empty and the first
            // fade changes nothing.
            if(node.name == loadedLevelName)
            {
                node.SetActive(true);

                for(int i = 0; i < node.transform.childCount; i++)
                {
                    Transform child = node.transform.GetChild(i);
                    
                    // Only direct children are collected, and a child carrying both components is
                    // treated as Text.
                    if(child.GetComponent<Text>())
                    {
                        Text text = child.GetComponent<Text>();
                        panelTexts.Add(text);
                        text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
                    }
                    else if(child.GetComponent<Image>())
                    {
                        Image image = child.GetComponent<Image>();
                        panelImages.Add(image);
                        image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
                    }
                }

            }
        }

        if (DataContainer._instance == null)
        {
            XMLDataLoader loader = new XMLDataLoader();
            interfaceTexts = loader.LoadInterface(interfaceXML);
        }
        else
            interfaceTexts = DataContainer._instance.LocalizedTexts;

        foreach (LocalizedText node in localizedTexts)
        {
            // Each id must be a valid index into interfaceTexts.
            node.SetText(interfaceTexts[node.id]);
        }

        darkImage.SetActive(false);
        loadLevel = true;
        SetAction(1f, panelTexts, panelImages);
    }

    public void HideLoading()
    {
        hideLoading = true;
        List<Image> image = new List<Image>();
        image.Add(loadingImg);
        SetAction(0f, new List<Text>(), image);
    }

    private void ShowButton()
    {
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        Text text = btnContinue.GetComponent<Text>();
        text.color = new Color(text.color.r, text.color.g, text.color.b, 0f);
        btnContinue.gameObject.SetActive(true);

        showButton = true;
        List<Text> t = new List<Text>();
        t.Add(text);
        SetAction(1, t, new List<Image>());
    }

    private void SetAction(float alpha, List<Text> listTexts, List<Image> listImages)
    {
        txts = listTexts;
        imgs = listImages;
        timeStartedLerping = Time.time;
        targetAlpha = alpha;
        isLerping = true;
        Debug.Log("ll" + loadLevel);
    }

    void FixedUpdate()
    {
        if (isLerping)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            foreach (Text node in txts)
            {
                // Lerping from the current colour each step eases toward the target: 0.1 s into a
                // fade the factor is 0.1, so alpha covers 10% of the remaining gap, and at 0.4 s
                // it covers 40%. The last step leaves alpha where it lands, with no snap to the
                // target.
                node.color = Color.Lerp(node.color, new Color(node.color.r, node.color.g, node.color.b, targetAlpha), percentageComplete / speed);
            }

            foreach(Image node in imgs)
            {
                node.color = Color.Lerp(node.color, new Color(node.color.r, node.color.g, node.color.b, targetAlpha), percentageComplete / speed);
            }

            // The flags are checked in order. ShowButton sets showButton, so the button's own
            // fade-in ends by clearing that flag.
            if(percentageComplete > endTime)
            {
                isLerping = false;

                if(loadLevel)
                {
                    loadSc.LoadScreenExample(loadedLevelName);
                    loadLevel = false;
                }
                else if(showButton)
                    showButton = false;
                else if(hideLoading)
                {
                    ShowButton();
                    btnContinue.gameObject.SetActive(true);
                    hideLoading = false;
                }
                else if(allowLoadLevel)
                    loadSc.async.allowSceneActivation = true;
            }
        }
    }

    public void LoadLevel()
    {
        btnContinue.GetComponent<Button>().interactable = false;
        panelTexts.Add(btnContinue.GetComponent<Text>());
        // Clearing showButton lets this fade-out reach allowLoadLevel even if the button was still
        // fading in.
        showButton = false;
        allowLoadLevel = true;
        SetAction(0f, panelTexts, panelImages);
    }
}
