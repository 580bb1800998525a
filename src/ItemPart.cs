/*
 * Animates one movable part of an inspected item between its starting local pose and that pose
 * plus an added offset, and can detach the part as a separate item. HitItemPart either starts the
 * open or close lerp that FixedUpdate runs, or puts the part down. A put-down part can first play
 * its lerp, in which case FixedUpdate calls PutDown partway through. Opening or closing can flip
 * whether a linked part can open and retag it, and can switch the panel's buttons and elements
 * through ItemPanelContoller.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemPart : MonoBehaviour
{
    Collider myCollider;
    public AudioSource sfxSource;
    [HideInInspector]
    public Vector3 startRot;
    [HideInInspector]
    public Vector3 startPos;

    
	[Header("Put down")]
    public bool putDown;
    public bool waitForAnimationEnd;
    Quaternion rotTarget;
    Vector3 posTarget;
    public ItemPart unlockedItem;
    public Item putDownItem;
    public GameObject activatedObj;
    Camera mainCam;
    bool isLerping;
    float timeStartedLerping;
    float timeTakenDuringLerp = 1f;

    [Header("Added Transform")]
    public Vector3 addedRot = new Vector3(0, 0, 0);
    public Vector3 addedPos = new Vector3(0, 0, 0);
    public Vector3 pudDownRot = new Vector3(0, 0, 0);
    public Vector3 putDownPos = new Vector3(0, 0, 0);
    [HideInInspector]
    public bool opened;
    public bool changeClothPanels;
    public bool canOpen;
	
    void Start()
    {
        // Start's local pose is the closed pose; every later toggle returns to it or offsets from
        // it.
        startRot = transform.localEulerAngles;
        startPos = transform.localPosition;

        if (unlockedItem != null && canOpen)
        {
            unlockedItem.tag = "Untagged";
        }

        mainCam = Camera.main;
    }

    public void HitItemPart()
    {
        // With waitForAnimationEnd, the part first lerps open and FixedUpdate calls PutDown at 0.4
        // s; otherwise it is put down at once.
        if (putDown)
        {
            if (!waitForAnimationEnd)
            {
                PutDown();
            }
            else
            {
                SetTransformTarget();
            }
            
        }
        else
        {
            SetTransformTarget();
        }
    }

    public void EnableCollider(bool enable)
    {
        // Cached on first use, so the collider is fetched only once.
        if (myCollider == null)
        {
            myCollider = GetComponent<Collider>();
        }
        myCollider.enabled = enable;
    }

    void SetTransformTarget()
    {
        // Does nothing unless this part can open. Each call toggles opened, and only the opening
        // plays the sound.
        if (canOpen)
        {
            if (!opened)
            {
                rotTarget.eulerAngles =
                new Vector3(startRot.x + addedRot.x, startRot.y + addedRot.y, startRot.z + addedRot.z);

                posTarget = new Vector3(startPos.x + addedPos.x, startPos.y + addedPos.y, startPos.z + addedPos.z);

                if (sfxSource != null)
                {
                    sfxSource.Play();
                }
            }
            else
            {
                rotTarget.eulerAngles = startRot;
                posTarget = startPos;
            }
            opened = !opened;

            // Runs after opened has flipped, so ChangePanels sees the new state.
            if (changeClothPanels)
            {
                ChangePanels();
            }

            timeStartedLerping = Time.time;
            isLerping = true;

            if (unlockedItem != null)
            {
                if (unlockedItem.canOpen)
                {
                    unlockedItem.transform.tag = "ItemPart";
                }
                else
                {
                    unlockedItem.transform.tag = "Untagged";
                }
            }
            
            // Flips the linked part: when it becomes openable it is tagged "ItemPart", and when it
            // locks again it is tagged "Untagged" and this part is retagged "ItemPart".
            if (unlockedItem != null)
            {
                unlockedItem.canOpen = !unlockedItem.canOpen;

                if (unlockedItem.canOpen)
                {
                    unlockedItem.tag = "ItemPart";
                }
                else
                {
                    unlockedItem.tag = "Untagged";
                    transform.tag = "ItemPart";
                }
            }
        }
    }

    public void PutDown()
    {
        Item itemScript = transform.GetComponent<Item>();
        // Detached from its parent so it no longer moves with the item it came from.
        transform.SetParent(null);

        // Drops this part's children from putDownItem's children list, checking first so that only
        // listed children are removed.
        for (int i = 0; i < itemScript.children.Count; i++)
        {
            if (putDownItem.children.Contains(itemScript.children[i]))
            {
                putDownItem.children.Remove(itemScript.children[i]);
            }
        }

        if (activatedObj != null)
        {
            activatedObj.SetActive(true);
        }
        
        ItemsController._instance.PutOff(this);
        ItemsController._instance.SavedPosition = putDownPos;

        Quaternion targetQuaternion = new Quaternion(0, 0, 0, 0);
        // Setting eulerAngles replaces all four components, so the zero start values do not
        // matter.
        targetQuaternion.eulerAngles = pudDownRot;
        ItemsController._instance.SavedRotation = targetQuaternion;

        itemScript.enabled = true;
        if (itemScript.GetComponent<ItemPartCursor>())
        {
            Destroy(itemScript.GetComponent<ItemPartCursor>());
        }

        // For plot items the panel fades out, the tip box is scheduled, and ItemsController's
        // canPutDownItem is cleared.
        if (itemScript.playPlot)
        {
            ItemPanelContoller._instance.HidePanel();
            ItemPanelContoller._instance.SetShowing(false);
            ItemsController._instance.canPutDownItem = false;
        }
        itemScript.tag = "Item";
        itemScript.HitItem();
        itemScript.RemoveItemPart(this);
        // A disabled component gets no more FixedUpdate calls, so no lerp or put-down runs again.
        this.enabled = false;
    }

    void FixedUpdate()
    {
        if (isLerping)
        {
            // Each step lerps from the current pose with t equal to half the elapsed fraction, so
            // the part closes in quickly, reaching t of 0.45 at the 0.9 s stop.
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            
            transform.localRotation = Quaternion.Lerp(transform.localRotation, rotTarget, percentageComplete / 2);

            transform.localPosition = Vector3.Lerp(transform.localPosition, posTarget, percentageComplete / 2);

            if (waitForAnimationEnd)
            {
                if(percentageComplete >= 0.4f)
                {
                    PutDown();
                    waitForAnimationEnd = false;
                    isLerping = false;
                }
            }
            else if(percentageComplete >= 0.9f)
            {
                isLerping = false;
            }
        }
    }

    public void ChangePanels()
    {
        // opened has already flipped: a closed part gets single buttons with the hold panel, an
        // open one toDress buttons with the use panel.
        if (!opened)
        {
            ItemsController._instance.currentButtons = ItemsController.CurrentButtons.single;
            ItemsController._instance.elementsCurrentPanel = ItemsController.ElementsCurrentPanel.hold;
        }
        else
        {
            ItemsController._instance.currentButtons = ItemsController.CurrentButtons.toDress;
            ItemsController._instance.elementsCurrentPanel = ItemsController.ElementsCurrentPanel.use;
        }

        ItemPanelContoller._instance.ChangeButtons();
        ItemPanelContoller._instance.SetShowing(true);
        ItemPanelContoller._instance.ChangePanels();
    }
}
