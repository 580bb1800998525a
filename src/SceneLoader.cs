/*
 * Starts a scene change through GameManager, either when the Player walks into the trigger or, for
 * the ray type, when other code calls LoadScene. LoadScene also turns the music down, and it does
 * nothing if no GameManager exists.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
    public enum Type
    {
        trigger,
        ray,
        none
    }

    public Type type;

    public  string loadedLevelName = string.Empty;

    private bool triggerIsLock;
    private bool sceneLoadLock;
    public bool withoutLoading;

    private void Start()
    {
        // The ray type takes the SceneLoader tag and layer 8 and locks the trigger, so it loads
        // only through a direct LoadScene call.
        if (type == Type.ray)
        {
            tag = "SceneLoader";
            gameObject.layer = 8;
            triggerIsLock = true;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && !triggerIsLock)
        {
            // The lock is set even when the level name is empty, so the trigger stays spent; the
            // none type never reaches this branch.
            if (type == Type.trigger)
            {
                if (loadedLevelName != string.Empty)
                {
                    LoadScene();

                }

                triggerIsLock = true;
            }

        }

    }

    // Scene load function
    public void LoadScene()
    {
        if (GameManager._instance != null)
        {
            GameManager._instance.LoadLevel(loadedLevelName, withoutLoading);

            MusicBox._instance.TurnDown();
            sceneLoadLock = true;
        }
    }

}
