/*
 * Plays a scripted animation in which the main camera follows a head transform on an animated
 * body. During it, player control, cursor and raycasting are off and motion blur is on.
 * PlayAnimation starts it, Update copies the head's pose each frame, and UnlockPlayer ends it and
 * destroys this object, so each instance runs once. A SkipController can cut it short through
 * Skip, which covers the jump with a black-screen fade.
 */
using UnityEngine;

public class PlayerAnimation : MonoBehaviour
{
    public bool atStart;
    public float delayTime;

    public Animator animator;
    public Transform animationBodyHead;
    private Transform playerHead;

    [Header("Voice - start")]
    public AudioClip startAudioClip;
    public float timeToActiveStartAudio;

    [Header("Objects")]
    public GameObject activatedObjectAfterAnimation;

    [Header("Additions")]
    public SkipController skipController;

    UnityStandardAssets.ImageEffects.MotionBlur motionBlur;

    bool transforming;
    public bool enableRaycastingOnEnd = true;

    // Start is called before the first frame update
    void Start()
    {
        if(atStart)
        {
            // With atStart set, the animation begins delayTime seconds after Start.
            Invoke("PlayAnimation", delayTime);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(transforming)
        {
            // The world pose is copied every frame, overriding camera control.
            playerHead.transform.rotation = animationBodyHead.transform.rotation;
            playerHead.transform.position = animationBodyHead.transform.position;
        }
    }

    public void PlayAnimation()
    {
        if(skipController != null)
        {
            skipController.Activate(Skip);
        }

        if(playerHead == null)
        {
            // playerHead is found here the first time, and ToggleCameraEffects relies on it being
            // set.
            playerHead = Camera.main.transform;
        }
        ToggleCameraEffects(true);
        if (RayController._instance.enabled) RayController._instance.enabled = false;
        CursorController._instance.EnabledCursor(false);
        CameraControll._instance.EnabledFPC(false);
        if (animator != null) animator.enabled = true;
        transforming = true;
        if(startAudioClip != null)
        {
            // The voice clip plays timeToActiveStartAudio seconds after the animation starts.
            Invoke("PlayAudio", timeToActiveStartAudio);
        }
    }

    void ToggleCameraEffects(bool enable)
    {
        if(motionBlur == null)
        {
            motionBlur = playerHead.GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>();
        }
        // Blur amount is 0.6 while playing; afterwards it is 0 and the effect is disabled.
        motionBlur.blurAmount = enable ? 0.6f : 0;
        motionBlur.enabled = enable;
    }

    void PlayAudio()
    {
        VoiceController._instance.PlayAudio(startAudioClip);
    }

    public void UnlockPlayer()
    {
        transforming = false;
        animator.enabled = false;
        ToggleCameraEffects(false);
        SmartFPController.FirstPersonController.instance.TMP();
        CameraControll._instance.EnabledFPC(true);
       
        // enableRaycastingOnEnd decides whether the cursor and raycasting come back.
        CursorController._instance.EnabledCursor(enableRaycastingOnEnd);
        RayController._instance.enabled = enableRaycastingOnEnd;
        if (activatedObjectAfterAnimation != null)
        {
            activatedObjectAfterAnimation.SetActive(true);
        }
        PausePanelController._instance.canOpenPausePanel = true;
        if (skipController != null) skipController.Stop();
        Destroy(this.gameObject);
    }

    void Skip()
    {
        skipController.Stop();
        BlackScreen._instance.Fade(1, 1);
        // The 1.2 s delay gives the fade to black time to run before the camera is reset.
        Invoke("UnlockPlayerWhenSkip", 1.2f);
    }

    void UnlockPlayerWhenSkip()
    {
        // Resets the camera's local pose, at height 4 in its parent, before fading back in.
        playerHead.transform.localRotation = new Quaternion(0, 0, 0, 0);
        playerHead.transform.localPosition = new Vector3(0, 4, 0);
        BlackScreen._instance.Fade(1, 0);
        UnlockPlayer();
    }
}
