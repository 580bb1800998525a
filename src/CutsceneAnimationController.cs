/*
 * Plays a list of StateSettings steps in order, each scheduled invokeTime seconds after the
 * previous one started. A step can fire a trigger on the main animator, blend an extra layer's
 * weight up to 1 and later back to 0, and enable another animator after its own delay. Update does
 * the blending, and StopInvoking cancels pending steps and removes the component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cutscene step; a layerId of -1 or an empty trigger name switches the matching action off.
/// </summary>
[Serializable]
public class StateSettings
{
    [Header("Other animator")]
    public Animator otherAnimator;
    public float invokeOtherAnimatorTime;

    public string triggerName = string.Empty;
    public float invokeTime = -1;
    [Header("Other Layer")]
    public int layerId = -1;
    public float returnWeightTime = 1f;
}

public class CutsceneAnimationController : MonoBehaviour
{
    public Animator animator;

    public List<StateSettings> currentStates = new List<StateSettings>();
    private StateSettings currentState;

    private bool changingLayerWeight = false;

    private float layerWeightTarget;
    private int layerId;
    private int stateNumber = 0;

    // Use this for initialization
    void Start()
    {
        // The list needs at least one entry, because the first is read here.
        Invoke("StartAnimations", currentStates[stateNumber].invokeTime);
    }

    public void StopInvoking()
    {
        if (IsInvoking("StartAnimations"))
        {
            CancelInvoke("StartAnimations");
        }
        if (IsInvoking("ReturnLayerWeight"))
        {
            CancelInvoke("ReturnLayerWeight");
        }
        Destroy(this);
    }

    void StartAnimations()
    {
        // The blended layer and the other animator are kept apart from this field, so a later state
        // starting meanwhile does not redirect them.
        currentState = currentStates[stateNumber];
        if(currentState.layerId != -1)
        {
            layerId = currentState.layerId;
            layerWeightTarget = 1f;
            changingLayerWeight = true;
            Invoke("ReturnLayerWeight", currentState.returnWeightTime);
        }

        if (currentState.triggerName != string.Empty)
        {
            animator.SetTrigger(currentState.triggerName);
        }

        if(currentState.otherAnimator != null)
        {
            StartCoroutine(ActiveOtherAnimator(currentState));
        }
        // Each step schedules the next one, so the chain ends after the last entry.
        stateNumber++;
        if (stateNumber < currentStates.Count)
        {
            Invoke("StartAnimations", currentStates[stateNumber].invokeTime);
        }
  
    }

    IEnumerator ActiveOtherAnimator(StateSettings state)
    {
        yield return new WaitForSeconds(state.invokeOtherAnimatorTime);
        state.otherAnimator.enabled = true;
    }

    /// <summary>
    /// This runs returnWeightTime after the step began; if that is shorter than the rise, the blend
    /// turns back midway.
    /// </summary>
    public void ReturnLayerWeight()
    {
        layerWeightTarget = 0;
        changingLayerWeight = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (changingLayerWeight)
        {
            // The weight changes by 0.8 per second and blending stops within 0.01 of the target:
            // rising from 0, it halts at about 0.99 after roughly 1.24 s.
            float currentWeight = Mathf.MoveTowards(animator.GetLayerWeight(layerId), layerWeightTarget, UnityEngine.Time.deltaTime * 0.8f);
            animator.SetLayerWeight(layerId, currentWeight);

            if (layerWeightTarget == 1)
            {
                if (currentWeight >= layerWeightTarget - 0.01f)
                {
                    changingLayerWeight = false;
                }
            }
            else
            {
                if (currentWeight <= layerWeightTarget + 0.01f)
                {
                    changingLayerWeight = false;
                }
            }
        }
    }
}
