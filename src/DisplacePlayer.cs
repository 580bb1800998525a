/*
 * Moves the player transform to the displacement point once, when the scene starts.
 */
using UnityEngine;

public class DisplacePlayer : MonoBehaviour
{
    public Transform playerTransform;

    public Transform displacmentPoint;

    private void Start()
    {
        Displace();
    }

    void Displace() {
        playerTransform.position = displacmentPoint.position;
    }


}
