/*
 * Start registers ShowText and the empty HideText as the sibling UniversalMover's reach and return
 * callbacks, and copies textId and the database choice into it. ShowText fires any Objective here
 * through OnItem, then destroys it so that it fires only once.
 */
using UnityEngine;
using UnityEngine.Events;

public class ModelWithTextController : MonoBehaviour {

	UniversalMover universalMover;
	Objective objective;

	public enum DbType{
		DbItems,
		DbInterface
	}
	public DbType dbType = DbType.DbItems;

	public int textId = -1;

	void Start () {
		universalMover = GetComponent<UniversalMover>();
		
		universalMover.onReachedTarget = ShowText;
		universalMover.onReturn = HideText;

		universalMover.textId = textId;

		if(dbType == DbType.DbItems){
			universalMover.dbItems = true;
		}
		else{
			universalMover.dbItems = false;
		}
	}

	void ShowText(){
		if(GetComponent<Objective>()){
			GetComponent<Objective>().OnItem();
			Destroy(GetComponent<Objective>());
		}
	}

	void HideText(){
	}
}
