/*
 * Drives a phone that rings 60 s after Start, and rings again once the player, having hung up
 * after the first call, walks ringAgainDistance away. Ringing, picking up and hanging up each swap
 * the handset texture, the lamp trigger, the audio clip and the shared item panel state held by
 * ItemsController and ItemPanelContoller. Picking up comes from the UI button or from a click on a
 * TelephoneButton marked talkButon. Putting down activates activatedRing1 or activatedRing2,
 * depending on which ring was answered.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class Telephone : MonoBehaviour {

    public static Telephone _instance;
    public Animator lampAnimator;
    public Transform playerTransform;

    [Header("Audio")]
    public AudioSource audioSource;
    public AudioClip ringClip;
    public AudioClip busyClip;
    public AudioClip rustleClip;

    [Header("UI")]
    public Button pickUpBtn;
    public Button putDownBtn;
    public Button singlePutDown;

    /// <summary>
    /// Set only when the first answered call is put down; Update then polls the player distance
    /// until the second ring starts.
    /// </summary>
    bool countDistance;

    /// <summary>
    /// Selects the busy clip and activatedRing1 for the first call, and the rustle clip and
    /// activatedRing2 for the second.
    /// </summary>
    bool secondRing;
    public GameObject activatedRing1;
    public GameObject activatedRing2;

    // Ringing, when player pick up, bool->false;
    public bool isRinging;

    // Becomes true when player played the phone phone
    bool usedPhone;

    // Becomes true when lamp starts playing 
    bool isActive;

    public List<MeshRenderer> mats = new List<MeshRenderer>();
    [Header("Textures")]
    public Texture constPhone;
    public Texture ringingPhone;
    public Texture pickUpPhone;
    public LayerMask itemMask;

    [Header("")]
    public float ringAgainDistance = 10f;

    void Start()
    {
        _instance = this;
        isRinging = false;
        ChangeTexture(constPhone);
        Invoke("ActivePhone", 60);

        pickUpBtn.onClick.AddListener(PickUp);
        putDownBtn.onClick.AddListener(PutDown);
        singlePutDown.onClick.AddListener(PutDown);
    }

    void ActivePhone()
    {
        if (usedPhone == false)
            SetRing();
    }

    /// <summary>
    /// Reading .material gives each renderer its own material instance, so only these renderers
    /// change texture.
    /// </summary>
    void ChangeTexture(Texture newTexture)
    {
        foreach (MeshRenderer mat in mats)
            mat.material.mainTexture = newTexture;
    }

    public void PickUp()
    {
        isRinging = false;
        lampAnimator.SetTrigger("Stop");
        ItemsController._instance.currentButtons = ItemsController.CurrentButtons.putDownTelephone;
        ItemsController._instance.elementsCurrentPanel = ItemsController.ElementsCurrentPanel.hold;
        ItemPanelContoller._instance.ChangePanels();
        ItemPanelContoller._instance.ChangeButtons();
        ItemPanelContoller._instance.SetShowing(true);

        if (secondRing == false)
            audioSource.clip = busyClip;
        else
            audioSource.clip = rustleClip;
        audioSource.Play();
        ChangeTexture(pickUpPhone);


        // Clears the main objective; SetRing sets it back to 6.
        MainObjectivesManager.currentMainObjectiveId = -1; // Answer the phone
    }

    public void PutDown()
    {
        ItemsController._instance.PutDownItem();

        // isActive is set true only by SetRing, so this branch runs at most once per ring and only
        // after the call was picked up. Putting down a phone that never rang only returns the
        // item.
        if (isActive && isRinging == false)
        {
            ChangeTexture(constPhone);
            audioSource.Stop();
            if (secondRing == false)
                countDistance = true;
            // A zero-delay Invoke runs ActiveObj on a later frame rather than inside this call.
            Invoke("ActiveObj", 0);
            isActive = false;
        }
    }

    void ActiveObj()
    {
        if (secondRing == false)
        {
            if (activatedRing1 != null)
            {
                activatedRing1.SetActive(true);
            }
        }
        else
        {
            if (activatedRing2 != null)
            {
                activatedRing2.SetActive(true);
            }
        }
    }
    void Update()
    {
        if (countDistance)
        {
            float distance = Vector3.Distance(transform.position, playerTransform.position);

            // With the default of 10, the second ring starts on the first frame the player is at
            // least 10 units from the phone.
            if (distance >= ringAgainDistance)
            {
                SetRing();
                secondRing = true;
                countDistance = false;
            }

        }

        if (Camera.main != null)
        {

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 5, itemMask))
            {
                if (hit.collider.tag == "ItemPart")
                {

                    if (Input.GetMouseButtonDown(0))
                    {
                        if (hit.collider.gameObject.GetComponent<TelephoneButton>())
                        {
                            TelephoneButton script = hit.collider.gameObject.GetComponent<TelephoneButton>();

                            script.PressedButton();

                            // usedPhone is never set, so this branch and ActivePhone's ring
                            // always run.
                            if (usedPhone == false)
                            {
                                // While ringing, only a talk button answers. When not ringing, an
                                // off button stops whatever the audio source is playing and
                                // restores the idle texture.
                                if (isRinging)
                                {
                                    if (script.talkButon)
                                        PickUp();
                                }
                                else if (script.offButton)
                                {
                                    audioSource.Stop();
                                    ChangeTexture(constPhone);
                                }
                            }
                        }
                    }

                }
            }

        }
    }

    void SetRing()
    {
        isRinging = true;
        isActive = true;
        lampAnimator.SetTrigger("Play");
        audioSource.clip = ringClip;
        audioSource.Play();
        ChangeTexture(ringingPhone);

        MainObjectivesManager.currentMainObjectiveId = 6; // Phone rings

        // If a phone is being viewed as an item, the panel switches at once to the pick-up button
        // and use panel so the call can be answered from the UI.
        if (ItemsController._instance.viewItemMode)
        {
            if (ItemsController._instance.currentItem.GetComponent<Telephone>())
            {
                ItemsController._instance.currentButtons = ItemsController.CurrentButtons.pickUp;
                ItemPanelContoller._instance.ChangeButtons();
                ItemPanelContoller._instance.SetShowing(true);
                ItemsController._instance.elementsCurrentPanel = ItemsController.ElementsCurrentPanel.use;
                ItemPanelContoller._instance.ChangePanels();
            }
        }


    }
}
