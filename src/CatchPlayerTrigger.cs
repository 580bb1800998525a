/*
 * Reports player catches to WatcherController. An entry causes a catch, and while the player stays
 * inside with the countdown on, another catch follows every timeToNextCatch seconds. The group's
 * warning count decides whether the countdown starts at once or after 4 seconds.
 */
using UnityEngine;

public class CatchPlayerTrigger : MonoBehaviour {

    private bool countdown;
    private bool onTrigger;
    private bool firstEnter;
    [Tooltip("Czas jak czesto strażnik będzie łapał gracza w kolizji")]
    public float timeToNextCatch = 3;
    private float timer;
    public int groupId = -1;

    private void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            if (!firstEnter) {
                if (IsInvoking("CheckPlayerLeaveTrigger"))
                    CancelInvoke("CheckPlayerLeaveTrigger");

                if (WatcherController._instance != null) {
                    WatcherController._instance.CatchOnTrigger();
                    // Below 2 warnings, with watchers present, the countdown starts at once.
                    // Otherwise firstEnter is set and the countdown starts after 4 seconds.
                    if (WatcherController._instance.Warnings(groupId) < 2 && WatcherController._instance.watchers.Count != 0)
                        countdown = true;
                    else {
                        firstEnter = true;
                        Invoke("ActiveCountdown", 4);
                    }
                }
            }
            else {
                // After the first-entry branch, each entry catches at once and clears the
                // countdown.
                countdown = false;
                if (WatcherController._instance != null) {
                    WatcherController._instance.CatchOnTrigger();
                }
            }
        }
    }
    private void ActiveCountdown() {
        countdown = true;
    }

    private void OnTriggerExit(Collider other) {
        if (other.tag == "Player") {
            countdown = false;
        }
    }

    private void OnTriggerStay(Collider other) {
        if (other.tag == "Player" && countdown) {
            // The timer is not reset on exit, so partial time carries over: with timeToNextCatch
            // 3, 2 s inside, an exit and a re-entry with the countdown on, the next catch comes
            // after 1 more second.
            timer += Time.deltaTime;
            if (timer >= timeToNextCatch) {
                timer = 0;
                CheckPlayerLeaveTrigger();
                countdown = false;
                // The countdown restarts, after 4 seconds, only when the group has more than one
                // warning.
                if (WatcherController._instance.Warnings(groupId) > 1)
                    Invoke("ActiveCountdown", 4);
            }
        }
    }

    private void CheckPlayerLeaveTrigger() {
        if (WatcherController._instance != null)
            WatcherController._instance.CatchOnTrigger();
    }
}
