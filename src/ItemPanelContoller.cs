/*
 * Runs the item inspection UI: it picks the canvas groups to show from the state held in
 * ItemsController, fades them in Update, and also fades the item text panel and the
 * collected-items grid on their own flags and targets. Callers first choose a new pair through
 * ChangePanels, ChangeButtons, SetUniversal or ChangeButtons2, then start the fade with
 * SetShowing, which sets the targets and raises the fading flag. EnableButtons runs once when that
 * fade ends. Grid entries are made from a prefab, kept in a list and destroyed by id, and a tip
 * box is hidden or shown after a delay around the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Drives the inspection screen fades. One element group and one button group are current and fade
/// to a shared target, while the previous pair fades out and is deactivated once the current
/// elements group (or, without one, the current buttons group) reaches its target.
/// </summary>
public class ItemPanelContoller : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it is null for any script that reads it before this component's Start
    /// has run.
    /// </summary>
    public static ItemPanelContoller _instance;

    [Header("Canvas Groups - elements")]
    public CanvasGroup readElementsGroups;
    public CanvasGroup useElementsGroups;
    public CanvasGroup holdElementsGroups;
    public CanvasGroup readViewElementsGroups;

    [Header("Canvas Groups - buttons")]
    public CanvasGroup singleBtnElementsGroups;
    public CanvasGroup coupleBtnsElementsGroups;
    public CanvasGroup toDressBtnsElementsGroups;
    public CanvasGroup telephoneBtnsElementsGroup;
    public CanvasGroup telephoneBtnSingleElementsGroup;

    /// <summary>
    /// Shared target for both current groups: SetShowing sets it to 1 to show and 0 to hide.
    /// </summary>
    float currentElementsAlphaTarget;
    /// <summary>
    /// SetShowing sets this to 0 in both branches, so the previous pair always fades out.
    /// </summary>
    float previousElementsAlphaTarget;
    /// <summary>
    /// Read by EnableButtons when a fade ends; false means the current groups are deactivated as
    /// well.
    /// </summary>
    bool showing;
    /// <summary>
    /// Raised by SetShowing and cleared in Update once the judged group reaches its target.
    /// </summary>
    bool fading;

    CanvasGroup currentElementsGroup;
    CanvasGroup previousElementsGroup;

    public CanvasGroup currentButtonsGroup;
    public CanvasGroup previousButtonsGroup;

    [Header("UI presentation")]
    public GameObject itemPanel;
    public Transform itemUIElementsParent;
    public Transform takedItemGrid;

    [Header("Item Text Panel")]
    public CanvasGroup textElementsGroup;
    public Text itemText;
    [HideInInspector]
    public bool itemTextIsShowed;
    private bool showingItemTextPanel;
    private float textAlphaTarget;

    [Header("Collected Items")]
    public CanvasGroup gridItemGroup;
    public GameObject takedItemPrefab;
    /// <summary>
    /// Grid target alpha, paired with alphaSpeed; ShowItemGrid sets it to 1 and HideItemGrid to 0.
    /// </summary>
    float targetAlpha;
    bool showingGrid;
    public Text buttonDress;
    public Button btn;

    /// <summary>
    /// Alpha change per second, so a full fade from 0 to 1 takes 0.25 s here and about 0.33 s for
    /// the text panel.
    /// </summary>
    float speed = 4;
    float itemTextPanelSpeed = 3;

    /// <summary>
    /// Every grid entry made by either instantiate method, so DestroyTakedItem can find entries by
    /// id.
    /// </summary>
    List<CollectedItemOnGrid> collectedItemsOnGrid = new List<CollectedItemOnGrid>();

    private void Start()
    {
        _instance = this;

        // Only these seven groups are zeroed here; the other button groups keep the alpha set on
        // them in the scene.
        readElementsGroups.alpha = 0;
        useElementsGroups.alpha = 0;
        holdElementsGroups.alpha = 0;
        readViewElementsGroups.alpha = 0;

        singleBtnElementsGroups.alpha = 0;
        coupleBtnsElementsGroups.alpha = 0;

        textElementsGroup.alpha = 0;

    }

    void Update()
    {
        // Completion is judged on currentElementsGroup, or on currentButtonsGroup when the universal
        // button has no elements group, so the other groups must reach their target no later than
        // it does, which holds when they share the same start alpha.
        if (fading)
        {
            // With SetUniversal the elements group is null, so completion falls back to the
            // universal buttons group.
            CanvasGroup judgedGroup = currentElementsGroup != null ? currentElementsGroup : currentButtonsGroup;
            if (currentElementsGroup != null)
            {
                currentElementsGroup.alpha =
                    Mathf.MoveTowards(currentElementsGroup.alpha, currentElementsAlphaTarget, Time.deltaTime * speed);
            }
            if (currentButtonsGroup != null)
            {
                currentButtonsGroup.alpha =
                    Mathf.MoveTowards(currentButtonsGroup.alpha, currentElementsAlphaTarget, Time.deltaTime * speed);
            }

            if (previousElementsGroup != null)
            {
                previousElementsGroup.alpha = 
                    Mathf.MoveTowards(previousElementsGroup.alpha,  previousElementsAlphaTarget, Time.deltaTime * speed);
            }
            if (previousButtonsGroup != null)
            {
                previousButtonsGroup.alpha =
                    Mathf.MoveTowards(previousButtonsGroup.alpha, previousElementsAlphaTarget, Time.deltaTime * speed);
            }

            // MoveTowards never overshoots, so alpha lands on the target exactly. Example: at
            // speed 4 and 60 frames per second each step is about 0.067, so a fade from 0 reaches
            // 1 after about 15 frames and then fading ends.
            if (currentElementsAlphaTarget > 0)
            {
                if (judgedGroup != null && judgedGroup.alpha >= currentElementsAlphaTarget - 0.001f)
                {
                    fading = false;
                    EnableButtons();
                }
            }else if(judgedGroup.alpha <= currentElementsAlphaTarget + 0.001f)
            {
                fading = false;
                EnableButtons();
            }
        }

        // Same pattern for the grid, at alphaSpeed: 2 when showing (0.5 s) and 4 when hiding (0.25
        // s).
        if (showingGrid)
        {
            gridItemGroup.alpha = Mathf.MoveTowards(gridItemGroup.alpha, targetAlpha, Time.deltaTime * alphaSpeed);
            if(targetAlpha > 0)
            {
                if (gridItemGroup.alpha >= targetAlpha - 0.001f)
                {
                    showingGrid = false;
                }
            }else if (gridItemGroup.alpha <= targetAlpha + 0.001f)
            {
                showingGrid = false;
            }
        }

        // Text panel fade, started by EnableItemTextPanel and run at itemTextPanelSpeed.
        if (showingItemTextPanel)
        {
            textElementsGroup.alpha = Mathf.MoveTowards(textElementsGroup.alpha, textAlphaTarget, Time.deltaTime * itemTextPanelSpeed);
            if(textAlphaTarget > 0)
            {
                if (textElementsGroup.alpha >= textAlphaTarget - 0.001f)
                {
                    showingItemTextPanel = false;
                }
            }
            else if (textElementsGroup.alpha <= textAlphaTarget + 0.001f)
            {
                showingItemTextPanel = false;
            }
        }
    }

    /// <summary>
    /// Runs once at the end of each main fade. It deactivates the previous pair and, after a hide,
    /// the current pair too; ChangePanels and ChangeButtons set their groups active again before
    /// the next show.
    /// </summary>
    void EnableButtons()
    {
        if (previousElementsGroup != null)
        {
            previousElementsGroup.gameObject.SetActive(false);
        }
        if (previousButtonsGroup != null)
        {
            previousButtonsGroup.gameObject.SetActive(false);
        }
        if (!showing)
        {
            currentButtonsGroup.gameObject.SetActive(false);
            if (currentElementsGroup != null)
            {
                currentElementsGroup.gameObject.SetActive(false);
            }
        }
    }

    public void SetShowing(bool _showing)
    {
        showing = _showing;
        // Hiding turns off raycasts on the current buttons at once, so they stop taking clicks
        // while they fade.
        if (!showing)
        {
            currentButtonsGroup.blocksRaycasts = false;
            currentElementsAlphaTarget = 0;
            previousElementsAlphaTarget = 0;
        }
        else
        {
            currentElementsAlphaTarget = 1;
            previousElementsAlphaTarget = 0;
        }
        
        fading = true;
    }

    public void ChangePanels()
    {
        // The old group becomes previous only if there is one; after SetUniversal cleared the
        // current group, any earlier previous group is kept.
        if (currentElementsGroup != null)
        {
            previousElementsGroup = currentElementsGroup;
        }
       

        // hold and toDress share one elements group. A value matching no branch leaves the current
        // group as it was.
        if (ItemsController._instance.elementsCurrentPanel == ItemsController.ElementsCurrentPanel.hold || 
            ItemsController._instance.elementsCurrentPanel == ItemsController.ElementsCurrentPanel.toDress)
        {
            currentElementsGroup = holdElementsGroups;
        }else if (ItemsController._instance.elementsCurrentPanel == ItemsController.ElementsCurrentPanel.use)
        {
            currentElementsGroup = useElementsGroups;
        }else if (ItemsController._instance.elementsCurrentPanel == ItemsController.ElementsCurrentPanel.read)
        {
            currentElementsGroup = readElementsGroups;
        }else if (ItemsController._instance.elementsCurrentPanel == ItemsController.ElementsCurrentPanel.readView)
        {
            currentElementsGroup = readViewElementsGroups;
        }

        // When the same group is chosen again, it must not count as previous, or the fade would
        // drive it to 0 and EnableButtons would deactivate it.
        if (previousElementsGroup == currentElementsGroup)
        {
            previousElementsGroup = null;
        }

        // Activated now so the fade-in that SetShowing starts is visible from its first frame.
        currentElementsGroup.gameObject.SetActive(true);
    }

    public void ChangeButtons()
    {

        if (currentButtonsGroup != null)
        {
            previousButtonsGroup = currentButtonsGroup;
        }

        // pickUp maps to the telephone group and putDownTelephone to the single telephone button
        // group; an unmatched value keeps the current group.
        if (ItemsController._instance.currentButtons == ItemsController.CurrentButtons.single)
        {
            currentButtonsGroup = singleBtnElementsGroups;

        }else if (ItemsController._instance.currentButtons == ItemsController.CurrentButtons.couple)
        {
            currentButtonsGroup = coupleBtnsElementsGroups;
        }else if (ItemsController._instance.currentButtons == ItemsController.CurrentButtons.toDress)
        {
            currentButtonsGroup = toDressBtnsElementsGroups;
        }
        else if (ItemsController._instance.currentButtons == ItemsController.CurrentButtons.pickUp)
        {
            currentButtonsGroup = telephoneBtnsElementsGroup;
        }
        else if (ItemsController._instance.currentButtons == ItemsController.CurrentButtons.putDownTelephone)
        {
            currentButtonsGroup = telephoneBtnSingleElementsGroup;
        }

        if (previousButtonsGroup == currentButtonsGroup)
        {
            previousButtonsGroup = null;
        }

        // The outgoing buttons stop taking clicks at once, while the new group starts taking them
        // below.
        if (previousButtonsGroup != null)
        {
            previousButtonsGroup.blocksRaycasts = false;
        }

        currentButtonsGroup.gameObject.SetActive(true);
        currentButtonsGroup.blocksRaycasts = true;
    }

    public void EnebledItemPanel(bool _enabled)
    {
        itemPanel.SetActive(_enabled);
    }

    public void EnableItemTextPanel(bool _show)
    {
        // The flag changes at once, before the fade has finished.
        itemTextIsShowed = _show;
        if (_show)
        {
            textAlphaTarget = 1;
        }
        else
        {
            textAlphaTarget = 0;
        }
        showingItemTextPanel = true;
    }

    public void SetText(string _itemText)
    {
        itemText.text = _itemText;
    }

    public void ShowPanel()
    {
        // Cancels a tip box that HidePanel scheduled, so reopening the panel within 0.45 s keeps
        // the tip box hidden.
        if (IsInvoking("ShowTipbox"))
        {
            CancelInvoke("ShowTipbox");
        }
        TipBoxController._instance.EnableTipbox(false);
        
        EnebledItemPanel(true);
    }

    public void HidePanel()
    {
        // Leaves itemPanel active and only schedules the tip box to show 0.45 s from now.
        Invoke("ShowTipbox", 0.45f);
    }

    public void ShowItemGridOnTime()
    {
        Invoke("ShowItemGrid", 0.3f);
    }

    void ShowTipbox()
    {
        TipBoxController._instance.EnableTipbox(true);
    }
    
    public void InstantinateTakedItem(int _id)
    {
        // The sprite comes from the item currently held in ItemsController, so that item must be
        // set before this is called.
        GameObject go = Instantiate(takedItemPrefab, takedItemGrid);
        go.GetComponent<CollectedItemOnGrid>().id = _id;
        go.GetComponent<Image>().sprite = ItemsController._instance.currentItemScript.sprite;
        // Resets the local pose, so the new entry sits at the grid origin with unit scale and no
        // rotation whatever the prefab holds.
        go.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
        go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        go.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, 0);
        
        collectedItemsOnGrid.Add(go.GetComponent<CollectedItemOnGrid>());
    }

    public void InstantiateOwnedItemsAtStart(ItemsDB itemsDB)
    {
        List<int> ownedItems = itemsDB.ownedItems;
       
        foreach(int i in ownedItems)
        {
            GameObject go = Instantiate(takedItemPrefab, takedItemGrid);
            go.GetComponent<CollectedItemOnGrid>().id = i;
            // Sprites load from Resources by id, e.g. id 7 loads "Items/7". A repeated id gives
            // two entries, and DestroyTakedItem removes both.
            go.GetComponent<Image>().sprite = (Sprite)Resources.Load("Items/" + i, typeof(Sprite));
            go.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
            go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            go.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, 0);

            collectedItemsOnGrid.Add(go.GetComponent<CollectedItemOnGrid>());
        }
          // The grid fades in 0.3 s after all entries exist.
          ShowItemGridOnTime();
    }

    /// <summary>
    /// Destroys every entry with the id and drops them from the list, so a later call with the same
    /// id meets only live entries.
    /// </summary>
    public void DestroyTakedItem(int _id)
    {
        foreach(CollectedItemOnGrid item in collectedItemsOnGrid)
        {
            if (item.id == _id)
            {
                Destroy(item.gameObject);
            }
        }
        collectedItemsOnGrid.RemoveAll(item => item.id == _id);
    }

    public void HideItemGrid()
    {
        // Hiding runs at twice the showing speed.
        alphaSpeed = 4;
        targetAlpha = 0;
        showingGrid = true;
    }

    void ShowItemGrid()
    {
        alphaSpeed = 2;
        targetAlpha = 1;
        showingGrid = true;
    }
    /// <summary>
    /// Starts at the showing speed; each grid call sets it again before the fade runs.
    /// </summary>
    float alphaSpeed = 2;

    /// <summary>
    /// Buttons group driven by SetUniversal, with a single button whose action and text are set at
    /// run time.
    /// </summary>
    public CanvasGroup universalElementsGroup;
    public void SetUniversal(UnityAction action, int btnTextId)
    {
        // Unlike ChangePanels and ChangeButtons, the old groups become previous unconditionally,
        // even when they are null.
        previousButtonsGroup = currentButtonsGroup;
        previousElementsGroup = currentElementsGroup;

        currentButtonsGroup = universalElementsGroup;
        // No elements group goes with the universal button, so Update judges the fade on the
        // buttons group.
        currentElementsGroup = null;

        // Same rule as ChangeButtons: a repeated group must not be faded out or deactivated.
        if (previousButtonsGroup == currentButtonsGroup)
        {
            previousButtonsGroup = null;
        }

        // Text is indexed by btnTextId: from DataContainer's localized texts when that instance
        // exists, otherwise from UIController's texts.
        if (DataContainer._instance != null)
        {
            btn.GetComponent<Text>().text = DataContainer._instance.LocalizedTexts[btnTextId];
        }
        else
        {
            btn.GetComponent<Text>().text = UIController._instance.texts[btnTextId];
        }

        // The button runs only the latest action; earlier ones are removed.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(action);
        currentButtonsGroup.gameObject.SetActive(true);
        currentButtonsGroup.blocksRaycasts = true;
        // Fades the universal group in while the previous pair fades out and is deactivated at the
        // end.
        SetShowing(true);

    }

    public void ChangeButtons2()
    {

        // Switches straight from the universal group back to single buttons with the hold panel.
        // With previousElementsGroup null, only the universal group fades out. No targets or
        // fading flag are set here, so nothing moves until SetShowing runs.
        currentButtonsGroup = singleBtnElementsGroups;
        previousButtonsGroup = universalElementsGroup;

        currentElementsGroup = holdElementsGroups;

        previousElementsGroup = null;

        currentElementsGroup.gameObject.SetActive(true);
        currentButtonsGroup.gameObject.SetActive(true);
        currentButtonsGroup.blocksRaycasts = true;
        
    }

    public void ChangeBtnText()
    {
        // Sets the dress button's label from UIController's text entry 60.
        buttonDress.text = UIController._instance.texts[60];
    }
}
