/*
 * Shows a main or side objective through the managers' singletons after timeToActive seconds.
 * Depending on type, the start comes from Start, a player trigger, a ray hit or an item. Main
 * objectives skip ids the GameManager reports as reached, and reset passes -1 instead of an id.
 * The trigger path is guarded by triggerBlock, and OnRayHit deactivates the object.
 */
using UnityEngine;

public class Objective : MonoBehaviour {

    public enum Type
    {
        none,
        trigger,
        ray,
        onItem,
        atStart
    }

    public bool reset;
    public Type type;
    public bool mainObjective;
    public int sideObjectiveId;
    public int objectiveId;
    bool triggerBlock;

	public float timeToActive;

    void Start()
    {
        if(type == Type.ray)
        {
            this.tag = "Objective";
            // Only ray objectives change their tag and layer, and only in Start.
            this.gameObject.layer = 8;
        }
		else if(type == Type.atStart){
			if (mainObjective)
			{
				Invoke("SetMainObjective",timeToActive);
			}
			else
			{
				Invoke("SetSideObjective",timeToActive);
			}
		}
    }

	public void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			if(type == Type.trigger && !triggerBlock)
			{
				if (mainObjective)
				{
					Invoke("SetMainObjective",timeToActive);
				}
				else
				{
					Invoke("SetSideObjective",timeToActive);
				}

				triggerBlock = true;
			}
		}
	}	

	void SetMainObjective()
	{
		if(reset)
		{
			MainObjectivesManager._instance.ShowMainObjective(-1);
		}
		else
		{
			if(!GameManager._instance.ReachedObjective(objectiveId))
			{
			    MainObjectivesManager._instance.ShowMainObjective(objectiveId);

				// The tip appears only when the main objective is actually shown, not for reached
				// ids or resets.
				if(GetComponent<TipController>())
				{
					GetComponent<TipController>().SetTip(6);
				}
			}
		}
	}

	void SetSideObjective()
	{
		SideObjectivesManager._instance.ShowSaidObjective(sideObjectiveId, objectiveId);

		if(GetComponent<TipController>())
		{
			GetComponent<TipController>().SetTip(6);
		}
	}

    public void OnRayHit()
    {
        if (mainObjective)
        {
            Invoke("SetMainObjective",timeToActive);
        }
        else
        {
            Invoke("SetSideObjective",timeToActive);
        }

        // Deactivating stops repeat hits and keeps the pending Invoke, as in Plot.OnRayHit.
        this.gameObject.SetActive(false);
    }

    public void OnItem()
    {
        if (mainObjective)
        {
            Invoke("SetMainObjective",timeToActive);
        }
        else
        {
            Invoke("SetSideObjective",timeToActive);
        }

		this.enabled = false;
    }
}
