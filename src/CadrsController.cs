/*
 * Runs a camera cutscene that starts on awake, on player trigger entry, on a ray hit, or from a
 * script call. ActiveCutscene locks the player and darkens the screen, then schedules Active,
 * which saves the camera pose, starts the animator and makes Update pin the main camera to the
 * follow point. A timer, the skip callback or an external call ends it through StopAdditions,
 * which schedules EndCutscene. EndCutscene restores camera settings and either loads a scene or
 * runs AfterCutscene, which restores objects, camera and player control. Most steps run only while
 * GameManager reports the player state as normal.
 */
using UnityEngine;
using SmartFPController;
using UnityEngine.Events;

public class CadrsController : MonoBehaviour {

    /// <summary>
    /// Invoked once at the end of ActiveAfterCutscene and then cleared, so each registration fires
    /// a single time.
    /// </summary>
    [HideInInspector] public UnityAction endCutsceneAction;

    [Header("Settings")]
    public Type type;
    public bool muteMusicBox = false;
    public bool muteHeartbeat = false;
    public bool setSuddenlyDark = false;

    [Header("Cutscene animator")]
    public Animator animator;
    public Transform cameraFollowPoint;

    [Header("Additions")]
    public SkipController skipController;
    public DialogTextsController dialogController;
    public PlayerAnimation playerAnimation;
    public Transform displacementPoint;
    public SceneLoader sceneLoader;
    public BlackScreen blackScreen;
    public CameraEffectsChanger cameraEffectsChanger;
    public AmbientChanger ambientChanger;
    public TurnOffAudioSources turnOffAudioSources;

    [Header("Objects")]
    public float delayActivationTime = 0;
    public GameObject activatedObjectAfterCutscene;
    public GameObject deactivatedObjectAfterCutscene;
    [Tooltip("Obiekt wyłączany na początku cutsceny i załączony po cutscenie")]
    public GameObject deactivatedObjectDuringCutscene;
    public GameObject activatedObjectDuringCutscene;
    public GameObject activatedObjectWhenSkip;
    public GameObject deactivatedObjectWhenSkip;

    private MusicBox musicBox;
    private RayController rayController;
    private CameraControll cameraControll;
    private CursorController cursorController;
    public GameManager gameManager;
    private Transform mainCameraTrans;

    /// <summary>
    /// Set after a trigger start so later entries do not restart the same onTrigger cutscene.
    /// </summary>
    [HideInInspector] public bool triggerBlocked;
    /// <summary>
    /// True from Active until EndCutscene; while it is set, Update copies the follow point's pose
    /// onto the main camera every frame.
    /// </summary>
    [HideInInspector] public bool transformingCamera;
    /// <summary>
    /// -1 disables the automatic end. Otherwise the timer starts in ActiveCutscene, not in Active,
    /// so it includes the start delay: activeTime 2 and a value of 10 leave about 8 seconds of
    /// animation.
    /// </summary>
    public float timeToEndCutscene = -1;
    /// <summary>
    /// -1 runs ActiveAfterCutscene at once; any other value delays it by that many seconds.
    /// </summary>
    public float darkScreenAfterCutsceneTime = -1;
    /// <summary>
    /// Near clip plane saved in ActiveCutscene and written back in EndCutscene.
    /// </summary>
    private float startNear;
    public bool setBlackScreen = true;
    public bool backMainCameraTransform = true;

    /// <summary>
    /// Camera pose captured in Active and restored in ActiveAfterCutscene when
    /// backMainCameraTransform is set.
    /// </summary>
    private Vector3 savedCameraPosition;
    private Quaternion savedCameraRotation;
    public bool addDisplacmentRotation;
    /// <summary>
    /// Applied as an absolute world rotation of the main camera. It is written before the saved
    /// pose, so when backMainCameraTransform is also set, the saved rotation replaces it.
    /// </summary>
    public Vector3 displacmentRotation = new Vector3(0, 90, 0);
    /// <summary>
    /// Set only on a skip. Update then lowers the volume by 2 per second, so a volume of 1 reaches
    /// 0 in half a second.
    /// </summary>
    private bool muteBackgroundMusic;
    public AudioSource backgroundMusic;
    /// <summary>
    /// Set by the skip path. It selects the skip object toggles, the music fade and the
    /// skipLoadLevel branch in EndCutscene.
    /// </summary>
    private bool skip;
    /// <summary>
    /// When set, a skip loads the scene if a loader exists, and a normal end goes to AfterCutscene
    /// without loading.
    /// </summary>
    public bool skipLoadLevel;

