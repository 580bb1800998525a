/*
 * Plays a one-time sequence when the Player-tagged collider enters the trigger: player control,
 * rays and cursor are switched off and the music changes. FixedUpdate first turns the camera
 * toward targetRot, then moves it toward targetRot while still facing it, and both phases are
 * timed from timeStartedLerping_Transform. Invoke timers then change the lighting and skybox, fade
 * to black and load the scene through LoadeScene, which is also handed to the skip controller.
 */
using UnityEngine;

public class JS_Window : MonoBehaviour
{
    [Header("Audio")]
    public AudioSource backgroundMusic;
    [Header("Transforms")]
    public Transform targetRot;
    [Header("Scene elements")]
    public Material redSkybox;
    public EllipsoidParticleEmitter e;
    public GameObject lighting;
    public GameObject activatedObject;

    [Header("Additions")]
    public SkipController skipController;

    Transform cameraTransform;

    private Quaternion targetRotation;
    private float timeStartedLerping_Transform;
    private bool isTransforming;
    private bool isRotate;
    public System.Collections.Generic.List<AudioSource> ritualMusics = new System.Collections.Generic.List<AudioSource>();
    void Start()
    {
        cameraTransform = Camera.main.transform;
    }

    bool triggerLock;
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && !triggerLock)
        {
            PlotController._instance.Vignetting(0.4f);            
            RayController._instance.enabled = false;
            RotateCameraToTarget();

            if (backgroundMusic)
            {
                backgroundMusic.Play();
            }
            triggerLock = true;
        }
    }

    

    void FixedUpdate()
    {
        if (isRotate)
        {
            float timeSinceStarted = Time.time - timeStartedLerping_Transform;
            // The rotate phase ends once this exceeds 0.3, which is about 4.5 seconds after the
            // trigger.
            float percentageComplete = timeSinceStarted / 15;
            var direction = targetRot.position - cameraTransform.transform.position;
            targetRotation = Quaternion.LookRotation(direction);
            // Each step lerps from the current rotation, so the factor is a share of the remaining
            // angle. It rises to about 0.027 (0.3 / 11) when the phase ends.
            cameraTransform.transform.rotation = Quaternion.Lerp(cameraTransform.transform.rotation, targetRotation, (percentageComplete / 11));

            if (percentageComplete > 0.3f)
            {
                isRotate = false;
                // Hands over to the move phase, which restarts the shared clock.
                TransformCameraToTarget();
            }
        }

        if (isTransforming)
        {
            
            float timeSinceStarted = Time.time - timeStartedLerping_Transform;
            float percentageComplete = timeSinceStarted / 15;
            var direction = targetRot.position - cameraTransform.transform.position;
            targetRotation = Quaternion.LookRotation(direction);
            // Both lerps close percentageComplete / 100 of the remaining gap, which is 0.01 at 15
            // s. The phase runs until LoadLevel, about 27 s in.
            cameraTransform.transform.position = Vector3.Lerp(cameraTransform.transform.position, targetRot.position, (percentageComplete / 100));
            cameraTransform.transform.rotation = Quaternion.Lerp(cameraTransform.transform.rotation, targetRotation, (percentageComplete / 100));
        }
    }

    private void DisablePausePanel()
    {
        PausePanelController._instance.canOpenPausePanel = false;

        if(skipController != null)
        {
            // Passes LoadeScene to the skip controller, so skipping uses the same scene load as
            // the timed path.
            skipController.Activate(LoadeScene);
        }
    }

    private void RotateCameraToTarget()
    {
        Invoke("DisablePausePanel", 1.5f);

        foreach(AudioSource au in ritualMusics)
        {
            au.Stop();
        }

        CameraControll._instance.EnabledFPC(false);
        CursorController._instance.EnabledCursor(false);
        timeStartedLerping_Transform = Time.time;
        isRotate = true;
    }

    private void TransformCameraToTarget()
    {
        timeStartedLerping_Transform = Time.time;
        isTransforming = true;
        targetRot.gameObject.GetComponent<Animator>().enabled = true;
        // Counted from the start of the move phase: objects appear at 10 s, the fade starts at 15
        // s, and the scene loads 12 s after that.
        Invoke("ActiveObject", 10);
        Invoke("EndLevel", 15);
    }

    private void ActiveObject()
    {
        lighting.SetActive(true);
        // One second after the lighting and skybox change, emission on e is switched off.
        Invoke("Emit", 1);
        RenderSettings.skybox = redSkybox;
        activatedObject.SetActive(true);
    }

    private void Emit()
    {
        e.emit = false;
    }

    private void EndLevel()
    {
        BlackScreen._instance.Fade(1, 1);
        Invoke("LoadLevel", 12);
    }

    private void LoadLevel()
    {
        LoadeScene();
        isTransforming = false;
        isRotate = false;
    }

    void LoadeScene()
    {
        if(skipController != null)
        {
            skipController.Stop();
        }

        GetComponent<SceneLoader>().LoadScene();
    }
}
