/*
 * Shows or hides one window object; a missing window is ignored.
 */
using UnityEngine;

public class LaptopBroswerWindowController : MonoBehaviour
{
    public GameObject window;

    public void ToggleWindow(bool enable)
    {
        if(window != null)
        {
            window.SetActive(enable);
        }
    }
}
