/*
 * Copies mask options chosen in the inspector into the arms and eye-mask controllers once, during
 * Awake.
 */
using UnityEngine;

public class MaskChanger : MonoBehaviour
{
    public ArmsController armsController;
    public EyeMaskController eyeMaskController;
    public bool changeEyeMask = false;
    public bool cultistMask = true;
    public bool canPutOnMask = true;

    private void Awake()
    {
        // This step runs even without armsController, but then needs eyeMaskController to be
        // assigned.
        if(changeEyeMask)
        {
            eyeMaskController.eyeMask = false;
        }

        // Without armsController, none of the mask or ownership settings below are applied.
        if(armsController != null)
        {
            if(canPutOnMask)
            {
                if (cultistMask)
                {
                    armsController.isCultistMask = true;
                }
                else
                {
                    // A non-cultist mask clears the terror flag and stops the eye mask from
                    // showing.
                    armsController.isTerrorMask = false;
                    eyeMaskController.canShowMask = false;
                }
            }
            else if(eyeMaskController != null)
            {
                eyeMaskController.owned = false;
            }
        }
    }
}
