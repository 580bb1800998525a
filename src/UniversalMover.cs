/*
 * Moves the player's camera from its own view to the pose of target and back. MovePlayerToTarget
 * disables player controls, stores the camera pose in a reusable empty GameObject, and starts an
 * eased move in FixedUpdate; on arrival it shows a UniversalUIPanel, unlocks the cursor and fires
 * onReachedTarget. Escape, the put-down action or the panel's exit call BackPlayerFromTarget,
 * which fires onReturn and eases back to the stored pose, after which controls, cursor and
 * collider are restored. BackPlayerFromTarget needs the pose saved by an earlier
 * MovePlayerToTarget.
 */
using SmartFPController;
using UnityEngine;
using UnityEngine.Events;


public class UniversalMover : MonoBehaviour
{
    // main object
    public Transform target;

    [HideInInspector]
    public UnityAction onReachedTarget;
    [HideInInspector]
    public UnityAction onReturn;

    private UniversalUIPanel myUIPanel;

    private Transform playerCamera;
    private Collider myCollider;
    private GameObject savedTransform;

    private Vector3 targetPosition;
    private Quaternion targetRotation;

    [HideInInspector]
    public bool lockMover;

    /// <summary>
    /// This flag picks the arrival branch in Moving: true for the trip to target, false for the
    /// trip back.
    /// </summary>
    private bool isMovingToTarget = false;
    private bool canExitView;
    
    /// <summary>
    /// Stays true from MovePlayerToTarget until the return trip finishes, and gates the madness
    /// check in Update.
    /// </summary>
    private bool modeIsOn;

    private bool isLerping;
    private float timeStartedLerping;
    /// <summary>
    /// With timeTakenDuringLerp at 1 and speed at 40, the step fraction grows by 1/40 each second
    /// (see Moving).
    /// </summary>
    private float timeTakenDuringLerp = 1f;
    private float speed = 40f;

    [HideInInspector]
    public int textId = -1; // db id

    [HideInInspector]
    public bool dbItems = true;

    private void Start()
    {
        myCollider = GetComponent<Collider>();
        targetPosition = target.position;
        targetRotation = target.rotation;
    }

    private void Update()
    {
        // canExitView is true only after arrival and before any exit, so these keys do nothing
        // while the camera is moving.
        if (canExitView)
        {
            if (!ObjectivesPanelController._instance.isShowed)
            {
                if (Input.GetKeyDown(KeyCode.Escape) || SmartInputManager.putDownAction)
                {
                    BackPlayerFromTarget();
                    canExitView = false;
                }
            }
            else
            {
                // While the objectives panel is open, Escape closes it and resumes time and audio
                // instead of leaving the view.
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    ObjectivesPanelController._instance.SetObjectivesPanel(false);
                    Time.timeScale = 1;
                    AudioListener.pause = false;

                    CursorController._instance.ShowInventoryCursor();
                }
            }
            
        }

