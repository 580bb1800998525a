/*
 * Drives a clickable console whose first child, the key, eases between its start local pose and a
 * pose lowered by 0.02 and turned 180 degrees about Y. Hitted and ChangeCursor branch on type:
 * single needs an owned item before the key appears and then consumes it, veganaDoors asks
 * VeganaDoorsController about ownership, and quadruple reports each lowering to
 * TripleConsoleController. Both move methods only set targets and flags. FixedUpdate does the
 * easing and, when it finishes, either invokes inseredAction after a lowering or re-enables the
 * key's collider after a raise.
 */
using UnityEngine;
using UnityEngine.Events;

public class ConsoleController : MonoBehaviour {

    public enum Type { single, quadruple, veganaDoors}
    public Type type;

    /// <summary>
    /// When false, the key stays inactive until Hitted finds the needed item owned.
    /// </summary>
    public bool enableAtStart = false;
    [Header("Open")]
    public Animator animator;

    private GameObject consoleKey;
    private Vector3 posTarget;
    private Vector3 startPos;
    private Quaternion rotTarget;
    private Quaternion startRot;
    private float addedYPos = -0.02f;
    private float addedYRot = 180f;
    private bool isLerping = false;
    /// <summary>
    /// True after MoveToStartPos (key lowered and turned) and false after MoveToTargetTransform;
    /// Hitted uses it to pick the direction of the next move.
    /// </summary>
    private bool isPlaced = false;
    private bool mechanismIsActive = false;
    private float timeStartedLerping;
    /// <summary>
    /// MoveToTargetTransform sets this and MoveToStartPos clears it, so FixedUpdate knows which
    /// finishing step to take.
    /// </summary>
    private bool insert = false;


    public int neededItemId = -1;

    public UnityAction inseredAction;

    private float timeTakenDuringLerp = 1f;

    [Header("Quadruple")]
    public TripleConsoleController tripleConsoleController;
    public Vector3 platformTargetRotation;
    public bool pipesExists;
    public bool inside = false;

    private float speed = 2;

    [Header("VeganaDoors")]
    public VeganaDoorsController veganaDoorsController;
    private bool changeCursor = true;

    // Use this for initialization
    void Start () {
        consoleKey = transform.GetChild(0).gameObject;
        if (!enableAtStart)
        {
            consoleKey.SetActive(false);
        }
        else
        {
            mechanismIsActive = true;
        }
        startPos = consoleKey.transform.localPosition;
        startRot = consoleKey.transform.localRotation;
        // Seeding rotTarget with the start rotation makes the first MoveToStartPos aim at the
        // start rotation plus 180 degrees.
        rotTarget = startRot;

        // An inside quadruple console starts lowered and unclickable.
        if (type == Type.quadruple && inside)
        {
            MoveToStartPos();
            EnableColliders(false);
        }
	}
    
    public void MoveToTargetTransform()
    {
        insert = true;
        posTarget = startPos;
        rotTarget = startRot;
        timeStartedLerping = Time.time;
        isLerping = true;
        isPlaced = false;
        
    }

    public void MoveToStartPos()
    {
        insert = false;
        posTarget = new Vector3(startPos.x, startPos.y + addedYPos, startPos.z);
        // The 180 degrees is added to the current target, not to startRot, so the turn ends
        // opposite the start only if MoveToTargetTransform has reset rotTarget first.
        rotTarget.eulerAngles = new Vector3(rotTarget.eulerAngles.x, rotTarget.eulerAngles.y + addedYRot, rotTarget.eulerAngles.z);
        timeStartedLerping = Time.time;
        isLerping = true;
        isPlaced = true;
    }

