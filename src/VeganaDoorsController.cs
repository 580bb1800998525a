using UnityEngine;
using System.Collections.Generic;

public class VeganaDoorsController : MonoBehaviour {

	public Animator doorAnimator;
	public int collectedKeys;
	public List<int> neededItemsIDs  = new List<int>();
	int currentID = -1;
	public bool IsOwned()
	{
		bool b = false;

		// The first owned item is remembered for RemoveCollectedItem, so IsOwned must run before
		// it.
		foreach (int i in neededItemsIDs) 
		{
			if (ItemsDB._instance.CheckOwnedItem (i)) 
			{
				b = true;
				currentID = i;
				break;
			}
		}

		return b;
	}
	public void RemoveCollectedItem()
	{
		if (currentID != -1) 
		{
			collectedKeys++;
			ItemPanelContoller._instance.DestroyTakedItem (currentID);
			ItemsDB._instance.RemoveItem (currentID);
			CheckCollectedAllKeys ();
			currentID = -1;
		}

	}

	void CheckCollectedAllKeys()
	{
		// The door animator starts one second after the third key, and this component then removes
		// itself.
		if (collectedKeys == 3)
		{
			Invoke ("EnableAnimator", 1f);
		}
	}

	void EnableAnimator()
	{
		doorAnimator.enabled = true;
		Destroy (this);
	}
}