        // check if madness not too low
        if (modeIsOn)
        {
            if (GameManager._instance.playerState == GameManager.PlayerState.madness ||
                GameManager._instance.playerState == GameManager.PlayerState.death)
            {
                // Turning off the collider and clearing isLerping and canExitView freezes the
                // camera where it is; modeIsOn stays true, so this repeats every frame.
                ToggleMoverCollider(false);

                isLerping = false;
                canExitView = false;

                if (myUIPanel != null)
                {
                    myUIPanel.Fade(0f);
                }
            }

        }
    }

    private void FixedUpdate()
    {
        Moving();
    }
    
    public void MovePlayerToTarget()
    {
        modeIsOn = true;

        TogglePlayerMovement(false);

        CursorController._instance.EnabledCursor(false);

        // The collider stays off for the whole visit, so the object cannot be used again until the
        // return trip re-enables it.
        ToggleMoverCollider(false);
        SavePlayerTransform();
        SetTargetPosAndRot(target);

        isMovingToTarget = true;
        StartMove();
    }

    public void BackPlayerFromTarget()
    {
        CursorController._instance.LockCursor();

        if (onReturn != null)
        {
            onReturn.Invoke();
        }

        isMovingToTarget = false;

        if (myUIPanel != null)
        {
            myUIPanel.Fade(0f);
        }

        // The camera returns to the pose saved on entry.
        SetTargetPosAndRot(savedTransform.transform);
        StartMove();
    }

    #region Main

    // save player camera transform
    private void SavePlayerTransform()
    {
        // An empty GameObject stores the pose; it is made on the first entry and reused.
        if (savedTransform == null)
        {
            savedTransform = new GameObject();
        }

        if (playerCamera == null)
        {
            // Camera.main is looked up once and cached, and Moving relies on this field being set
            // here before any lerp starts.
            playerCamera = Camera.main.transform;
        }

        savedTransform.transform.position = playerCamera.position;
        savedTransform.transform.rotation = playerCamera.rotation;
    }

    // init new target rotation
    private void SetTargetPosAndRot(Transform target)
    {
        targetPosition = target.position;
        targetRotation = target.rotation;
    }

    // disable collider so u cant use UI and other stuff
    public void ToggleMoverCollider(bool enable)
    {
        if (myCollider == null)
        {
            myCollider = GetComponent<Collider>();
        }


        myCollider.enabled = enable;
    }

    // start movement
    private void StartMove()
    {
        // This blocks the exit keys until the next arrival sets canExitView again.
        canExitView = false;

        timeStartedLerping = Time.time;
        isLerping = true;
    }

    // disable or enable camera control and other stuff
    private void TogglePlayerMovement(bool enable)
    {
        PausePanelController._instance.canOpenPausePanel = enable;
        RayController._instance.enabled = enable;
        CameraControll._instance.EnabledFPC(enable);
    }

    #endregion

    // UI
    #region UI
    private UniversalUIPanel InstantinateUIPanel()
    {
        PanelInitializer _panel = new PanelInitializer();
        UniversalUIPanel _panelBaseScript = _panel.InstantinatePanel(GameObject.Find("Canvas_UI").transform);
        // At sibling index 0, the panel is drawn before the canvas's other children, so they
        // render over it.
        _panelBaseScript.transform.SetSiblingIndex(0);
        // The panel's exit action follows the same return path as the Escape key.
        _panelBaseScript.exitModeAction = BackPlayerFromTarget;
        _panelBaseScript.InitiatePanel();

        return _panelBaseScript;
    }

    #endregion

    // Movment on to target point, procreate work
    private void Moving()
    {
        if (isLerping)
        {
            float _timeSinceStarted = Time.time - timeStartedLerping;
            // Each FixedUpdate moves the camera by _percentageComplete/40 of its remaining gap
            // from its current pose, so the motion starts slow and speeds up. Example: 1.5 s after
            // the start, each step covers 1.5/40 = 0.0375 of the remaining distance.
            float _percentageComplete = _timeSinceStarted / timeTakenDuringLerp;

            playerCamera.position = Vector3.Lerp(playerCamera.position, targetPosition, _percentageComplete/ speed);
            playerCamera.rotation = Quaternion.Lerp(playerCamera.rotation, targetRotation, _percentageComplete / speed);

            // When the time is up, stop moving.
            if (_percentageComplete > 3f)
            {
                // With timeTakenDuringLerp at 1 this happens after 3 s, and the camera stays
                // wherever the easing left it, without being snapped to the target.
                isLerping = false;
                if (isMovingToTarget)
                {
                    // if reached target enable exit, UI instantinate, mode "ON"
                    canExitView = true;
                    GameManager._instance.moverMode = true;

                    // instantinate UI if needed
                    if (myUIPanel == null)
                    {
                        myUIPanel = InstantinateUIPanel();
                    }

                    // if UI doesnt have some parts
                    if (myUIPanel != null)
                    {
                        myUIPanel.UpdatePanelTexts();
                    }

                    // A textId of -1 fades in the panel's own text; any other id indexes ItemsDB
                    // texts or DataContainer's localized texts, depending on dbItems.
                    if (textId == -1)
                    {
                        myUIPanel.Fade(1f);
                    }
                    else
                    {
                        // is id from DB ?
                        if (dbItems)
                        {
                            myUIPanel.Fade(1f, ItemsDB._instance.texts[textId]);
                        }
                        else
                        {
                            myUIPanel.Fade(1f, DataContainer._instance.LocalizedTexts[textId]);
                        }
                    }

                    CursorController._instance.UnlockCursor(true);
                    CursorController._instance.SetInventoryNormalCursor();

                    if (onReachedTarget != null)
                    {
                        onReachedTarget.Invoke();
                    }
                }
                else
                {
                    // lockMover keeps the collider off after the return, so the object cannot be
                    // entered again.
                    if (!lockMover)
                        ToggleMoverCollider(true);

                    modeIsOn = false;

                    GameManager._instance.moverMode = false;
                    CursorController._instance.EnabledCursor(true);
                    TogglePlayerMovement(true);
                }
            }
        }
    }
}
