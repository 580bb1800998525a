/*
 * Unlocks the Steam achievement ID on a trigger set by unlockType. It can fire at Start or on
 * player trigger entry. It can also fire after the player is still inside time seconds after
 * entering, or once time spent inside adds up past time. blockade stops each trigger mode from
 * firing twice.
 */
using Steamworks;
using UnityEngine;

public class SteamAchievements : MonoBehaviour
{
    public enum UnlockType { none, triggerEnter, atStart, triggerStay, triggerTimer };
    public UnlockType unlockType;
    /// <summary>
    /// With the default -1, triggerTimer unlocks on the first stay call, because timer starts above
    /// time.
    /// </summary>
    public float time = -1;
    public string ID = string.Empty;

    private bool unlockTest = false;
    private bool blockade = false;
    private bool unlocked;
    private bool triggerStaying;
    private float timer = 0f;

    void Start()
    {
        if(unlockType == UnlockType.atStart)
        {
            UnlockSteamAchievements();
        }
    }

    public void UnlockSteamAchievements()
    {
        // Without an ID or a SteamManager instance nothing happens, yet the trigger modes still
        // set blockade, so they never retry.
        if(ID != string.Empty && SteamManager.s_instance != null)
        {
            TestSteamAchievements(ID);

            // The achievement is set and stored only when it is not yet unlocked. Any type except
            // none then disables the component either way.
            if(!unlockTest)
            {
                SteamUserStats.SetAchievement(ID);
                SteamUserStats.StoreStats();

                if(unlockType != UnlockType.none)
                {
                    enabled = false;
                }
            }
            else
            {
                if (unlockType != UnlockType.none)
                {
                    enabled = false;
                }
            }
        }

    }

    void TestSteamAchievements(string ID)
    {
        SteamUserStats.GetAchievement(ID, out unlockTest);
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            if(unlockType == UnlockType.triggerEnter && !blockade)
            {
                UnlockSteamAchievements();
                blockade = true;
            }
            else if(unlockType == UnlockType.triggerStay && !blockade)
            {
                // Unlock runs after time seconds and proceeds only if triggerStaying is still
                // true. Leaving earlier means no unlock on later visits, since blockade is already
                // set.
                Invoke("Unlock", time);
                blockade = true;
            }
            
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            if (unlockType == UnlockType.triggerStay)
            {
                triggerStaying = true;
            }

            if(unlockType == UnlockType.triggerTimer && !blockade)
            {
                // timer is never reset on exit, so time from separate visits adds up.
                timer += Time.deltaTime;


                if (timer > time)
                {
                    UnlockSteamAchievements();
                    blockade = true;
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.tag == "Player")
        {
            if (unlockType == UnlockType.triggerStay)
            {
                triggerStaying = false;
            }
        }
    }

    void Unlock()
    {
        if(triggerStaying)
        {
            UnlockSteamAchievements();
        }
    }
}
