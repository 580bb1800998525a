/*
 * Hides two world parts by shifting them 5000 units up and 5000 units along z at Start. On the
 * first trigger entry by the Player, it activates the parts and moves each of their direct
 * children back. The parents stay shifted, so each child ends at its original world position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JS_DarkWorld : MonoBehaviour {

    public Transform worldPart1;
    public Transform worldPart2;

    private List<Transform> world_Parts = new List<Transform>();
    
    private float y = 5000f;
    private float z = 5000f;

    private bool triggerLock;

    /// <summary>
    /// A WaitForSeconds yield resumes no earlier than a later frame, so this tiny wait returns
    /// roughly one child per frame.
    /// </summary>
    private float seconds = 0.00000001f;

    void Start () {
        worldPart1.position = new Vector3(worldPart1.position.x, worldPart1.position.y + y, worldPart1.position.z + z);
        worldPart2.position = new Vector3(worldPart2.position.x, worldPart2.position.y + y, worldPart2.position.z + z);

        for (int i = 0; i < worldPart1.childCount; i++) {
            world_Parts.Add(worldPart1.GetChild(i));
        }

        for (int i = 0; i < worldPart2.childCount; i++) {
            world_Parts.Add(worldPart2.GetChild(i));
        }
    }

    void OnTriggerEnter (Collider other) {
        if (other.tag == "Player" && !triggerLock) {
            worldPart1.gameObject.SetActive(true);
            worldPart2.gameObject.SetActive(true);

            StartCoroutine(LoadAssets());

            // The lock makes this run only once, on the first Player entry.
            triggerLock = true;
        }
    }

    IEnumerator LoadAssets () {
        foreach (Transform t in world_Parts) {
            // Each child goes back by the offset its part was shifted by in Start.
            t.position = new Vector3(t.position.x, t.position.y - y, t.position.z - z);
            yield return new WaitForSeconds(seconds);
        }
    }
}
