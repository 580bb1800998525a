/*
 * A one-shot trigger: the first time the Player enters, it darkens the scene through
 * LightsTurnOffController, hands over this object's Plot if it has one, and schedules relighting
 * after timeToActive seconds.
 */
using UnityEngine;

public class LightsTurnOffEvent : MonoBehaviour
{
    private bool triggerEntered;

    public bool activeLightsAfterOff = true;
    public float timeToActive = 10f;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && !triggerEntered)
        {
            LightsTurnOffController._intance.TurnOff();

            // If this object has no Plot, the controller keeps whatever plot it already held.
            if (GetComponent<Plot>())
            {
                LightsTurnOffController._intance.SetPlot(GetComponent<Plot>());
            }

            if (activeLightsAfterOff)
                LightsTurnOffController._intance.TurnOn(timeToActive);

            triggerEntered = true;
        }
    }
}
