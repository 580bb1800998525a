/*
 * Pressing N loads the next scene by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevelOnN : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.N))
        {
            int index = SceneManager.GetActiveScene().buildIndex;

            // Indices 0 to 3 form a cycle, with 3 going back to 0; any other index ignores the
            // key.
            if(index == 0)
            {
                SceneManager.LoadScene(1);
            }
            else if(index == 1)
            {
                SceneManager.LoadScene(2);
            }
            else if (index == 2)
            {
                SceneManager.LoadScene(3);
            }
            else if (index == 3)
            {
                SceneManager.LoadScene(0);
            }
        }
    }
}
