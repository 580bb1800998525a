/*
 * Runs the end-of-game credits on Invoke timers. At 0.94 s it enables this object's audio and a
 * panel. At time + 0.94 s it shows the credits, schedules the second panel 117 s later and the end
 * 475.5 s later, and lets the skip control call EndCredits; with time 7 the second panel arrives
 * at 124.94 s. EndCredits fades to black and mutes the music. LoadMenu runs 1 s later and
 * LoadLevel 2 s after that, saving with checkpoint -1 and loading the menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsInGame : MonoBehaviour {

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

    public GameObject letsfuckpanel;
    public AudioClip secondMusic;
    private bool changePanel = true;

    // Use this for initialization
    void Start () {
        Invoke("ActivePanel", time + 0.94f);
        Invoke("SetAudio", 0.94f);
        // The pause panel cannot open and the background music stays lowered for the whole
        // sequence.
        PausePanelController._instance.canOpenPausePanel = false;
        MusicBox._instance.TurnDown();
    }

    void SetAudio()
    {
        GetComponent<AudioSource>().enabled = true;
        letsfuckpanel.SetActive(true);
    }

    void ActivePanel()
    {
        creditsPanel.SetActive(true);
        Invoke("ActiveSecondPanel", 117);
        Invoke("EndCredits", 475.5f);
        skipController.Activate(EndCredits);
    }

    void ActiveSecondPanel()
    {
        panel = secondPanel;
        animator.enabled = true;
    }

    void EndCredits()
    {
        // Pending steps are cancelled so none fires during the fade, and a repeated EndCredits
        // leaves only one LoadMenu scheduled.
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
        skipController.canvasGroup.alpha = 0;
        skipController.enabled = false;
        BlackScreen._instance.Fade(1, 1);
        muteMusic = true;
        Invoke("LoadMenu", 1);
    }

    void LoadMenu()
    {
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
        GameManager._instance.SaveGameDataByCheckpoint(-1);
        GameManager._instance.GameEnd();
        SceneManager.LoadScene("0_Menu");
    }

    // Update is called once per frame
    void Update () {
        if (creditsPanel.activeInHierarchy)
        {
            panel.transform.Translate(Vector3.up * Time.deltaTime * speed);
            if (panel == secondPanel)
            {
                timer += Time.deltaTime;
            }
        }

        if (muteMusic)
        {
            // Volume falls by 3 per second, so from 1 it reaches 0 in about a third of a second.
            audioSource.volume = Mathf.MoveTowards(audioSource.volume, 0, Time.deltaTime * 3);
            if (audioSource.volume == 0)
            {
                muteMusic = false;
            }
        }

        // Once the first clip has stopped and the second panel is showing, the second clip starts
        // a single time and loops.
        if (!audioSource.isPlaying && secondPanel.gameObject.activeInHierarchy && changePanel)
        {
            audioSource.clip = secondMusic;
            audioSource.Play();
            changePanel = false;
            audioSource.loop = true;
        }
	}
}
