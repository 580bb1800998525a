/*
 * Swaps ChangeWorld's timing values for one portal pass and puts them back afterwards.
 * ActiveFirstPortal saves the current values into its own fields, registers itself and writes 180,
 * 4 and 8. DestroyFirstPortal writes the saved values back and removes this component, so the two
 * calls only undo each other when made in that order.
 */
using UnityEngine;

public class FirstPortal : MonoBehaviour
{
    public ChangeWorld changeWorld;
    private float speed = 180f;
    private float startBloomTime = 4f;
    private float percentageCompleteTime = 8f;

    public void ActiveFirstPortal()
    {
        changeWorld.FirstPortal = this;
        speed = changeWorld.ChangingSpeed;
        startBloomTime = changeWorld.ChangingStartBloomTime;
        percentageCompleteTime = changeWorld.ChangingPercentageCompleteTime;
        changeWorld.ChangingSpeed = 180f;
        changeWorld.ChangingStartBloomTime = 4f;
        changeWorld.ChangingPercentageCompleteTime = 8f;
    }

    public void DestroyFirstPortal()
    {
        changeWorld.ChangingSpeed = speed;
        changeWorld.ChangingStartBloomTime = startBloomTime;
        changeWorld.ChangingPercentageCompleteTime = percentageCompleteTime;
        Destroy(this);
    }
}
