using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

//! Script to control the items that the player can have
/*! 
*This script depends from Item script
*
*This script manages to move items, inspect, rotate and check if the player
*is doing any action with the item and if he reaches actual item. 
*/
public class ItemsController : MonoBehaviour {
	//! Action to do when the player release the item, used when the items only can release using other items
	public UnityAction putDownAction;
	//! Instance of the class
	public static ItemsController _instance;
	//! Actual state of the Text Item panel
	public ElementsCurrentPanel elementsCurrentPanel;
	//! Actual state of the Button Item panel
	public CurrentButtons currentButtons;
	//! Script that control the raycast of items
	public ItemsRay itemsRay;
	//! The camera that use this script
	public Camera mainCam;
	//! The item that the player has
	public GameObject currentItem;
	//! Constant distance from screen
	private float distanceFromScreen = 1.2f;
	//! Constant saved position
	private Vector3 savedPosition = Vector3.zero;
	//! Constant saved rotation
	private Quaternion savedRotation;
	//! Boolean if actual item its viewing in hand
	[HideInInspector]
	public bool viewItemMode;
	//! Boolean if actual item is moving 
	[HideInInspector]
	public bool zoomIn;
	//! Lerp start time
	private float timeStartedLerping;
	//! Lerp start time for the previous item
	private float timeStartedLerping1;
	//! Variable of the target position
	private Vector3 targetPosition;
	//! Variable of the target rotation
	private Quaternion targetRotation;
	//! Variable of the target position to put down mask
	private Vector3 targetPosition1;
	//! Variable of the target rotation to put down mask
	private Quaternion targetRotation1;
	//! Constant time that takes the lerp to move
	private float timeTakenDuringLerp = 15f;
	//! Constant time that takes the lerp to move (for the previous item)
	private float timeTakenDuringLerp1 = 15f;
	//! Boolean to check if you are going to put the actual item on your pockets
	private bool takeItem;
	//! Script of current item
	[HideInInspector]
	public Item currentItemScript;
	//! Boolean to check if the text is showing
	private bool textIsShowing;
	//! Constant number of the current layer of the items
	private int currentItemLayer = 9;
	//! Constant speed of the item
	private float speed = 5f;
	//! Constant end of the lerp moving
	private float endPer = 0.07f;
	//! Constant end of the lerp moving (for the previous item)
	private float endPer1 = 0.07f;
	//! Script that control where you look
	public RayController rayController;
	//! Boolean to check if you can put down an item
	[HideInInspector]
	public bool canPutDownItem = true;
	//! Bounds of the actual item, used to know if you can spin the item
	private Bounds bounds;
	//! Boolean that check if you are holding the button to spin the item
	private bool hold;
	//! Pivot that indicates how the item should spin
	public Transform pivot;
	//! Auxiliary object to move, spin and lerp
	public GameObject previousItem;
	//! Boolean that check if the previous item is zooming in and out
	private bool previousZoom;
	//! Script that controls the item selected is a card or not
	[HideInInspector]
	public CardItemController cardController;
	//! Boolean that check if you are releasing the item
	private bool putdown2;
	//! Lerp start time when you are releasing that item
	private float timeStartedLerping2;
	//! The item that the player release
	private GameObject currentItem2;
	//! Variable of the target position when you release the item
	private Vector3 targetPosition2;
	//! Variable of the target rotation when you release the item
	private Quaternion targetRotation2;
	//! Boolean to check if the actual item is a mask or not
	private bool isMask;
	//! Script of the actual item if is a mask
	private IsMask maskScript;
	//! Boolean to block the cursor
	private bool cursorBlock;
	//! Multiplier that inverts the vertical rotation of the item
	private int invertY = 1;
	//! Multiplier that inverts the horizontal rotation of the item
	private int invertX = 1;
	//! Boolean that know if the current item is an eye mask
	private bool eyeMask = true;
	//! Boolean to check if the mask is going to be destroyed
	private bool destroyMask;
	//! Boolean to check if there is a plot with the item
	[HideInInspector]
	public bool playPlot;
	//! Audio played when you put on your pockets the current item
	public AudioSource audioSource;
	//! Property of Saved Position
	public Vector3 SavedPosition {
		set {
			savedPosition = value;
		}
	}
	//! Property of Saved Rotation
	public Quaternion SavedRotation {
		set {
			savedRotation = value;
		}
	}
	//! Property of the distanceFromScreen
	public float SetDistanceFromScreen{
		set {
			distanceFromScreen = value;
		}
	}
	//! Property of the current item layer
	public int CurrentItemLayer {
		get{
			return currentItemLayer;
		}
	}
	//! Action for when the player pick up or put down any item
	[HideInInspector]
	public UnityAction setItemAction;
	//! Boolean if audio is played
	private bool playedAudio;
	//! Text collider to zoom of the current item
	private Collider textCollider;
	//! Camera transform
	private Transform itemsCamera;
	//! Boolean when you hide the text of an item
	private bool hiddenText;
	//! Boolean that indicates if can detect text
	private bool detectText;
	//! Boolean that indicates if text already showing
	private bool showed;
	//! Mask to detect items text
	public LayerMask mask;
	//! Boolean that indicates if the items can spin
	public bool canRotate=true;