    void FixedUpdate()
    {
        if (isLerping)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            // Each fixed step moves the key by percentageComplete/speed of the remaining gap,
            // which eases it in rather than moving it linearly. At 0.25 s the fraction is 0.125,
            // and the move stops at 0.5 s, when the fraction is 0.25.
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            consoleKey.transform.localPosition = Vector3.Lerp(consoleKey.transform.localPosition, posTarget, percentageComplete/speed);
            consoleKey.transform.localRotation = Quaternion.Lerp(consoleKey.transform.localRotation, rotTarget, percentageComplete/speed);

            if (percentageComplete >= 0.5f)
            {
                // A lowering finishes by invoking inseredAction if one is set; a raise finishes by
                // making the key clickable again.
                if (!insert && inseredAction != null)
                {
                    inseredAction.Invoke();

                }else if (insert)
                {
                    EnableColliders(true);
                }
                isLerping = false;
            }
        }
    }

    public void ChangeCursor()
    {
        // Before activation, a single console shows the move cursor only if the needed item is
        // owned; afterwards it shows it while changeCursor holds, and only the veganaDoors path
        // clears that flag.
        if (type == Type.single)
        {
            if (!mechanismIsActive)
            {
                if (ItemsDB._instance.CheckOwnedItem(neededItemId))
                {
                    CursorController._instance.SetHandMoveCursor();
                }
            }
            else if (changeCursor)
            {
                CursorController._instance.SetHandMoveCursor();
            }
        }else if (type == Type.quadruple)
        {
            CursorController._instance.SetHandMoveCursor();
        }
        else if(type == Type.veganaDoors)
        {
            if (veganaDoorsController.IsOwned())
            {
                CursorController._instance.SetHandMoveCursor();
            }
        }
    }

    public void Hitted()
    {
        if(type == Type.single ||type == Type.veganaDoors)
        {
            if (consoleKey.activeInHierarchy)
            {
                EnableColliders(false);

                // Both triggers are reset first so that one left pending from an earlier hit
                // cannot fire after the new one.
                if (animator != null)
                {
                    animator.ResetTrigger("Open");
                    animator.ResetTrigger("Close");
                }

                if (!isPlaced)
                {
                    MoveToStartPos();
                    if (animator != null)
                    {
                        animator.SetTrigger("Open");
                    }
                    // Sound plays only on a lowering, and only if this object has an AudioSource.
                    if (GetComponent<AudioSource>())
                    {
                        GetComponent<AudioSource>().enabled = true;
                        GetComponent<AudioSource>().Play();
                    }
                }
                else
                {
                    MoveToTargetTransform();

                    if (animator != null)
                    {
                        animator.SetTrigger("Close");
                    }
                }
            }else if (type == Type.single)
            {
                // The first hit with the item owned shows the key, marks the mechanism active and
                // removes the item from the panel and the database.
                if (ItemsDB._instance.CheckOwnedItem(neededItemId))
                {
                    consoleKey.SetActive(true);
                    mechanismIsActive = true;
                    RemoveCollectedItem();
                }
            }
            else  if (veganaDoorsController.IsOwned())
            {
                changeCursor = false;
                consoleKey.SetActive(true);
                if (animator != null)
                {
                    animator.enabled = true;
                }
                mechanismIsActive = true;
                veganaDoorsController.RemoveCollectedItem();
                EnableColliders(false);
                Destroy(this);
            }
        }
        else if (type == Type.quadruple)
        {
            EnableColliders(false);

            // Only an unplaced quadruple lever moves and reports to TripleConsoleController; a
            // placed one just flips isPlaced. Its AudioSource is read here without a check.
            if (!isPlaced)
            {
                MoveToStartPos();
                GetComponent<AudioSource>().enabled = true;
                GetComponent<AudioSource>().Play();
                tripleConsoleController.HittedConsoleLever(this, platformTargetRotation, pipesExists);
            }

            isPlaced = !isPlaced;
        }
        
    }

    void RemoveCollectedItem()
    {
        ItemPanelContoller._instance.DestroyTakedItem(neededItemId);
        ItemsDB._instance.RemoveItem(neededItemId);
    }

    void EnableColliders(bool enable)
    {
        // The collider belongs to the key, but the tag changes on this object: Console while
        // clickable, Untagged otherwise.
        consoleKey.GetComponent<Collider>().enabled = enable;
        if (enable)
        {
            tag = "Console";
        }
        else
        {
            tag = "Untagged";
        }
    }

    
}