    void Awake() {

        // atStart cutscenes begin with no delay. The screen goes black at once first, but only
        // when a blackScreen is assigned.
        if (type == Type.atStart) {
            if (blackScreen != null) {
                if (gameManager == null) { gameManager = GameManager._instance; }
                if (setBlackScreen && gameManager.playerState == GameManager.PlayerState.normal) blackScreen.SetBlackScreen();
            }
            ActiveCutscene(0);
        }
    }

    void Update() {
        // Podąża za punktem
        if (transformingCamera && cameraFollowPoint != null) {
            // Pose is copied in world space each frame; once transformingCamera is cleared, the
            // camera stays where the last copy put it.
            mainCameraTrans.position = cameraFollowPoint.transform.position;
            mainCameraTrans.rotation = cameraFollowPoint.transform.rotation;
        }

        if (muteBackgroundMusic) {
            backgroundMusic.volume = Mathf.MoveTowards(backgroundMusic.volume, 0, Time.deltaTime * 2);
        }
    }

    void OnTriggerEnter(Collider other) {
        if (gameManager == null)
            gameManager = GameManager._instance;

        // Entries are ignored unless the player state is normal, so they neither start the
        // cutscene nor block the trigger.
        if (gameManager.playerState == GameManager.PlayerState.normal) {
            if (type == Type.onTrigger && other.tag == "Player" && !triggerBlocked) {
                ActiveCutscene(2);
                // Blocking after the start keeps repeated entries from restarting the cutscene;
                // the start itself waits 2 seconds.
                triggerBlocked = true;
            }
        }
    }

    public void OnRayHit() {
        // Other cutscene types ignore ray hits; this one starts after a 2-second delay.
        if (type == Type.onRayHit) ActiveCutscene(2);
    }

    /// <summary>
    /// The skip parameter shadows the field. If no blackScreen is assigned, the singleton or a
    /// scene search provides one.
    /// </summary>
    public void SetBlackScreen(bool skip) {
        if (blackScreen == null) {
            if (BlackScreen._instance != null)
                blackScreen = BlackScreen._instance;
            else
                blackScreen = FindObjectOfType<BlackScreen>();
        }

        if (gameManager == null) { gameManager = GameManager._instance; }
        if (gameManager.playerState == GameManager.PlayerState.normal) {

            // A sudden black screen happens only when setSuddenlyDark is on and this is not a
            // skip. Otherwise the screen fades with target 1, the value used when a cutscene
            // begins or ends.
            if (setSuddenlyDark && !skip)
                blackScreen.SetBlackScreen();
            else
                blackScreen.Fade(0.7f, 1);
        }
    }
    /// <summary>
    /// Unlike SetBlackScreen, this does no lookup, so blackScreen must already be assigned.
    /// </summary>
    public void SetBlackScreen2() {
        if (gameManager == null) { gameManager = GameManager._instance; }
        if (gameManager.playerState == GameManager.PlayerState.normal) {
            blackScreen.Fade(0.7f, 1);
        }
    }

    /// <summary>
    /// Cancels only the pending automatic end and a pending EndCutscene; scheduled Active or
    /// ActiveAfterCutscene calls still run.
    /// </summary>
    public void StopInvoking() {
        if (IsInvoking("EndCutsceneInLastFrame"))
            CancelInvoke("EndCutsceneInLastFrame");

        if (IsInvoking("EndCutscene"))
            CancelInvoke("EndCutscene");
    }

    public void ActiveCutscene(float activeTime) {
        if (gameManager == null) {
            gameManager = GameManager._instance;
        }

        // Nothing at all happens unless the player state is normal, including the music, the
        // camera changes and the scheduling.
        if (gameManager.playerState == GameManager.PlayerState.normal) {
            if (backgroundMusic != null && !backgroundMusic.isPlaying)
                backgroundMusic.Play();

            startNear = Camera.main.nearClipPlane;
            // Lowered to 0.01 for the whole cutscene; EndCutscene restores startNear.
            Camera.main.nearClipPlane = 0.01f;

            if (cameraEffectsChanger != null)
                cameraEffectsChanger.ChangeEffects();

            if (ambientChanger != null)
                ambientChanger.ChangeAmbient();

            // Without a follow point, the camera follows the animator's own transform.
            if (cameraFollowPoint == null && animator != null)
                cameraFollowPoint = animator.transform;

            if (turnOffAudioSources != null)
                turnOffAudioSources.Turn();

            // Kept in musicBox so ActiveAfterCutscene can re-enable it.
            if (MusicBox._instance != null)
                musicBox = MusicBox._instance;
            else
                musicBox = FindObjectOfType<MusicBox>();
            if (muteMusicBox) musicBox.TurnDown();

            // Turns off the ray controller, first-person control and the cursor.
            TogglePlayerActions(false);
            if (gameManager == null)
                gameManager = GameManager._instance;

            if (setBlackScreen && gameManager.playerState == GameManager.PlayerState.normal) {
                SetBlackScreen(false);
            }

            if (VoiceController._instance != null)
                VoiceController._instance.Stop();

            // activeTime is 0 for atStart and 2 for trigger and ray starts.
            if (gameManager.playerState == GameManager.PlayerState.normal)
                Invoke("Active", activeTime);

            if (timeToEndCutscene != -1)
                Invoke("EndCutsceneInLastFrame", timeToEndCutscene);
        }
    }

