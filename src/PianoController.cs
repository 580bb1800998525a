/*
 * Runs a piano puzzle in two stages. First the player trades a held item to place the music notes,
 * then uses a mover to stand at the piano, where PianoKey clicks feed numbers into CheckSequence.
 * Update raycasts from the mouse each frame and fades the note TextMeshes toward alphaTarget. The
 * mover's reach and return callbacks switch key input, this collider and the text fade together. A
 * correct sequence plays the solved animation, sends the player back, and later calls SetPlot and
 * retags the mover.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Audio;

public class PianoController : MonoBehaviour
{
    public static PianoController _instance;

    public LayerMask itemMask;
    [HideInInspector]
    public bool canKeysDown;
    public UniversalMover mover;

    Collider myCollider;

    [Header("Puzzle")]
    public Animator solvedAnimator;
    public GameObject musicNotesObject;
    /// <summary>
    /// Must hold at least one character, because Start takes its first character and throws
    /// otherwise.
    /// </summary>
    public string correctSequence = string.Empty;
    string currentNumber = string.Empty;
    string firstLetter = string.Empty;
    bool solved;
    bool ownNotes;

    // TextMeshes
    public List<TextMesh> musicNotes = new List<TextMesh>();
    bool showing;
    float alphaTarget;
    float alpha;

    float alphaSpeed = 1f;

    int neededItemId = 18;

    void Start()
    {
       // After setup, Start hides the notes and deactivates this object, so Update runs only once
       // it is activated again.
       _instance = this;

        mover.onReachedTarget = OnReachedTarget;
        mover.onReturn = OnReturn;
        myCollider = GetComponent<Collider>();
        ChangeTextsColor(0);
        gameObject.SetActive(false);
        firstLetter = correctSequence.Substring(0, 1);
    }

    // Update is called once per frame
    void Update()
    {
        Raycasting();
        EnablingTexts();
    }

    void Raycasting()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;

        // The ray from the mouse reaches 4 units and hits only itemMask layers.
        if(Physics.Raycast(ray, out hit, 4, itemMask))
        {
            if(hit.collider.tag == "Piano")
            {
                // Item gone with notes placed means the notes are already on, so the mover is
                // switched on. Holding the item with no notes placed shows the hand cursor and
                // lets a click trade the item for the notes. Any other mix shows the padlock.
                if (!ItemsDB._instance.CheckOwnedItem(neededItemId) && ownNotes)
                {
                    if (!mover.gameObject.activeInHierarchy)
                    {
                        mover.gameObject.SetActive(true);
                    }
                }
                else if(ItemsDB._instance.CheckOwnedItem(neededItemId) && !ownNotes)
                {
                    CursorController._instance.SetHandMoveCursor();

                    if (Input.GetMouseButtonDown(0) && musicNotesObject != null)
                    {
                        RemoveCollectedItem();
                        musicNotesObject.SetActive(true);
                        ownNotes = true;
                    }
                }
                else
                {
                    CursorController._instance.SetPadlockCursor();
                }
            }
            else if (hit.collider.tag == "PianoKey" && hit.collider.GetComponent<PianoKey>() && Input.GetMouseButtonDown(0))
            {
                hit.collider.GetComponent<PianoKey>().MoveKeyDown();
            }
        }
    }

    void EnablingTexts()
    {
        if(showing)
        {
            // Moves alpha by alphaSpeed per second, so a full fade takes about 1 s; it may stop up
            // to 0.01 short of the target.
            alpha = Mathf.MoveTowards(alpha, alphaTarget, Time.deltaTime * alphaSpeed);
            ChangeTextsColor(alpha);
            if(alphaTarget == 0)
            {
                if(alpha <= alphaTarget + 0.01)
                {
                    showing = false;
                }
            }
            else
            {
                if (alpha >= alphaTarget - 0.01)
                {
                    showing = false;
                }
            }
        }
    }

    void ChangeTextsColor(float alpha)
    {
        foreach(TextMesh t in musicNotes)
        {
            t.color = new Color(t.color.r, t.color.g, t.color.b, alpha);
        }
    }

    void OnReachedTarget()
    {
        canKeysDown = true;
        // Disabling this collider stops it from blocking rays to colliders behind it while the
        // player stands at the piano.
        myCollider.enabled = false;
        FadeTexts(1);
        
    }

    void OnReturn()
    {
        canKeysDown = false;
        myCollider.enabled = true;
        FadeTexts(0);
    }

    void FadeTexts(float target)
    {
        alphaTarget = target;
        showing = true;
    }

    void RemoveCollectedItem()
    {
        ItemPanelContoller._instance.DestroyTakedItem(neededItemId);
        ItemsDB._instance.RemoveItem(neededItemId);
    }

    public void CheckSequence(string number)
    {
        if(!solved)
        {
            // The entry is kept only while it is a prefix of correctSequence. With "3152",
            // pressing 3 then 1 gives "31". A 4 next gives "314", a mismatch, which resets to
            // empty. A 3 instead would reset to "3", since it restarts the sequence. Keys need
            // one-character numbers, or the Substring can run past correctSequence's length.
            currentNumber += number;

            if (currentNumber != correctSequence.Substring(0, currentNumber.Length))
            {
                currentNumber = string.Empty;
                if(number == firstLetter)
                {
                    currentNumber = firstLetter;
                }
            }

            if (currentNumber.Length == correctSequence.Length && currentNumber == correctSequence)
            {
                solvedAnimator.enabled = true;
                mover.BackPlayerFromTarget();
                solved = true;
                // Untagging the mover blocks its use until UnlockPiano restores the tag 5 s later;
                // SetPlot runs at 3 s.
                mover.tag = "Untagged";
                Invoke("SetPlot", 3f);
                Invoke("UnlockPiano", 5f);
            }
        }
    }

    void SetPlot()
    {
        // The Plot component is optional.
        if(GetComponent<Plot>())
        {
            GetComponent<Plot>().SetPlot(true);
        }
    }

    void UnlockPiano()
    {
        mover.tag = "Mover";
    }
}
