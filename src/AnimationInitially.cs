/*
 * On awake, zeroes the madness points, turns off the cursor and first-person control, and starts
 * the animator with the given controller. An AnimationInitiallyEnd added to the animator's object
 * receives the references it needs to hand control back later.
 */
using UnityEngine;

public class AnimationInitially : MonoBehaviour {

    public CameraControll cameraControll;
    public Animator animator;
    public RuntimeAnimatorController animatorController;
    public CursorController cursorController;
    public bool isPlot;
    public bool isObjective;

    void Awake() {
        MadnessEffect._instance.SetMandessPointsToZero();
        cursorController.EnabledCursor(false);
        cameraControll.EnabledFPC(false);
        animator.runtimeAnimatorController = animatorController;
        animator.enabled = true;
        animator.gameObject.AddComponent<AnimationInitiallyEnd>();
        AnimationInitiallyEnd aie = animator.gameObject.GetComponent<AnimationInitiallyEnd>();
        aie.animator = animator;
        aie.cameraControll = cameraControll;
        // Plot and Objective are looked up on this object only when their flags are set; otherwise
        // they stay null, and the end component skips their hooks.
        if (isPlot) aie.plot = GetComponent<Plot>();
        if (isObjective) aie.objective = GetComponent<Objective>();
    }
}