	// Use this for initialization
	//! Initilization of instance
    void Start () {
        _instance = this;
        itemsCamera = itemsRay.mainCam.transform;
	}

	//! Function that is executed every frame
	/*!
	* Checks if there are animations playing
	* and if not the buttons to interact with the items
	*/
	void FixedUpdate()
	{
		//Items zoom in zoom out actions
		if (zoomIn) {
			// Progress is measured from the moment the lerp was restarted, so every caller that
			// sets zoomIn also resets timeStartedLerping. With timeTakenDuringLerp 15,
			// percentageComplete reaches endPer 0.07 after about 1.05 seconds.
			float timeSinceStarted = Time.time - timeStartedLerping;
			float percentageComplete = timeSinceStarted / timeTakenDuringLerp;
			//FOV takes item
			if (takeItem) {
				// While the item is being taken, the target is recomputed each step from a point
				// below the bottom right of the screen, so it follows the camera as the player
				// turns.
				targetPosition = mainCam.ScreenToWorldPoint (new Vector3 (Screen.width, -Screen.height, 1f));
			} 
			if (currentItem != null) {
				// The lerp starts from the current position every step and its factor grows by
				// speed, so the motion eases out. At 0.07 complete the factor is 0.35, which is
				// short of 1, and the item may not reach the target exactly.
				currentItem.transform.position = Vector3.Lerp (currentItem.transform.position, targetPosition, percentageComplete * speed);
				currentItem.transform.rotation = Quaternion.Lerp (currentItem.transform.rotation, targetRotation, percentageComplete * speed);
			}
			// This check runs slightly before the end check. At 0.05 the cursor unlocks for
			// inspection, or the put-down sound plays once, before zoomIn is cleared.
			if (percentageComplete >= endPer-0.02)
			{	
				if (!cursorBlock && viewItemMode) {
					CursorController._instance.UnlockCursor (true);
					cursorBlock = true;
					StartDetectingText ();
				} else if(!viewItemMode && !playedAudio){
					PlayPickUpOrPutDownAudio (false);
					playedAudio = true;	
				}
			}

			//When the system detect that the item has ended his lerping
			if (percentageComplete >= endPer) {
				// These flags are reset here so the one-shot actions above can run again on the
				// next lerp.
				playedAudio = false;
				zoomIn = false;
				cursorBlock = false;
				// Masks use a two-stage sequence. The first lerp end sets destroyMask and restarts
				// the lerp through isMask, and the second end destroys the object.
				if (currentItemScript.GetMask) {
					if (viewItemMode) {
						itemsRay.enabled = true;
					} else {
						PausePanelController._instance.canOpenPausePanel = true;
						ObjectivesPanelController._instance.canOpenObjectivesPanel = true;
					}
					if (destroyMask){
						currentItemScript.GetMask = null;
						currentItemScript.PutDownItem ();
						Destroy (currentItem);
						destroyMask = false;
					}
					if (isMask) {
						// For a mask that is not worn, the target moves to half a unit in front of
						// the screen centre. A worn mask keeps its previous target.
						if (maskScript.type != IsMask.Type.wear) {
							targetPosition = mainCam.ScreenToWorldPoint (new Vector3 (Screen.width / 2, Screen.height / 2, 0.5f));
						}
						timeStartedLerping = Time.time;
						zoomIn = true;
						isMask = false;
						destroyMask = true;
					}
				}
				//If there not is a item in the inspector view
				else if (!viewItemMode) {
					// Layer 8 is where the children go when the item leaves the inspect view.
					// currentItemLayer, 9, is used while the item is held.
					ChangeLayer (8, currentItemScript);
					//Enter the item in the inventory and destroy the object in the game
					if (takeItem) {
						if (currentItemScript.plot != null && !isMask) {
							currentItemScript.plot.OnItem ();
						}
						// currentItem is set to null after Destroy, so the collider re-enable
						// further down is skipped for an item that was taken.
						zoomIn = false;
						PlayTakedAudio ();
						Destroy (currentItem);
						currentItem = null;
						takeItem = false;
					}
					//Enable the physics and the gravity in the parent rigigbody if the item is child of another item
					if (currentItemScript.parentRigidbody != null) {
						// The parent body was made kinematic and weightless in SetItem while the
						// child was held. Physics is restored here only once the child has
						// settled.
						currentItemScript.parentRigidbody.isKinematic = false;
						currentItemScript.parentRigidbody.useGravity = true;
					}
					//Unlock the player actions
					PausePanelController._instance.canOpenPausePanel = true;
					ObjectivesPanelController._instance.canOpenObjectivesPanel = true;
					if (currentItem != null) {
						currentItem.GetComponent<Collider>().enabled = true;
					}
				} else {
					//Active the collider of the item and eneable the layer to check the item texts
					itemsRay.enabled = true;
				}
				//Activate the item collider of the item inspected of the card
				if (cardController != null) {
					// The card controller is used for one pickup only and is cleared after its
					// collider is restored.
					cardController.ActiveCollider ();
					cardController = null;
				}
			}
		}

		//Zoom in zoom out to the item player released
		if (previousZoom) {
			float timeSinceStarted = Time.time - timeStartedLerping1;
			float percentageComplete = timeSinceStarted / timeTakenDuringLerp1;
			// This is a separate lerp for the item being put off, so it can settle while
			// currentItem is already null. The factor of 5 matches the default speed.
			previousItem.transform.position = Vector3.Lerp(previousItem.transform.position, targetPosition1, percentageComplete*5f);
			previousItem.transform.rotation = Quaternion.Lerp(previousItem.transform.rotation, targetRotation1, percentageComplete*5f);
			//When the system detect that the item has ended his lerping
			if(percentageComplete >= endPer1)
			{
				previousZoom = false;
				if(!viewItemMode)
				{
					ChangeLayer(8, currentItemScript);
					//Enter the item in the inventory and destroy the object in the game
					if(takeItem){
						// currentItem is null after PutOff, so this Destroy receives null.
						// previousItem is dropped here.
						Destroy(currentItem);
						zoomIn = false;
						previousItem = null;
						takeItem = false;
					}
					//Unlock the player actions
					PausePanelController._instance.canOpenPausePanel = true;
					ObjectivesPanelController._instance.canOpenObjectivesPanel = true;
				}
				else {
					//Enable the item collider
					previousItem.GetComponent<Collider>().enabled = true;
				}
			}
		}
	}

