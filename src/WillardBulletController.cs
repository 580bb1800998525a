using UnityEngine;

public class WillardBulletController : MonoBehaviour {

	Transform parentTrans;
	bool isMoving;
	float resetTime = 10f;
	float speed = 30f;
	bool triggerEntered;
	public int addedMadnessPoints = 4;
	void Update()
	{
		if (isMoving) 
		{
			// 30 units per second along its own forward.
			this.transform.Translate (Vector3.forward * speed * Time.deltaTime);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player" && !triggerEntered) 
		{
			MadnessEffect._instance.AddMadnessPoints (addedMadnessPoints);
			triggerEntered = true;
		}
	}

	public void Fire()
	{
		// The parent is captured on the first shot, before unparenting, so Reset can reattach it.
		if(parentTrans == null)
			parentTrans = this.transform.parent;

		this.transform.SetParent (parentTrans);
		// Placed at the parent's offset before detaching, so every shot starts from the same spot
		// and then flies in world space.
		this.transform.localPosition = new Vector3 (0f, 1f, 0.8f);
		this.transform.localEulerAngles = new Vector3 (0f, 0f, 0f);
		triggerEntered = false;

		this.gameObject.SetActive (true);
		this.transform.SetParent (null);
		isMoving = true;
		// Refiring restarts the 10-second lifetime.
		if (IsInvoking ("Reset"))
			CancelInvoke ("Reset");
		Invoke ("Reset", resetTime);
	}

	public void Reset()
	{
		isMoving = false;
		this.gameObject.SetActive (false);
		this.transform.SetParent (parentTrans);
		this.transform.localPosition = new Vector3 (0f, 1f, 0.8f);
		this.transform.localEulerAngles = new Vector3 (0f, 0f, 0f);
	}
}
