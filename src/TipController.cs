/*
 * Requests one tip from TipsManager, at most once. A trigger-type tip fires as soon as the player
 * enters; an afterObjectiveOrPlotOrItem tip fires when SetTip is called, after a delay of
 * displayTime seconds. lifetime is passed as the time before the tip fades out.
 */
using UnityEngine;

public class TipController : MonoBehaviour
{
    public enum Type
    {
        none,
        trigger,
        afterObjectiveOrPlotOrItem
    }

    public Type type;

    bool usedTip;

    public int id = -1;

    public float lifetime = 5;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (usedTip == false && type == Type.trigger)
            {
                TipsManager._instance.SetTip(id, lifetime, 0);
                usedTip = true;
            }
        }
    }

    public void SetTip(float displayTime)
    {
        if (usedTip == false && type == Type.afterObjectiveOrPlotOrItem)
        {
            TipsManager._instance.SetTip(id, lifetime, displayTime);
            usedTip = true;
        }
    }
}
