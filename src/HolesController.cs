/*
 * Gives each direct child hole this controller and a staggered delay, then lets the first hole to
 * report run its death event and removes the HoleController of any later one.
 */
using UnityEngine;

public class HolesController : MonoBehaviour
{
    bool oneIsUsedAlready;
    float delay;

    public MomoWatcher momoWatcher;

    void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).GetComponent<HoleController>())
            {
                transform.GetChild(i).GetComponent<HoleController>().SetHolesControllerAndDelay(this, delay);
                // Delays go 0, 0.05, 0.1 seconds and so on, so when several holes are entered
                // together the earlier child reports first.
                delay += 0.05f;
            }
        }
    }

    public void SetAction(HoleController holeController)
    {
        if (!oneIsUsedAlready)
        {
            if(momoWatcher != null)
            {
                momoWatcher.StopFollowingPlayer(true);
                momoWatcher.momoAI.Mute(true);
            }

            //Turn off audio sources
            if (GetComponent<TurnOffAudioSources>())
            {
                GetComponent<TurnOffAudioSources>().Turn();
            }


            holeController.ActiveEvent();


            oneIsUsedAlready = true;
        }
        else//disable other scripts
        {
            Destroy(holeController);
        }
    }
}