	//! Function that can play audio to tell when you take the item
	private void PlayTakedAudio(){
		if (currentItemScript != null) {
			// The clip is looked up under Resources by item id. Items without a clip stay silent.
			AudioClip audioClip = Resources.Load ("Audio_TakedItems/"+currentItemScript.id, typeof(AudioClip)) as AudioClip;
			if(audioClip != null && audioSource != null){
				audioSource.PlayOneShot (audioClip, 1f);
			}
		}
	}

	//! Function that plays if the audio to pick up and to put down
	/*!
	 * @param pickUp action to differentiate if it is a pick up or a put down
	 */
	private void PlayPickUpOrPutDownAudio(bool pickUp){
		if (currentItemScript != null) {
			AudioClip audioClip = null;
			if (pickUp) {
				audioClip = Resources.Load ("Audio_PickUp/" + currentItemScript.id, typeof(AudioClip)) as AudioClip;
			} else {
				audioClip = Resources.Load ("Audio_PutDown/" + currentItemScript.id, typeof(AudioClip)) as AudioClip;
			}

			if(audioClip != null && audioSource != null){
				audioSource.PlayOneShot (audioClip, 1f);
			}
		}
	}

	//! Escape or space key action, check the system to know when the player put down the item
	private void EscapeOrSpaceAction()
	{
		if (canPutDownItem && !ObjectivesPanelController._instance.isShowed) {
			// A one-shot override is consumed on the first press, and later presses fall back to
			// the default put-down.
			if (putDownAction == null) {
				if (currentItemScript.GetTelephone) {
					Telephone._instance.PutDown ();
				} else {
					PutDownItem ();
				}
			} else {
				putDownAction.Invoke ();
				putDownAction = null;
			}
		}
	}