    /// <summary>
    /// Re-resolves the three controllers on every call, preferring singletons and falling back to a
    /// scene search.
    /// </summary>
    private void TogglePlayerActions(bool enable) {
        GetComponents();
        rayController.enabled = enable;
        cameraControll.EnabledFPC(enable);
        cursorController.EnabledCursor(enable);
    }
    private void GetComponents() {
        if (RayController._instance != null)
            rayController = RayController._instance;
        else
            rayController = FindObjectOfType<RayController>();

        if (CameraControll._instance != null)
            cameraControll = CameraControll._instance;
        else
            cameraControll = FindObjectOfType<CameraControll>();

        if (CursorController._instance != null)
            cursorController = CursorController._instance;
        else
            cursorController = FindObjectOfType<CursorController>();
    }

    /// <summary>
    /// Runs after the start delay. The camera pose is saved before transformingCamera is set, so
    /// the saved pose is the player's view, not the follow point's.
    /// </summary>
    private void Active() {
        if (muteHeartbeat && MadnessEffect._instance != null)
            MadnessEffect._instance.ResetMadness();

        if (skipController != null)
            skipController.Activate(() => { EndCutsceneInLastFrameWhenSkip(); });

        if (mainCameraTrans == null)
            mainCameraTrans = Camera.main.transform;

        savedCameraPosition = mainCameraTrans.position;
        savedCameraRotation = mainCameraTrans.rotation;

        if (dialogController != null) dialogController.ActiveDialog();
        if (deactivatedObjectDuringCutscene != null) deactivatedObjectDuringCutscene.SetActive(false);
        if (activatedObjectDuringCutscene != null) activatedObjectDuringCutscene.SetActive(true);
        if (animator != null) animator.enabled = true;

        transformingCamera = true;
        if (gameManager == null) { gameManager = GameManager._instance; }
        // Fade target 0 reveals the cutscene after the darkening done in ActiveCutscene.
        if (setBlackScreen && gameManager.playerState == GameManager.PlayerState.normal) blackScreen.Fade(0.7f, 0);
        EyeMaskController._instance.CheckHavingMask();

        // A crouched player is stood up before the cutscene plays.
        if (FirstPersonController.isCrouched)
            FirstPersonController.Crouch();
    }

    /// <summary>
    /// Passing true to SetBlackScreen forces a fade instead of a sudden black screen. skip is set
    /// before StopAdditions so the music fade engages, and EndCutscene follows 2 seconds later.
    /// </summary>
    public void EndCutsceneInLastFrameWhenSkip() {
        if (gameManager == null) {
            gameManager = GameManager._instance;
        }

        if (gameManager.playerState == GameManager.PlayerState.normal)
            SetBlackScreen(true);

        skip = true;
        StopAdditions(2);
    }
    /// <summary>
    /// Normal end, reached from the timer or an outside call; EndCutscene follows 2 seconds after
    /// the darkening starts.
    /// </summary>
    public void EndCutsceneInLastFrame() {
        if (gameManager == null) {
            gameManager = GameManager._instance;
        }

        if (gameManager.playerState == GameManager.PlayerState.normal)
            SetBlackScreen(false);

        StopAdditions(2);
    }
    /// <summary>
    /// EndCutscene is scheduled with no delay, and no darkening is started.
    /// </summary>
    public void EndCutsceneWithoutBlackScreen() {
        StopAdditions(0);
    }

    /// <summary>
    /// Cancelling the timer first keeps a manual or skip end from being followed by a second
    /// automatic end.
    /// </summary>
    private void StopAdditions(float timeToEndCutscene) {
        // Zatrzymuje czekanie na zakończenie cutscenki
        if (IsInvoking("EndCutsceneInLastFrame"))
            CancelInvoke("EndCutsceneInLastFrame");

        // Zatrzymuje dialog
        if (dialogController != null) {
            // With no skip controller, the dialog is always stopped with true.
            if (skipController != null)
                dialogController.Stop(skipController.skipped);
            else
                dialogController.Stop(true);
        }
        // Zatrzymuje możliwość pominięcia
        if (skipController != null)
            skipController.Stop();

        if (backgroundMusic != null && skip)
            muteBackgroundMusic = true;

        Invoke("EndCutscene", timeToEndCutscene);
    }

