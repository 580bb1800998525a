using UnityEngine;

/// <summary>
/// The C key toggles go on and off.
/// </summary>
public class EnabledCursor : MonoBehaviour
{
    public GameObject go;

    // Start is called before the first frame update
    void Start()
    {
        
    }



    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C)) {
            Debug.Log("c");
            // Uses activeSelf, so go toggles even while a parent is hidden.
            go.SetActive(!go.activeSelf);
        }
    }
}
