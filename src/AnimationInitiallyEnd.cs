/*
 * Finishes the intro set up by AnimationInitially: ActiveCamera stops the animator, gives
 * first-person control back, fires the optional plot and objective hooks, then removes itself.
 */
using UnityEngine;

public class AnimationInitiallyEnd : MonoBehaviour {

    [HideInInspector] public Animator animator;
    [HideInInspector] public CameraControll cameraControll;
    [HideInInspector] public Plot plot;
    [HideInInspector] public Objective objective;

    public void ActiveCamera() {
        animator.enabled = false;
        cameraControll.EnabledFPC(true);
        if (plot != null)
            PlotActive();
        if (objective != null)
            ObjectiveActive();
        // Only this component is destroyed; the animator's object stays in place.
        Destroy(this);
    }

    public void ObjectiveActive() {
        objective.OnItem();
    }
    public void PlotActive() {
        plot.SetPlot(true);
        MadnessEffect._instance.SetMandessPointsToZero();
    }
}
