using UnityEngine;

public class WillardCheckpoint : MonoBehaviour {

	public LevelManager levelManager;
	public WillardAI willardAI;
	public Transform willardDisplacementPoint;
	public WillardController willardController;
	void Start()
	{
		// Checkpoint 1 skips the cutscene and places Willard at the displacement point, calmed and
		// following, with the special attack locked.
		if (levelManager.currentCheckpointId == 1) 
		{
			willardAI.headWatcher.specialAttackIsLocked = true;
			willardController.SkipCutscene ();
			willardAI.transform.position = willardDisplacementPoint.position;
			willardAI.transform.rotation = willardDisplacementPoint.rotation;
			willardAI.gameObject.SetActive (true);
			willardAI.ChangeToCalmed ();
			willardAI.checkpoint = true;
			willardAI.FollowPlayer ();
		} 
		else if (levelManager.currentCheckpointId == 2) 
		{
		}
	}
}
