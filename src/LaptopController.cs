/*
 * Drives the in-game laptop screen: a start menu toggled through animator states, a search
 * sentence typed letter by letter, content panels shown one at a time, a looping clock label,
 * article popups filled from localized texts, and browser windows stepped through with two arrows.
 * UniversalMover callbacks set in Start switch the screen on when the player reaches the laptop
 * and off on return, and refresh localized labels if the language changed. The search only
 * completes after StartTyping has finished its coroutine, and SetTempioraryPanel must first supply
 * the panel that the search hides.
 */
#pragma warning disable 618
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LaptopController : MonoBehaviour
{
    public static LaptopController _instance;
    public Camera uiCamera;

    [Header("Animators")]
    public Animator menuStartAnim;
    public Animator blackScreenAnim;
    public Animator mapAnim;

    [Header("Broswer")]
    public string searchSentence = "Royston Park";
    public string broswerMapAdress = "https://yourweb.con/search=royston_park";
    public float typingWaitTime = 0.1f;
    public Text searchSentenceTextField;
    public Text broswerAdressTextField;
    public GameObject broswerCursor;
    [Header("Audio")]
    public AudioSource typingAudio;
    public AudioSource mouseClickAudio;

    [Header("Timer")]
    public float timerSlowdown = 10;
    public Text timerTextField;
    /// <summary>
    /// Minutes past ten shown on the clock; CountTime keeps the value between 20 and 30.
    /// </summary>
    private float timer = 20;        //10:20 PM

    /// <summary>
    /// Last panel shown by EnablePanel; it is hidden when a different panel is shown next.
    /// </summary>
    private GameObject previousPanel;
    private GameObject tempPanel;
    private bool sentenceIsReady = false;
    private bool menuIsHidden = true;
    /// <summary>
    /// Only ever set to true, so the typing runs once per instance.
    /// </summary>
    private bool isTyping = false;
    public GameObject leftArrow;
    public GameObject rightArrow;
    public List<LaptopBroswerWindowController> broswerWindows = new List<LaptopBroswerWindowController>();
    public List<LaptopBroswerWindowController> currentBroswerWindows = new List<LaptopBroswerWindowController>();
    public UniversalMover universalMover;

    [Header("Article Panel")]
    public GameObject articlePanel;
    public Text articleTitle;
    public Text articleText;

    public Objective sideObjective;
    public GameObject resultsWindow;
    
    public int currentBroswerWindowId;

    private float stopVignettingTime = 3f;

    public List<GameObject> actObjs = new List<GameObject>();
    public List<GameObject> deacObjs = new List<GameObject>();

    void Start()
    {
        _instance = this;
        // Mover callbacks: reaching the target runs the parameterless EnableScreen, and returning
        // runs DisableScreen.
        universalMover.onReachedTarget = EnableScreen;
        universalMover.onReturn = DisableScreen;
        CheckArrows();
    }

    void Update()
    {
        CountTime();
    }

    public void StartTyping()
    {
        if (!isTyping)
        {
            if (typingAudio != null)
            {
                typingAudio.Play();
            }

            if (!searchSentenceTextField.gameObject.activeInHierarchy)
            {
                searchSentenceTextField.gameObject.SetActive(true);
            }

            if (broswerCursor != null)
            {
                broswerCursor.SetActive(false);
            }

            // The sentence is replaced by a fixed localized entry, so the inspector value is not
            // what gets typed.
            searchSentence = DataContainer._instance.LocalizedTexts[28];
            StartCoroutine(AnimateText(searchSentence));
            isTyping = true;
        }
    }

    IEnumerator AnimateText(string searchSentence)
    {
        string text = string.Empty;
        for (int i = 0; i < searchSentence.Length;)
        {
            // Adds one more character each typingWaitTime. A 12-character sentence at 0.1 s takes
            // about 1.2 s before sentenceIsReady is set.
            text += searchSentence[i++];
            SetTextToSeaechBox(text);
            yield return new WaitForSeconds(typingWaitTime);
        }
        sentenceIsReady = true;
        
        if (typingAudio != null)
        {
            typingAudio.Stop();
        }   
    }

    public void SetTempioraryPanel(GameObject panel)
    {
        tempPanel = panel;
    }

    void SetTextToSeaechBox(string searchText)
    {
        searchSentenceTextField.text = searchText;
    }

    void ChangeBroswerAdress(string webAdress)
    {
        broswerAdressTextField.text = webAdress;
    }

    public void SearchSentenceAndEnableResults(GameObject resultsPanel)
    {
        // Ignored until typing has finished.
        if (sentenceIsReady)
        {
            ChangeBroswerAdress(broswerMapAdress);
            // Clearing the record stops EnablePanel from hiding the panel shown before; the typing
            // panel is hidden explicitly below instead.
            ResetPreviousPanel();
            EnablePanel(resultsPanel);
            tempPanel.SetActive(false);
            // Registers the first browser window, which also updates the arrows.
            AddBroswerWindow(0);
        }
    }

    public void EnableStartMenu()
    {
        if (menuIsHidden)
        {
            // The trigger fires only from the matching resting state, and the flag changes with
            // it, so a click mid-animation does nothing.
            AnimatorStateInfo asi = menuStartAnim.GetCurrentAnimatorStateInfo(0);

            if (asi.IsName("menuStart_hidden"))
            {
                menuStartAnim.SetTrigger("Show");
                menuIsHidden = false;
            }
        }
        else
        {
            if (menuStartAnim.GetCurrentAnimatorStateInfo(0).IsName("menuStart_showed"))
            {
                menuStartAnim.SetTrigger("Hide");
                menuIsHidden = true;
            }
        }
    }

    /// <summary>
    /// Fires the trigger without checking the animator state, unlike the parameterless overload.
    /// </summary>
    public void EnableStartMenu(bool hide)
    {
        if (!hide)
        {
            menuStartAnim.SetTrigger("Show");
        }
        else
        {
            menuStartAnim.SetTrigger("Hide");
        }

        menuIsHidden = hide;
    }

    public void EnablePanel(GameObject panel)
    {
        // Showing any panel also closes the results window and the article panel.
        if (resultsWindow.activeInHierarchy)
        {
            resultsWindow.SetActive(false);
        }

        if (previousPanel != null && previousPanel != panel)
        {
            previousPanel.SetActive(false);
        }

        panel.SetActive(true);

        if (articlePanel.activeInHierarchy)
        {
            articlePanel.SetActive(false);
        }

        previousPanel = panel;

    }
    public void ResetPreviousPanel()
    {
        previousPanel = null;

    }

    public void DisablePanel(GameObject panel)
    {
        panel.SetActive(false);
    }

    public void PlayMouseDownAudio()
    {
        if (mouseClickAudio != null)
        {
            mouseClickAudio.Play();
        }
    }

    void CountTime()
    {
        // With timerSlowdown 10, one shown minute passes every 10 s. After 100 s the value passes
        // 30 and drops back to 20. Rounding turns 24.6 into 10.25 PM.
        timer += Time.deltaTime / timerSlowdown;

        if (timer > 30)
        {
            timer = 20;
        }

        timerTextField.text = "10." + Mathf.Round(timer) + " PM";
    }

    public void CheckActivationOfMenuStart()
    {
        // Hides the menu only when it is fully shown.
        if (menuStartAnim.GetCurrentAnimatorStateInfo(0).IsName("menuStart_showed"))
        {
            EnableStartMenu(true);
        }
    }

    public void SetHighligh(GameObject highlightObject)
    {
        highlightObject.SetActive(true);
    }

    public void UnsetHighlight(GameObject highlightObject)
    {
        highlightObject.SetActive(false);
    }

    public List<LocalizedText> localizedTexts = new List<LocalizedText>();
    private string currentLanguage = string.Empty;
    /// <summary>
    /// Public variant without the language refresh. Passing false delays the orthographic switch by
    /// 1 s rather than 0.24 s.
    /// </summary>
    public void EnableScreen(bool enablePanel)
    {
        if (enablePanel)
        {
            uiCamera.orthographic = false;
            blackScreenAnim.SetTrigger("Hide");
            GetComponent<CanvasGroup>().alpha = 1f;
        }
        else
        {
            // when player comes backing
            Invoke("ChangeCameraToOrthographic", 1f);
            blackScreenAnim.SetTrigger("Show");
        }
    }

    
    void EnableScreen()
    {
        // Localized labels are reloaded only when the language differs from the one seen at the
        // previous opening.
        if(currentLanguage != DataContainer._instance.UsedLanguage)
        {
            UIController._instance.ChangeInterfaceLang();
            currentLanguage = DataContainer._instance.UsedLanguage;

            foreach(LocalizedText text in localizedTexts)
            {
                if(text != null)
                {
                    text.LoadText();
                }
            }
        }

        uiCamera.orthographic = false;
        blackScreenAnim.SetTrigger("Hide");
        GetComponent<CanvasGroup>().alpha = 1f;
    }

    void DisableScreen()
    {
        // The black screen animation starts at once; the camera turns orthographic and the canvas
        // transparent 0.24 s later.
        Invoke("ChangeCameraToOrthographic", 0.24f);
        blackScreenAnim.SetTrigger("Show");
    }

    void ChangeCameraToOrthographic()
    {
        uiCamera.orthographic = true;
        GetComponent<CanvasGroup>().alpha = 0f;
    }

    public void SelectedMapPoint()
    {
        mapAnim.SetTrigger("Show");
    }

    public void SetNewObjective()
    {
        // Sends the player back, completes this object's Objective and toggles the two object
        // lists at once, then marks the Plot solved 3.5 s later.
        universalMover.BackPlayerFromTarget();
        GetComponent<Objective>().OnItem();
        Invoke("SetSolvedPlot", 3.5f);

        foreach(GameObject obj in actObjs)
        {
            obj.SetActive(true);
        }

        foreach(GameObject obj in deacObjs)
        {
            obj.SetActive(false);
        }
    }

    void SetSolvedPlot()
    {
        GetComponent<Plot>().SetPlot(true);
    }

    public void SetArticle(int id)
    {
        int titleId = -1, textId = -1;

        // Ids 0 and 1 each select a fixed title and text pair from LocalizedTexts.
        if (id == 0)
        {
            titleId = 70;
            textId = 71;
        }
        else if (id == 1)
        {
            titleId = 79;
            textId = 81;
        }

        articleTitle.text = DataContainer._instance.LocalizedTexts[titleId];
        articleText.text = DataContainer._instance.LocalizedTexts[textId];
        articlePanel.SetActive(true);

    }

    public void CloseArticleWindow()
    {
        articlePanel.SetActive(false);
    }

    // I choose to not be locked just to who this system works on more broswer tabs
    public void AddBroswerWindow(int windowId)
    {
        // A window is listed once, however often it is added.
        if (!currentBroswerWindows.Contains(broswerWindows[windowId]))
        {
            currentBroswerWindows.Add(broswerWindows[windowId]);
        }

        // The id is one past the added index. After AddBroswerWindow(0) with one listed window it
        // is 1, equal to the count, so CheckArrows hides the right arrow and keeps the left.
        currentBroswerWindowId = (windowId+1);
        CheckArrows();
    }

    void CheckArrows()
    {
        if(currentBroswerWindows.Count == 0)
        {
            DisableArrow(true, true);
        }
        else
        {
            // Both arrows are shown first, then the ends switch off one side; the arrows' first
            // children stay as DisableArrow left them.
            leftArrow.SetActive(true);
            rightArrow.SetActive(true); 

            if(currentBroswerWindowId == currentBroswerWindows.Count)
            {
                DisableArrow(false, true);
            }
            if(currentBroswerWindowId == 0)
            {
                DisableArrow(true, false);
            }
        }
    }

    void DisableArrow(bool disableLeftArrow, bool disableRightArrow)
    {
        if (disableLeftArrow)
        {
            leftArrow.SetActive(false);
            // The arrow's first child is hidden along with it.
            leftArrow.transform.GetChild(0).gameObject.SetActive(false);
        }
            
        if (disableRightArrow)
        {
            rightArrow.SetActive(false);
            rightArrow.transform.GetChild(0).gameObject.SetActive(false);
        }
            
    }

    public void ChangeWindowByArrow(bool leftArrow)
    {
        // Here leftArrow is the parameter, not the field, and true steps down. From id 1, a left
        // press hides broswerWindows[1], shows broswerWindows[0] and leaves id 0, which hides the
        // left arrow.
        if (articlePanel.activeInHierarchy)
        {
            articlePanel.SetActive(false);
        }

        if (leftArrow)
        {
            broswerWindows[currentBroswerWindowId].ToggleWindow(false);
            currentBroswerWindowId--;
            broswerWindows[currentBroswerWindowId].ToggleWindow(true);
        }
        else
        {
            broswerWindows[currentBroswerWindowId].ToggleWindow(false);
            currentBroswerWindowId++;
            broswerWindows[currentBroswerWindowId].ToggleWindow(true);
        } 

        CheckArrows();
    }

    public void SetSideObjective()
    {
        if(sideObjective != null)
        {
            sideObjective.OnItem();
            // Cleared after firing, so the side objective is completed at most once.
            sideObjective = null;
        }
    }
}
