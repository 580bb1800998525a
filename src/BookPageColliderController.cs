/*
 * Forwards disable and enable requests to the book controller's ToggleColliders, which switches
 * the current page colliders.
 */
using UnityEngine;

public class BookPageColliderController : MonoBehaviour
{
    public DiaryBookController bookController;

    public void DisableCollider()
    {
        bookController.ToggleColliders(false);
    }

    public void EnableColldier()
    {
        bookController.ToggleColliders(true);
    }
}
