/*
 * Plays an NPC's dialogue once the player first enters its trigger, loading the localised lines
 * and name for id from CultistsTextsController and showing them in sequence as timed subtitles.
 * StartTalking reschedules itself for each line. isTalking, currentText and canSetText are shared
 * with NPCTipBox, so subtitles follow the player in and out of range.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCTalking : MonoBehaviour
{
    public Transform player;
    public int id;
    public Animator animator;
    public AudioSource audioSource;

    public CutsceneAnimationController cutsceneAnimationController;

    bool triggerBlockade;
    bool distanceBlockade;

    /// <summary>
    /// Index of the next line; it is never reset in this class, so the dialogue does not restart.
    /// </summary>
    int iteraction;

    public bool isTalking;
    public bool startTalkingWithText;


    float distance;

    public bool talked;

    public List<string> texts = new List<string>();
    /// <summary>
    /// Seconds per line, read by the same index as texts, so it needs at least as many entries.
    /// </summary>
    public List<float> texts_seconds_lenght = new List<float>();

    string npc_name = "Cultist";

    public string currentText = string.Empty;

    public bool canSetText = true;

    // Start is called before the first frame update
    void Start()
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player" && !talked && !triggerBlockade)
        {
            //Set audio source bus
            audioSource.Play();

            CultistsTextsController._instance.CheckChangeLanguage();//Check language

            //Texts
            texts = CultistsTextsController._instance.GetTexts(id);

            npc_name = CultistsTextsController._instance.GetName(id);

            //Start talking animation
            if (!startTalkingWithText)
            {
                EnableAnimator();
            }

            StartTalking();

            //Active cutscene animation
            if (cutsceneAnimationController != null)
            {
                cutsceneAnimationController.enabled = true;

            }

            // The blockade is not cleared in this class, so the dialogue plays only once per
            // component.
            triggerBlockade = true;
        }
    }

    //Start talking
    void StartTalking()
    {
        if (iteraction < texts.Count)
        {
            //Texts
            if (texts[iteraction] != string.Empty)
            {
                //start talking animation
                if (startTalkingWithText && iteraction==1)
                {
                    EnableAnimator();

                    startTalkingWithText = false;
                }

                if (!startTalkingWithText)
                {
                    isTalking = true;
                }

                //Set texts on tipBox
                if (CultistsTextsController._instance.CheckChangeLanguage())
                {
                    texts = CultistsTextsController._instance.GetTexts(id);

                    npc_name = CultistsTextsController._instance.GetName(id);
                }

                // currentText is kept even when canSetText is false, so NPCTipBox can show it when
                // the player comes back.
                currentText = npc_name + ": \n" + texts[iteraction];

                if (canSetText)
                {
                    TipBoxController._instance.SetSubtitles(npc_name + ": \n" + texts[iteraction], texts_seconds_lenght[iteraction]);
                }
            }
            else
            {
                isTalking = false;
            }

            Invoke("StartTalking", texts_seconds_lenght[iteraction]);


            iteraction++;
        }
        else
        {
            isTalking = false;
        }
    }

    //Enable animator
    void EnableAnimator()
    {
        //triggerNPCTalk
        GameManager._instance.AddTalkedWithNPC(id);

        //start talking animation
        if (animator != null)
        {
            animator.SetTrigger("Talk");
        }

        isTalking = true;
    }

    //Stop talking
    public void StopTalking()
    {
        if (IsInvoking("StartTalking"))
        {
            CancelInvoke("StartTalking");
        }

        //stop audio source
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }

        //Stop talking animation
        if (animator != null)
        {
            animator.SetTrigger("Stop");
        }

        isTalking = false;
    }
}
