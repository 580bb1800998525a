/*
 * Describes one story beat and the way it fires, chosen by type: the player entering a trigger, a
 * call to OnRayHit, an item use, Start, or activating an object only. Start checks GameManager for
 * the id. A ray plot that hasn't been reached is tagged and put on layer 8, an onAwake plot fires
 * at once, and a ray plot already reached has its collider disabled. SetPlot does the main work
 * once per id: it hands the clip, subtitle, objective and target to PlotController, records the id
 * as reached and schedules activatedObject.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class Plot : MonoBehaviour
{
    public enum Type
    {
        /// <summary>
        /// OnItem and OnTriggerEnter act only on their own types but set plotLock for any type,
        /// while OnRayHit doesn't check the type.
        /// </summary>
        none, trigger, ray, item, onlyActiveObject, onAwake, onTriggerActiveObject, playWithItem
    }

    public Type type;
    public Transform target;
    public float unlockTime = 3f;
    /// <summary>
    /// With -1 the plot schedules no audio, adds nothing to GameManager and passes an empty
    /// subtitle.
    /// </summary>
    public int id = -1;
    [Header("Audio")]
    public AudioClip audioClip;
    public float timeToSetAudio;
    [Header("Objects")]
    public GameObject activatedObject;
    public float timeToActiveObject;
    /// <summary>
    /// Set after the first OnItem call or the first Player trigger entry, whatever the type, so
    /// each of those paths acts at most once.
    /// </summary>
    private bool plotLock;
    private string textString = string.Empty;

    private void Start()
    {
        if (GameManager._instance != null)
        {
            if (!GameManager._instance.ReachedPlot(id))
            {
                if (type == Type.ray)
                {
                    this.tag = "Plot";
                    // This is the same layer that Portal.Start assigns.
                    this.gameObject.layer = 8;
                }
                else if(type == Type.onAwake)
                {
                    SetPlot(true);
                }
            }
            else
            {
                if (type == Type.ray)
                {
                    GetComponent<Collider>().enabled = false;
                }
            }
        }
    }

    public void OnRayHit()
    {
        if(activatedObject != null)
        {
            ActiveObject();
        }
        SetPlot(true);
        this.gameObject.SetActive(false);
    }

    public void OnItem()
    {
        if(!plotLock)
        {
            if (type == Type.item)
            {
                SetPlot(true);
            }
            else if(type == Type.onlyActiveObject)
            {
                if (activatedObject != null)
                {
                    Invoke("ActiveObject", timeToActiveObject);
                }
            }
            else if(type == Type.playWithItem)
            {
                SetPlot(false);
                // A playWithItem plot passes false, keeping the player locked, and clears the
                // Item's playPlot flag, so it needs an Item component on the same object.
                GetComponent<Item>().playPlot = false;
            }
        }

        plotLock = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player" && !plotLock)
        {
            if(type == Type.trigger)
            {
                SetPlot(true);
            }
            else if(type == Type.onTriggerActiveObject)
            {
                if (activatedObject != null)
                {
                    Invoke("ActiveObject", timeToActiveObject);
                }
            }

            plotLock = true;
        }
    }

    public void SetPlot(bool unlockPlayer)
    {
        // Reached ids are skipped, so a plot with an id fires only once while GameManager keeps
        // that id.
        if (!GameManager._instance.ReachedPlot(id))
        {
            if (PlotController._instance != null)
            {
                PlotController._instance.CurrectClip = audioClip;

                // Subtitle text and display time are set only when there is a clip, and the
                // display time is the clip length: 4.5 s of audio shows the text for 4.5 s.
                if (audioClip != null)
                {
                    PlotController._instance.TextHideTime = audioClip.length;

                    if (id != -1)
                    {
                        // The id also indexes DataContainer's PlotsTexts, so it must lie within
                        // that collection.
                        textString = DataContainer._instance.PlotsTexts[id];
                    }

                    PlotController._instance.TextString = textString;
                }
               
                if (id != -1)
                {
                    PlotController._instance.PlayAudioOnTime(timeToSetAudio);

                    GameManager._instance.AddPlot(id);
                }

                // SetPlot has to come before StartVignetting, which reads currentPlot.id to choose
                // how unlocking works.
                PlotController._instance.SetPlot(this);

                if (type == Type.playWithItem)
                {
                    PlotController._instance.StartVignetting(target, unlockTime, unlockPlayer, true);
                }
                else
                {
                    PlotController._instance.StartVignetting(target, unlockTime, unlockPlayer, false);
                }

                if (GetComponent<Objective>() != null)
                {
                    PlotController._instance.SetObjective = GetComponent<Objective>();
                }

                if (activatedObject != null)
                {
                    Invoke("ActiveObject", timeToActiveObject);
                }

                if(target != null && target.GetComponent<Animator>()) 
                {
                    target.GetComponent<Animator>().enabled = true;
                }

                if(GetComponent<TipController>())
                {
                    // SetTip receives the unlock time plus 2, which is 5 for the default 3.
                    GetComponent<TipController>().SetTip(unlockTime + 2f);
                }
            }
        }
    }

    private void ActiveObject()
    {
        activatedObject.SetActive(true);
    }
}
