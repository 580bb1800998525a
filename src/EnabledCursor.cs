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
            // Uses activeInHierarchy, so if a parent is hidden this always tries to switch go on.
            go.SetActive(!go.activeInHierarchy);
        }
    }
}
