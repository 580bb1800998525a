/*
 * Plays the credits from the main menu. StartCredits scrolls the panel upward every frame and
 * schedules the switch to the second panel at 113 s and the end at 471.5 s. EndCredits stops the
 * scroll and cancels pending steps. LoadMenu follows 1 s later and LoadLevel 2 s after that; they
 * flag the return to menu and, when a GameManager exists, save with checkpoint -1 and end the
 * game. No scene is loaded here.
 */
using UnityEngine;

public class CreditsInMainMenu : MonoBehaviour {

    private bool movingPanel;
    private Vector3 startPosition;
    public GameObject creditsPanel;
    public float time = 7;
    public float speed = 1;
    public float timer = 0;
    public GameObject panel;
    public Animator animator;
    public GameObject secondPanel;
    public SkipController skipController;

    public AudioSource audioSource;
    private bool muteMusic = false;
    public AudioClip secondMusic;

    // Use this for initialization
    void Start () {
        startPosition = panel.GetComponent<RectTransform>().position;
        startPosition.z = 0;
    }

    // Update is called once per frame
    void Update () {
        if (movingPanel)
        {
            // Translate moves in local space by speed units per second; timer counts only after
            // the switch to the second panel.
            panel.transform.Translate(Vector3.up * Time.deltaTime * speed);
            if (panel == secondPanel)
            {
                timer += Time.deltaTime;
            }
        }
    }

    public void StartCredits()
    {
        movingPanel = true;
        ActivePanel();
    }

    void SetAudio()
    {
    }


    void ActivePanel()
    {
        Invoke("ActiveSecondPanel", 113);
        Invoke("EndCredits", 471.5f);

    }

    void ActiveSecondPanel()
    {
        // Swapping panel makes Update scroll the second panel instead and starts its animator.
        panel = secondPanel;
        animator.enabled = true;
    }

    void EndCredits()
    {
        if (IsInvoking("ActiveSecondPanel"))
        {
            CancelInvoke("ActiveSecondPanel");
        }
        if (IsInvoking("LoadMenu"))
        {
            CancelInvoke("LoadMenu");
        }
        if (IsInvoking("ActivePanel"))
        {
            CancelInvoke("ActivePanel");
        }
        // The menu scrolls until here; the skip hint, black screen and game exist only in a level.
        movingPanel = false;
        if (skipController != null)
        {
            skipController.canvasGroup.alpha = 0;
            skipController.enabled = false;
        }
        if (BlackScreen._instance != null)
        {
            BlackScreen._instance.Fade(1, 1);
        }
        muteMusic = true;
        Invoke("LoadMenu", 1);
    }

    void LoadMenu()
    {
        // Each singleton is null-checked, so any that is missing is skipped.
        if (DataContainer._instance != null)
        {
            DataContainer._instance.ReturnToMenu = true;
        }
        Invoke("LoadLevel", 2);
    }
    void LoadLevel()
    {
        if (DataContainer._instance != null)
        {
            DataContainer._instance.ReturnToMenu = true;
        }
        if (GameManager._instance != null)
        {
            GameManager._instance.SaveGameDataByCheckpoint(-1);
            GameManager._instance.GameEnd();
        }
    }
}
