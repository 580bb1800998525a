using UnityEngine;
using System.Collections.Generic;


public class WillardController : MonoBehaviour {

	[HeaderAttribute("Skip settings")]
	public CadrsController cadrsController;
	public Transform displacmentPoint;
	public WillardAI willardAI;
	public GameObject activatedObject;
	public List<CutsceneAnimationController> cutsceneAnimationControllers = new List<CutsceneAnimationController>();

	void Start()
	{
		SetActionToSkipController ();
	}

	public void StartRunning()
	{
		willardAI.FollowPlayer ();
	}
	void SetActionToSkipController()
	{
		// SkipCutscene runs whenever cadrsController raises endCutsceneAction. WillardCheckpoint
		// also calls it directly.
		cadrsController.endCutsceneAction += SkipCutscene;
	}

	public void SkipCutscene()
	{
		// Detached first so the world position and rotation set next are not tied to the old
		// parent.
		this.transform.parent = null;
		this.transform.position = displacmentPoint.position;
		this.transform.rotation = displacmentPoint.rotation;
		foreach (CutsceneAnimationController cac in cutsceneAnimationControllers)
		{
			// Null entries in the list are skipped.
			if(cac != null)
				cac.StopInvoking ();
		}
		cadrsController.StopInvoking ();
		willardAI.SetAnimation ("SetRun");
		willardAI.FollowPlayer ();
		activatedObject.SetActive (true);
	}
}
