/*
 * On Start, hands its target position and food positions to the shared MonstersController, which
 * moves each registered eater's target.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterRoutPointChanger : MonoBehaviour {

    public Transform targetTransform;
    public List<Transform> foodPositions = new List<Transform>();

    void Start()
    {
        MonstersController._instance.FoodReplace(targetTransform.position, foodPositions);
    }
}