	//! Function that is executed every frame
	/*!
	* Checks if there are pressed items interaction keys 
	* and manage to check all the items properties
	*/
	void Update () {
		DetectText ();
		//If you are in view item mode
		if(viewItemMode)
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				// When the objectives panel is open, Escape closes it instead of putting the item
				// down.
				if(ObjectivesPanelController._instance.isShowed){
					ObjectivesPanelController._instance.SetObjectivesPanel (false);
				}else{
					EscapeOrSpaceAction();
				}
			}
			else if (SmartFPController.SmartInputManager.putDownAction)
			{
				EscapeOrSpaceAction();
			}
			//If the player wants to take the current item or to dress a mask
			if (SmartFPController.SmartInputManager.takeAction & canPutDownItem) {
				if (currentItemScript.toTake) {
					TakeItem ();
				}
				// This check uses currentItem, which TakeItem above does not clear, so a take and
				// a mask dress can both run on the same press.
				if (currentItem.GetComponent<IsMask> ()) {
					if (maskScript.type == IsMask.Type.wear) {
						if (currentItemScript.connectedItemPart.opened) {
							PutMask ();
						}
					} else {
						PutMask ();
					}
				}
				if (currentItemScript.GetTelephone && currentItemScript.GetTelephone.isRinging) {
					Telephone._instance.PickUp ();
				} 
			}
			//If the player hold the right mouse button to spin the item
			if (Input.GetMouseButton(1) && !textIsShowing && canRotate)
			{
				//Check if the item has bounds to spin the item
				Vector3 bSize = bounds.size;
				// A zero-size bounds means SetItem found no collider extent, and rotation is
				// skipped then. It is also blocked while the item is still lerping into place.
				if (bSize.magnitude > 0f && !zoomIn) {
					// Mouse movement on each axis, scaled and inverted if configured
					float mouseY =  Input.GetAxis("Mouse Y") * 10.0f * invertY;
					float mouseX =  Input.GetAxis("Mouse X") * 10.0f*invertX;
					hold = true;
					// The rotation axes are the camera's up and right directions; RotateAround uses
					// only the axis direction.
					Vector3 up = new Vector3(0.0f, 1.0f, 0.0f); //Works only with X axis
					Vector3 upAxis = mainCam.transform.TransformDirection(up);
					Vector3 right = new Vector3(1.0f, 0.0f,0.0f); //Works only with X axis
					Vector3 rightAxis = mainCam.transform.TransformDirection(right);
					// The per-item directionX and directionY act as multipliers that can disable
					// or flip each spin axis.
					currentItem.transform.RotateAround(pivot.position,upAxis,currentItemScript.directionX*mouseX);
					currentItem.transform.RotateAround(pivot.position,rightAxis,currentItemScript. directionY*mouseY);
					CursorController._instance.HideInventoryCursor();

				}
			}
			// The inventory cursor comes back only if a drag actually hid it.
			if (Input.GetMouseButtonUp (1) && hold) {
				CursorController._instance.ShowInventoryCursor();
				hold = false;
			}
		}
	}

	//! Function to take the item that you are seeing in the inspector view
	public void TakeItem()
	{
		StopDetectingText ();
		ItemPanelContoller._instance.SetShowing (false);
		ItemPanelContoller._instance.HidePanel ();
		currentItemScript.PutDownItem ();
		takeItem = true;
		viewItemMode = false;
		// The distance here is distanceFromScreen, but FixedUpdate recomputes this target with
		// depth 1 on every step while takeItem is set.
		targetPosition = mainCam.ScreenToWorldPoint (new Vector3 (Screen.width, -Screen.height, distanceFromScreen));
		// An id of -1 marks an item that is not stored in the inventory, though its grid entry is
		// still created.
		if (currentItemScript.id != -1) {
			ItemsDB._instance.AddItem (currentItemScript.id);
		}
		ItemPanelContoller._instance.ShowItemGridOnTime ();
		ItemPanelContoller._instance.InstantinateTakedItem (currentItemScript.id);
		UnsetView ();
		// The collider stays off so the item cannot be hit again during the flight out of view.
		currentItem.GetComponent<Collider>().enabled = false;
		timeStartedLerping = Time.time;
		zoomIn = true;
		if (WatcherController._instance != null) {
			WatcherController._instance.CatchWhenTakedItem ();
		}
	}

	//! Function to unset the item view
	private void UnsetView()
	{
		itemsRay.enabled = false;
		CameraControll._instance.EndSepiaEffect ();
		// Clearing the pivot makes SetItem fall back to the item's own transform the next time.
		pivot = null;
		UnlockPlayerActions ();
	}

	//! Function to set that the current item is a eye mask and the player is dressed
	private void UnsetDarkness()
	{
		EyeMaskController._instance.ActiveMaskEffect ();
		EyeMaskController._instance.ActiveMaskController ();
		UnsetView ();
		// The lerp speed and end point are reset to the defaults for the next pickup, with endPer
		// shortened to 0.05.
		speed = 5;
		endPer = 0.05f;
		CursorController._instance.EnabledCursor(true);
		BlackScreen._instance.Fade (1f, 0f);
		if (currentItemScript.plot != null) {
			currentItemScript.plot.OnItem ();
		}
		PausePanelController._instance.canOpenPausePanel = true;
		ItemPanelContoller._instance.ShowItemGridOnTime ();
	}

	//! Function to put down the item on the desk
	public void PutDownItem()
	{	
		if(EyeMaskController._instance !=null){
			if(EyeMaskController._instance.dressed){
				EyeMaskController._instance.SetCameraMaskFOV ();
			}
		}
		StopDetectingText ();
		currentItemScript.EnableItemParts (false);
		itemsRay.enabled = false;
		CameraControll._instance.EndSepiaEffect ();
		rayController.blockadeChangeCursor = true;
		ItemPanelContoller._instance.EnableItemTextPanel (false);
		takeItem = false;
		timeStartedLerping = Time.time;
		zoomIn = true;
		textIsShowing = false;
		ItemPanelContoller._instance.HidePanel ();
		ItemPanelContoller._instance.ShowItemGridOnTime ();
		// The saved pose must be set by the picker before SetItem, or the item returns to the
		// origin with an unset rotation.
		targetPosition = savedPosition;
		targetRotation = savedRotation;
        // Items that are masks or takeable skip the item's own put-down here. TakeItem and the
        // mask path call it themselves.
        if (!currentItem.GetComponent<IsMask>() && !currentItemScript.toTake)
        {
            currentItemScript.PutDownItem();
        }
		viewItemMode = false;
		pivot = null;
		// For mask items the plot fires on a different path, so it is skipped here.
		if (currentItemScript.plot != null && currentItemScript.GetMask==null) {
			currentItemScript.plot.OnItem ();
		}
		ItemPanelContoller._instance.SetShowing (false);
		if (currentItem.GetComponent<IsMask> ()) {
			currentItem.GetComponent<Collider> ().enabled = true;
			currentItem.layer = 8;
		}
		if (WatcherController._instance != null) {
			WatcherController._instance.CanCatchWhenPutDownItem ();
		}
		UnlockPlayerActions();
	}

	//! Function to set the current item when the player takes that item
	/*!
	* @param item A gameObject that have the item selected
	*/
	public void SetItem(GameObject item)
	{
		// The invert flags are read again on every pickup, so a setting changed in options applies
		// to the next item.
		if(DataContainer._instance.InvertYAxis){
			invertY = -1;
		}else{
			invertY = 1;
		}
		if (DataContainer._instance.InvertXAxis) {
			invertX = -1;
		} else {
			invertX = 1;
		}

		if (WatcherController._instance != null) {
			WatcherController._instance.CanCatchWhenPickUpItem ();
		}
		PausePanelController._instance.canOpenPausePanel = false;
		ObjectivesPanelController._instance.canOpenObjectivesPanel = false;
		currentItem = item;
		currentItemScript = item.GetComponent<Item>();
		PlayPickUpOrPutDownAudio (true);
		currentItemScript.EnableItemParts (true);
		if (currentItemScript.parentRigidbody != null) {
			currentItemScript.parentRigidbody.isKinematic = true;
			currentItemScript.parentRigidbody.useGravity = false;
		}
		if (currentItemScript.toUse) {
			elementsCurrentPanel = ElementsCurrentPanel.use;
		} else if (currentItemScript.haveText) {
			// This indexes ItemsTexts directly, so an item with haveText needs an entry for its id
			// or a KeyNotFoundException is thrown.
			ItemPanelContoller._instance.SetText (DataContainer._instance.ItemsTexts[currentItemScript.id]);
			elementsCurrentPanel = ElementsCurrentPanel.hold;
		} else {
			elementsCurrentPanel = ElementsCurrentPanel.hold;
		}
		// The button layout has three branches: a plain item, which is single or couple depending
		// on whether it can be taken; a telephone, ringing or idle; or a mask.
		if (!currentItemScript.GetMask && !currentItemScript.GetTelephone) {
			if (currentItemScript.toTake) {
				currentButtons = CurrentButtons.couple;
			} else {
				currentButtons = CurrentButtons.single;
			}
		}else if (currentItemScript.GetTelephone) {
			if (currentItemScript.GetTelephone.isRinging) {
				elementsCurrentPanel = ElementsCurrentPanel.use;
				currentButtons = CurrentButtons.pickUp;
			} else {
				elementsCurrentPanel = ElementsCurrentPanel.hold;
				currentButtons = CurrentButtons.putDownTelephone;
			}
		} else {
			maskScript = currentItemScript.GetMask;
			currentButtons = CurrentButtons.toDress;
		}
		if (currentItemScript.connectedItemPart != null) {
			currentItemScript.connectedItemPart.ChangePanels ();
		}
		viewItemMode = true;
		ChangeLayer (currentItemLayer, currentItemScript);
		// Bounds are read before the collider is disabled below, since a disabled collider reports
		// empty bounds.
		bounds = currentItem.GetComponent<Collider> ().bounds;
		rayController.enabled = false;
		MoveItemToCenter ();
		CameraControll._instance.StartSepiaEffect ();
		currentItem.GetComponent<Collider>().enabled = false;
		CursorController._instance.SetNormalCursor ();
		// A pivot set by the caller before SetItem is kept, and otherwise the item spins around
		// itself.
		if (pivot == null) {
			pivot = currentItem.transform;
		}
		if (currentItemScript.playPlot) {
			Plot plotScript = currentItemScript.plot;
			// The first time a plot is reached, put-down is blocked for unlockTime seconds, and
			// then ChangeButtonsAndPanels restores it.
			if (!GameManager._instance.ReachedPlot (currentItemScript.plot.id)) {
				plotScript.OnItem ();
				playPlot = true;
				Invoke ("ChangeButtonsAndPanels", plotScript.unlockTime);
				canPutDownItem = false;
				ItemPanelContoller._instance.EnebledItemPanel (true);
			} else {
				ChangeButtonsAndPanels ();
			}
		} else {
			ChangeButtonsAndPanels ();
		}

		// Listeners run last, after the item state and panels are set.
		if (setItemAction != null) {
			setItemAction.Invoke ();
		}
	}

	//! Function to change the item panel 
	private void ChangeButtonsAndPanels(){
		ItemPanelContoller._instance.ChangeButtons ();
		ItemPanelContoller._instance.HideItemGrid ();
		ItemPanelContoller._instance.ChangePanels ();
		ItemPanelContoller._instance.ShowPanel ();
		ItemPanelContoller._instance.SetShowing (true);
		// This re-enables put-down after a delayed plot unlock.
		if (!canPutDownItem) {
			canPutDownItem = true;
		}
		playPlot = false;
	}

	//! Function to move the item to the center of the player
	public void MoveItemToCenter()
	{	
		Vector3 forward = mainCam.transform.forward;
		// addedRotation is applied in the camera-facing frame, so each item can face the player at
		// its preferred angle.
		targetRotation = Quaternion.LookRotation (forward) * Quaternion.Euler (currentItemScript.addedRotation.x, currentItemScript.addedRotation.y, currentItemScript.addedRotation.z);
		targetPosition = mainCam.ScreenToWorldPoint (new Vector3 (Screen.width / 2, Screen.height / 2, distanceFromScreen));
		timeStartedLerping = Time.time;
		zoomIn = true;
	}

	//! Function to change the item used to mask animations
	/*!
	* @param _distanceFromScreen the distance from the item to the player
	* */
	public void MoveItemToCenter(float _distanceFromScreen, Vector3 addedRotation)
	{	
		Vector3 forward = mainCam.transform.forward;
		targetRotation = Quaternion.LookRotation (forward) * Quaternion.Euler (addedRotation.x, addedRotation.y, addedRotation.z);
		targetPosition = mainCam.ScreenToWorldPoint (new Vector3 (Screen.width / 2, Screen.height / 2, _distanceFromScreen));
		timeStartedLerping = Time.time;
		zoomIn = true;
	}

	//! Function to put off the item part
	public void PutOff(ItemPart itemPart){
		currentItemScript.RemoveItemPart (itemPart);
		pivot = null;
		takeItem = false;
		timeStartedLerping1 = Time.time;
		zoomIn = true;
		textIsShowing = false;
		targetPosition1 = savedPosition;
		targetRotation1 = savedRotation;
		currentItemScript.PutDownItem ();
		// The item goes back to layer 0 and its collider is re-enabled so it can be picked up
		// again from the scene.
		ChangeLayer(0, currentItem.GetComponent<Item>());
		currentItem.GetComponent<Collider> ().enabled = true;
		previousItem = currentItem;
		currentItem = null;
		// zoomIn is set and then cleared again, so only the previousZoom lerp runs for this item.
		zoomIn = false;
		previousZoom = true;
		viewItemMode = true;
	}

	//! Function to change the layer of the item
	private void ChangeLayer(int _layer, Item _currentItemScript){
		List<GameObject> childsOfItem = _currentItemScript.children;
		foreach (GameObject child in childsOfItem) {
			// Destroyed children leave null entries in the list, and they are skipped.
			if(child != null){
				child.layer = _layer;
			}
		}
	}

	//! Black screen when you going to dress an eye mask
	private void SetDarkness()
	{
		BlackScreen._instance.Fade (1f, 1f);
	}

	//! Item to put a mask
	public void PutMask(){
		StopDetectingText ();
		CursorController._instance.LockCursor ();
		ItemPanelContoller._instance.SetShowing (false);
		ItemPanelContoller._instance.HidePanel ();
		viewItemMode = false;
		if (maskScript.type == IsMask.Type.eyeMask || maskScript.type == IsMask.Type.terrorMask) {
			if(EyeMaskController._instance !=null){
				if(currentItem.GetComponent<IsMask> ().type == IsMask.Type.eyeMask){
					eyeMask = true;
				}else{
					eyeMask = false;
				}
				EyeMaskController._instance.eyeMask = eyeMask;
				EyeMaskController._instance.PutOnMask();
				EyeMaskController._instance.owned = true;
			}
		}
		CameraControll._instance.EndSepiaEffect ();
		BlackScreen._instance.Fade (2f, 1f);
		// The 0.8 second delay lets the fade to black finish before the mask object is destroyed
		// and the arm animation starts.
		Invoke ("EndWearingMask", 0.8f);
	}

	//! Function to end the watch mask
	void EndWearingMask(){
		// A mask may already have been destroyed by the lerp path, so currentItem is checked
		// first.
		if (currentItem != null && currentItemScript.activatedObject != null) {
			currentItemScript.activatedObject.SetActive (true);
		}
		if (maskScript.type == IsMask.Type.watchMask) {
			ItemsDB._instance.AddCollectedItem (currentItemScript.id);
			ArmsController._instance.PlayWatchMask (UnlockPlayerActions, false);
		} else if(maskScript.type == IsMask.Type.eyeMask || maskScript.type == IsMask.Type.terrorMask){
			// The delegates are combined so the mask effect starts only when the arm animation
			// calls back.
			UnityAction unityAction = UnlockPlayerActions;
			unityAction += EyeMaskController._instance.ActiveMaskEffect;
			unityAction += EyeMaskController._instance.ActiveMaskController;
			ArmsController._instance.PlayWatchMask(unityAction, true);
		}else if (maskScript.type == IsMask.Type.wear){
			ItemsDB._instance.AddCollectedItem (currentItemScript.id);
			ArmsController._instance.PlayWatchCloth (UnlockPlayerActions);
			if(currentItemScript.plot != null){
				currentItemScript.plot.SetPlot (false);
			}
		}
		if (currentItem != null) {
			Destroy (currentItem);
		}
		BlackScreen._instance.Fade (2f, 0f);
	}

	//! Function to set the default player configuration when the current item animation has ended
	void UnlockPlayerActions(){
		CursorController._instance.LockCursor ();
		CursorController._instance.EnabledCursor (true);
		CameraControll._instance.EnabledFPC (true);
		CameraControll._instance.EnabledCameraLooking (true);
		rayController.enabled = true;
	}

	//! Function that is always detecting items if it has text to show in the inspector view
	private void DetectText()
	{	
		if (detectText) {
			// The ray is aimed straight at the text collider, so any other collider in the mask
			// that lies in front of it blocks reading.
			Vector3 directionForward = textCollider.transform.position - itemsCamera.position;
			RaycastHit hit;
			if (Physics.Raycast (itemsCamera.position, directionForward, out hit, 7f, mask)) {
				if (hit.collider == textCollider) {
                    // An empty item_text disables the read toggle, but the panel still switches on
                    // the first hit.
                    if (SmartFPController.SmartInputManager.readAction && !zoomIn && currentItemScript.item_text != string.Empty && !previousZoom){
						hiddenText = !hiddenText;
						showed = false;
					}
					// showed limits panel updates to once per change of hit target rather than
					// once per frame.
					if (!showed) {
						ItemPanelContoller._instance.EnableItemTextPanel (!hiddenText);
						if (hiddenText) {
							elementsCurrentPanel = ElementsCurrentPanel.read;
						} else {
							elementsCurrentPanel = ElementsCurrentPanel.readView;
						}
						// Panels are left untouched while a plot lock holds the panels set in
						// SetItem.
						if (canPutDownItem) {
							ItemPanelContoller._instance.ChangePanels ();  
							ItemPanelContoller._instance.SetShowing (true);
						}
						showed = true;
					}
				} else if (hit.collider != textCollider && showed) {
					ItemPanelContoller._instance.EnableItemTextPanel (false);
					elementsCurrentPanel = ElementsCurrentPanel.hold;
					if (canPutDownItem) {
						ItemPanelContoller._instance.ChangePanels ();
						ItemPanelContoller._instance.SetShowing (true);
					}
					showed = false;
				}
			}
		}
	}

	//! Function to start checking if the text is detecting
	public void StartDetectingText()
	{	
		// Items without a text collider never start detection.
		if (currentItemScript.itemTextCollider != null) {
			textCollider = currentItemScript.itemTextCollider;
			showed = false;
			hiddenText = false;
			detectText = true;
		}
	}

	//! Function to stop checking the text
	public void StopDetectingText()
	{	
		detectText = false;
		ItemPanelContoller._instance.EnableItemTextPanel (false);
	}

	//! Actual status of the text item panel
	public enum ElementsCurrentPanel
	{
		hold,
		read,
		use,
		readView,
		toDress,
	}

	//! Actual status of the button item panel
	public enum CurrentButtons
	{
		single,
		couple,
		toDress,
		pickUp,
		putDownTelephone,
	}
}
