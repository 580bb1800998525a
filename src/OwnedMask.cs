/*
 * Two seconds after start, an owned mask adds item 13 to ItemsDB and sets EyeMaskController's show
 * and owned flags. Otherwise DisableMask runs at once and again 1.05 seconds later, removing item
 * 13 and clearing those flags.
 */
using UnityEngine;

public class OwnedMask : MonoBehaviour
{
    //Eye MAsk
    public bool maskOwned = true;

    void Start ()
    {
        if (maskOwned)
        {
            Invoke("A", 2f);
        }
        else
        {
            //Do not own: disable
            DisableMask();

            Invoke("DisableMask", 1.05f);
        }
    }

    void A()//eye mask
    {
        // maskOwned is read again when the call runs, so a change during the delay takes the else
        // branch.
        if (maskOwned)
        {
            ItemsDB._instance.AddCollectedItem(13);

            EyeMaskController._instance.canShowMask = true;
            EyeMaskController._instance.owned = true;
        }
        else
        {
            DisableMask();
        }
    }
    
    void DisableMask()
    {
        EyeMaskController._instance.eyeMask = true;

        //Not owned
        ItemsDB._instance.RemoveItem(13);
        EyeMaskController._instance.canShowMask = false;
        EyeMaskController._instance.owned = false;
    }
}