    /// <summary>
    /// Branches: with skipLoadLevel, a skip with a loader loads the scene, and a normal end goes to
    /// AfterCutscene even if a loader exists. A skip without a loader falls through. Without
    /// skipLoadLevel, a loader loads the scene, and otherwise AfterCutscene runs.
    /// </summary>
    private void EndCutscene() {
        Camera.main.nearClipPlane = startNear;

        if (animator != null)
            animator.Stop();

        // Stops Update from moving the camera; the pose is put back later in ActiveAfterCutscene.
        transformingCamera = false;

        if (cameraEffectsChanger != null)
            cameraEffectsChanger.ReturnEffects();

        if (ambientChanger != null)
            ambientChanger.ReturnAmbient();

        if (skip) {
            if (activatedObjectWhenSkip != null)
                activatedObjectWhenSkip.SetActive(true);
            if (deactivatedObjectWhenSkip != null)
                deactivatedObjectWhenSkip.SetActive(false);
        }

        if (skipLoadLevel) {
            if (skip) {
                if (sceneLoader != null) {
                    sceneLoader.LoadScene();
                    return;
                }
            }
            else {
                AfterCutscene();
                return;
            }
        }

        // Reached only when no early return was taken.
        skip = false;
        if (sceneLoader != null)
            sceneLoader.LoadScene();
        else
            AfterCutscene();
    }

    private void AfterCutscene() {
        // -1 is the sentinel for no dark pause.
        if (darkScreenAfterCutsceneTime == -1) {
            ActiveAfterCutscene();
            return;
        }
        else
            Invoke("ActiveAfterCutscene", darkScreenAfterCutsceneTime);
    }

    /// <summary>
    /// Order matters: the displacement rotation is written before the saved pose, and the player is
    /// moved before endCutsceneAction runs and control returns.
    /// </summary>
    private void ActiveAfterCutscene() {
        if (addDisplacmentRotation) {
            Quaternion rot = Quaternion.identity;
            rot.eulerAngles = displacmentRotation;
            Camera.main.transform.rotation = rot;
        }

        if (backMainCameraTransform) {
            mainCameraTrans.position = savedCameraPosition;
            mainCameraTrans.rotation = savedCameraRotation;
        }

        // The delay comes from delayActivationTime; the other object toggles below happen at once.
        if (activatedObjectAfterCutscene != null)
            Invoke("ActiveObjectAfterCutscene", delayActivationTime);

        if (deactivatedObjectDuringCutscene != null)
            deactivatedObjectDuringCutscene.SetActive(true);

        if (activatedObjectDuringCutscene != null)
            activatedObjectDuringCutscene.SetActive(false);

        if (deactivatedObjectAfterCutscene != null)
            deactivatedObjectAfterCutscene.SetActive(false);

        if (musicBox != null && !musicBox.enabled)
            musicBox.enabled = true;

        if (gameManager == null) { gameManager = GameManager._instance; }
        // Fade target 0 lifts the darkening from the end of the cutscene.
        if (blackScreen != null && gameManager.playerState == GameManager.PlayerState.normal) blackScreen.Fade(0.7f, 0);

        if (displacementPoint != null) {
            // The player object is found by tag, and the position is set between the TMP2 and TMP
            // calls.
            Transform player = GameObject.FindGameObjectWithTag("Player").transform;
            FirstPersonController.instance.TMP2();
            player.position = displacementPoint.position;
            FirstPersonController.instance.TMP();
        }

        if (endCutsceneAction != null) {
            endCutsceneAction.Invoke();
            // Cleared after invoking so the action cannot fire again on a later cutscene.
            endCutsceneAction = null;
        }

        // When playerAnimation is assigned, the pause panel and player control are not restored
        // here.
        if (playerAnimation != null)
            playerAnimation.PlayAnimation();
        else {
            PausePanelController._instance.canOpenPausePanel = true;
            TogglePlayerActions(true);
        }
    }
    private void ActiveObjectAfterCutscene() {
        activatedObjectAfterCutscene.SetActive(true);
    }

    /// <summary>
    /// viaScript has no automatic start; it plays only when ActiveCutscene is called directly.
    /// </summary>
    public enum Type { atStart, onTrigger, onRayHit, viaScript }
}
