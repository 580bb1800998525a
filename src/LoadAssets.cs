/*
 * Records every direct child of each transform in partsParents at Start, with its position and a
 * copy shifted 5000 units on each axis, then shows or hides those children one at a time from a
 * coroutine. Player trigger entry picks the direction from state, and Load and Unload do the same
 * when called. The three lists are parallel, so number indexes the positions of the object the
 * foreach is on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadAssets : MonoBehaviour
{
    public enum State { load, unload};
    public State state;
    public bool unloadAtStart;
    public List<Transform> partsParents = new List<Transform>();
    /// <summary>
    /// Delay between objects; WaitForSeconds resumes no sooner than a later frame, so this tiny
    /// default means about one object per frame.
    /// </summary>
    public float seconds = 0.00000001f;

    private List<GameObject> objects = new List<GameObject>();
    private List<Vector3> actualPosition = new List<Vector3>();
    private List<Vector3> invisiblePosition = new List<Vector3>();
    private int number = 0;

    void Start()
    {
        foreach(Transform node in partsParents)
        {
            for(int i = 0; i < node.childCount; i++)
            {
                objects.Add(node.GetChild(i).gameObject);
                actualPosition.Add(node.GetChild(i).transform.position);
                invisiblePosition.Add(node.GetChild(i).transform.position + new Vector3(5000f, 5000f, 5000f));
            }
        }

        if (unloadAtStart)
            StartCoroutine(DeactivateObjects());
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // Stopping first keeps two passes from sharing number; a cut-off pass leaves objects
            // half done, and the new pass restarts from index 0.
            StopAllCoroutines();

            if (state == State.load)
                StartCoroutine(ActivateObjects());
            else if (state == State.unload)
                StartCoroutine(DeactivateObjects());
        }
    }

    public void Unload()
    {
        StopAllCoroutines();
        StartCoroutine(DeactivateObjects());
    }

    public void Load()
    {
        StopAllCoroutines();
        StartCoroutine(ActivateObjects());
    }

    IEnumerator ActivateObjects()
    {
        number = 0;

        foreach (GameObject node in objects)
        {
            node.SetActive(true);
            node.transform.position = actualPosition[number];
            number++;
            yield return new WaitForSeconds(seconds);
        }
    }

    IEnumerator DeactivateObjects()
    {
        number = 0;
        foreach (GameObject node in objects)
        {
            node.transform.position = invisiblePosition[number];
            node.SetActive(false);
            number++;
            yield return new WaitForSeconds(seconds);
        }
    }
}
