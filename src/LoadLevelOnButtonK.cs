/*
 * Pressing K loads the scene named in level; with level empty, the key does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevelOnButtonK : MonoBehaviour
{
    public string level = string.Empty;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.K) && level != string.Empty)
        {
            SceneManager.LoadScene(level);
        }
    }
}
