/*
 * Keeps one registry of MomoEatterAI instances that other scripts reach through the static
 * _instance, and fans group commands out to them: path recalculation, following, calming and food
 * relocation. The isFollow flag switches the music only on the first follow call, and back to the
 * dark-world clip only on the matching stop call. Eaters must register through AddEatter before a
 * command reaches them.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonstersController : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so callers in Start find it set; if several instances exist, the last one
    /// awakened wins.
    /// </summary>
    public static MonstersController _instance;

    List<MomoEatterAI> eatters = new List<MomoEatterAI>();
    bool isFollow;

    [Header("Audio")]
    public AudioClip followMusic;

    List<Transform> foodsTransforms = new List<Transform>();

    void Awake()
    {
        _instance = this;
    }

    public void AddEatter(MomoEatterAI eatter)
    {
       if(!eatters.Contains(eatter))
       eatters.Add(eatter);
    }
    
    /// <summary>
    /// Every registered eater except the caller searches again.
    /// </summary>
    public void RecalculatePaths(MomoEatterAI eatter)
    {
        foreach(MomoEatterAI eatterItem in eatters)
        {
            if(eatterItem != eatter)
            {
                eatterItem.SearchPath();
            }
        }
    }

    public void FollowByAllMonsters()
    {
        if(!isFollow)
        {
            MusicBox._instance.TurnUpWithTurnDownPrevious(followMusic);
            isFollow = true;
		}
        

        foreach(MomoEatterAI eatter in eatters)
        {
            if (!eatter.isFollowingPlayer)
            {
                eatter.FollowPlayer();
            }
        }
    }

    public void CalmDownAllMonsters()
    {
        foreach(MomoEatterAI eatter in eatters)
        {
            if (!eatter.calmed)
            {
                eatter.CalmDown();
            }
        }
    }

    public void StopFollowingByAllMonsters()
    {
        if(isFollow)
        {
            MusicBox._instance.TurnUpWithTurnDownPrevious(MusicBox._instance.darkWorldClip);
            isFollow = false;
        }
        

        foreach (MomoEatterAI eatter in eatters)
        {
            if (eatter.isFollowingPlayer)
            {
                eatter.StopFollowing();
            }
        }
    }

    public void FoodReplace(Vector3 targetPos, List<Transform> foodPositions)
    {
        // Keeps a reference to the caller's list, not a copy, for use by the no-argument overload.
        foodsTransforms = foodPositions;

        int index = 0;
        foreach(MomoEatterAI eatter in eatters)
        {
            // Eater i takes foodPositions[i], so the list needs at least as many entries as there
            // are registered eaters; for example, three eaters read indices 0 to 2.
            eatter.target.position = foodPositions[index].position;
            index++;
            eatter.ChangeFoodPlaceAction();
            eatter.newFood = true;
        }
    }

    public void FoodReplace()
    {
        int index = 0;
        foreach(MomoEatterAI eatter in eatters)
        {
            eatter.target.position = foodsTransforms[index].position;
            index++;
        }
    }
}
