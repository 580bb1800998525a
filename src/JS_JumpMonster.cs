/*
 * Runs a jump-scare ending. Start blocks the pause panel and running, lines the monster's x up
 * with the player, and begins turning the camera toward target. Update keeps easing the monster
 * toward the player and pulls the camera toward target while isTransforming is set. ActiveJump
 * starts the monster animation and schedules the hit sound, a black screen and then the menu load.
 * LookAtTarget plays the sighting sound and freezes camera look and first-person control.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class JS_JumpMonster : MonoBehaviour {

    [Header("Audio")]
    public AudioSource jumpscareSeeClip;
    public AudioSource jumpscareHitClip;

    [Header("Transforms")]
    public Transform cameraTransform;
    public Transform playerTransform;
    public Transform target;

    private Quaternion targetRotation;

    [Header("Animators")]
    public Animator monsterAnimator;
    public Animator jumpscareAnimator;

    private bool isTransforming;
    private float timeStartedLerping_Vignette;
    private float timeStartedLerping_Transform;
    private float timeTakenDuringLerp = 0.5f;
    private float speed = 1.0f;

    [Header("End Panel")]
    public GameObject endPanel;

    void Start () {
        PausePanelController._instance.canOpenPausePanel = false;

        transform.position = new Vector3(playerTransform.transform.position.x, transform.position.y, transform.position.z);
        playerTransform.GetComponent<SmartFPController.FirstPersonController>().canRun = false;

        timeStartedLerping_Transform = Time.time;

        isTransforming = true;
    }

    void Update () {

        Vector3 lookPos = playerTransform.position - transform.position;
        var targetRot = Quaternion.LookRotation(lookPos);
        targetRot.x = transform.rotation.x;
        targetRot.z = transform.rotation.z;
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, Time.deltaTime * speed);

        if (isTransforming) {
            float transformationDiff = Time.time - timeStartedLerping_Transform;
            // Ratio is elapsed seconds over 0.5, so after 0.25 s it is 0.5. Lerp clamps t to 1, so
            // from 0.5 s on the camera faces target fully on every frame. Speed is 1, so the
            // division leaves the ratio unchanged.
            float transformationRatio = transformationDiff / timeTakenDuringLerp;

            Vector3 lookPosT = target.position - cameraTransform.transform.position;
            targetRotation = Quaternion.LookRotation(lookPosT);
            cameraTransform.transform.rotation = Quaternion.Lerp(cameraTransform.transform.rotation, targetRotation, transformationRatio / speed);
        }
    }

    public void ActiveJump () {
        monsterAnimator.enabled = true; 
        // Timeline from this call: hit audio at 1.6 s, black screen at 1.7 s, and LoadLevel one
        // second after that, at 2.7 s.
        Invoke("SetBlackScreen", 1.7f);
        Invoke("PlayHitAudio", 1.6f);
    }
    
    public void LookAtTarget () {
        jumpscareSeeClip.Play();
        CameraControll._instance.EnabledCameraLooking(false);
        CameraControll._instance.EnabledFPC(false);
    }

    private void SetBlackScreen () {
        BlackScreen._instance.SetBlackScreen();

        Invoke("LoadLevel", 1f);
    }

    private void PlayHitAudio () {
        jumpscareHitClip.Play();
    }

    private void ActiveEndPanel () {
    }

    private void LoadLevel () {
        if (DataContainer._instance != null) {
            // The return flag is set only when a DataContainer instance exists, but the menu scene
            // loads either way.
            DataContainer._instance.ReturnToMenu = true;
        }

        BlackScreen._instance.SetBlackScreen();
        SceneManager.LoadScene("0_Menu");
    }
}
