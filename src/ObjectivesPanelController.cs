/*
 * Drives the side stories panel: a list of three stories with progress counts, and a detail view
 * of one story's points with name, description, picture and left/right arrows. Each story's
 * progress is a string copied from GameManager with one character per point, where '1' marks a
 * completed point. SetObjectivesPanel opens the list and recomputes which stories are empty.
 * ShowStory then switches to the detail view, where FillStoryFields builds pointIndexes, the
 * positions of completed points that the arrows step through. SaveSideObjective marks a point
 * complete and checks the Steam achievement conditions.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ObjectivesPanelController : MonoBehaviour {
	//REFERENCE
	public static ObjectivesPanelController _instance;

	//PANELS
	[Header("Side Stories - Panels")]
	public GameObject storiesPanel;
	public GameObject storyPanel;
	public Transform pointsParent;

	//TEXTS
	[Header("Stories Panel - UI")]
	public Text story1Name;
	public Text story2Name;
	public Text story3Name;
	public Text story1Points;
	public Text story2Points;
	public Text story3Points;

	//STORY FIELDS
	[Header("Story Panel - UI")]
	public Image storyLogoImage;
	public Text storyNameText;
	public Text pointNameText;
	public Text pointDescriptionText;

	//SPRITES
	[Header("Points Sprites")]
	public Sprite filledStoryPoint;
	public Sprite emptyStoryPoint;
	public Sprite highlightStoryPoint;
	public Sprite selectedStoryPoint;

	[Header("Stories Sprites")]
	public Sprite story1Logo;
	public Sprite story2Logo;
	public Sprite story3Logo;
	public Sprite highlightButton;
	public Sprite normalButton;

	//CURRENT STORY POINT CONTROL
	private int currentStoryId = -1, currentPointId = -1;
	private List<Image> storyPoints = new List<Image>(); //List of points objects
	private Image selectedPointButton; //Selected point completed

	//STORIES BUTTONS LIST
	public List<Image> storiesButtons = new List<Image>();
	public Image currentHighlightedButton;

	//NORMAL STORIES BUTTONS
	public Sprite normalButton1;
	public Sprite normalButton2;
	public Sprite normalButton3;

	//ARROWS
	public GameObject leftArrow;
	public GameObject rightArrow;

	//PANEL CONTROL
	public bool canOpenObjectivesPanel = true;
	bool isStoryPanel = false;
	[HideInInspector]public bool isShowed = false;

	//SIDE OBJECTIVES
	public List<bool> sideObjectivesEmpty = new List<bool>();
	[HideInInspector]
	public string sideObjective_0 = string.Empty, sideObjective_1 = string.Empty, sideObjective_2 = string.Empty;
	/// <summary>
	/// Characters of the open story's progress string, used by ShowStoryPoint to ignore points that
	/// are still '0'.
	/// </summary>
	char[] points;

	//POINTS INDEX ON GAME
	List<int> pointIndexes;

	//PICTURE FIELD
	[Header("Picure Panel")]
	public Image pictureField;
	public List<Sprite> story1Pictures = new List<Sprite>();
	public List<Sprite> story2Pictures = new List<Sprite>();
	public List<Sprite> story3Pictures = new List<Sprite>();

	/// <summary>
	/// GameManager's instance must exist before this runs, and storiesButtons needs at least three
	/// entries. Each normal sprite is read from the button's parent Image, not from the button
	/// itself.
	/// </summary>
	void Start () {
		_instance = this;

		FillSideObjectives ();

		//FILL NORMAL SPRITES ARRAY
		normalButton1 = storiesButtons [0].transform.parent.GetComponent<Image> ().sprite;
		normalButton2 = storiesButtons [1].transform.parent.GetComponent<Image> ().sprite;
		normalButton3 = storiesButtons [2].transform.parent.GetComponent<Image> ().sprite;
	}

	/// <summary>
	/// Empty stories are never highlighted. The highlighted button is remembered so that ShowStory
	/// and closing the panel can reset it to normalButton.
	/// </summary>
	public void HighlightButton(int storyPointId){
		if (!sideObjectivesEmpty [storyPointId]) {
			if (storyPointId == 0) {
				storiesButtons [storyPointId].sprite = normalButton1;
			}
			if (storyPointId == 1) {
				storiesButtons [storyPointId].sprite = normalButton2;
			}
			if (storyPointId == 2) {
				storiesButtons [storyPointId].sprite = normalButton3;
			}
			currentHighlightedButton = storiesButtons [storyPointId];
		}
	}
	public void StopHighlightButton(int storyPointId){
		storiesButtons [storyPointId].sprite = normalButton;
	}

	/// <summary>
	/// Only the filled sprite is swapped, so empty and selected points are left as they are on
	/// hover.
	/// </summary>
	public void HighlightStoryPoint(Image storyPoint){
		if (storyPoint.sprite == filledStoryPoint) {
			storyPoint.sprite = highlightStoryPoint;
		}
	}
	public void StopHighlightStoryPoint(Image storyPoint){
		if (storyPoint.sprite == highlightStoryPoint) {
			storyPoint.sprite = filledStoryPoint;
		}
	}

	/// <summary>
	/// Only completed points can be selected. The previous selection goes back to filled, so at
	/// most one point shows the selected sprite.
	/// </summary>
	public void SelectStoryPoint(Image storyPoint){
		if ((storyPoint.sprite == filledStoryPoint) || (storyPoint.sprite == highlightStoryPoint)) {
			//Restore filled sprite
			if (selectedPointButton != null) {
				selectedPointButton.sprite = filledStoryPoint;
			}

			storyPoint.sprite = selectedStoryPoint;
			selectedPointButton = storyPoint;
		}
	}

	public void ShowStory(int storyID){
		if (!sideObjectivesEmpty [storyID]) {
			if(currentHighlightedButton != null){currentHighlightedButton.sprite = normalButton;}

			currentStoryId = storyID;
			ShowStoryPanel (true, false);
			DisableArrows ();
			FillStoryFields (storyID);
		}
	}

	void DisableArrows(){
		rightArrow.SetActive (false);
		leftArrow.SetActive (false);
	}

	/// <summary>
	/// Split('1').Length - 1 counts the '1' characters; for example, "10110" splits into four
	/// pieces, giving 3, shown as 3/5. A story's name stays "???" until at least one of its points
	/// is done.
	/// </summary>
	void FillStoriesPanel(){
		int completed;
		completed = sideObjective_0.Split ('1').Length-1;
		story1Points.text = completed + "/" + sideObjective_0.Length;
		if(completed != 0){
			story1Name.text = DataContainer._instance.sideObjectivesNames[0];
		}else{
			story1Name.text = "???";
		}

		completed = sideObjective_1.Split ('1').Length-1;
		story2Points.text = completed + "/" + sideObjective_1.Length;
		if(completed != 0){
			story2Name.text = DataContainer._instance.sideObjectivesNames[1];
		}else{
			story2Name.text = "???";
		}

		completed = sideObjective_2.Split ('1').Length-1;
		story3Points.text = completed + "/" + sideObjective_2.Length;
		if(completed != 0){
			story3Name.text = DataContainer._instance.sideObjectivesNames[2];
		}else{
			story3Name.text = "???";
		}
	}

	/// <summary>
	/// Point texts are reset to "???" on every switch, so a story with no completed point shows no
	/// stale title or description.
	/// </summary>
	void ShowStoryPanel(bool showStory, bool showStories){
		pointNameText.text = "???";
		pointDescriptionText.text = "???";

		storiesPanel.SetActive (showStories);
		storyPanel.SetActive (showStory);
		isStoryPanel = showStory;
	}

	void FillStoryFields(int storyID){
		//FILL THE POINTS LIST IF AT FIRST TIME (just 1 time)
		if (storyPoints.Count == 0) {
			for (int i = 0; i < pointsParent.childCount; i++) {
				storyPoints.Add (pointsParent.GetChild(i).GetComponent<Image> ());
			}
		}

		string story = string.Empty;
		//SET LOGO AND DESCRIPTION
		storyNameText.text = DataContainer._instance.sideObjectivesNames[storyID];
		story = GetSideObjective(storyID);

		if (storyID == 0) {//story 1
			storyLogoImage.sprite = story1Logo;
		} else if (storyID == 1) {//story 2
			storyLogoImage.sprite = story2Logo;
		} else if (storyID == 2) {//story 3
			storyLogoImage.sprite = story3Logo;
		}

		//FILL AND SHOW THE POINTS SPRITES
		points = story.ToCharArray ();

		// Every point is first set empty, then '1' points are filled and their positions recorded
		// in ascending order; for example, "01001" gives pointIndexes [1, 4].
		int pos = 0;
		pointIndexes = new List<int> ();
		selectedPointButton = null;
		foreach(char point in story){
			//Set empty sprite
			storyPoints [pos].sprite = emptyStoryPoint;

			//Put current sprite
			if (point == '1') {
				storyPoints [pos].sprite = filledStoryPoint;
				pointIndexes.Add (pos);
			}

			pos++;
		}

		// With no completed point, pointIndexes stays empty, nothing is selected and the arrows
		// stay hidden from ShowStory.
		if (pointIndexes.Count > 0) {
			currentPointId = pointIndexes [0];

			ControlArrows (currentPointId);
			UpdateStoryPointInfo (currentPointId);
		}
	}

	/// <summary>
	/// Ignores the current point and incomplete points. When ControlArrows calls back here with
	/// currentPointId, the first check fails at once, so the calls do not loop.
	/// </summary>
	public void ShowStoryPoint(int pointID){
		if ((pointID != currentPointId) && (points[pointID] != '0')) {
			currentPointId = pointID;

			UpdateStoryPointInfo (currentPointId);

			ControlArrows (currentPointId);
		}
	}

	/// <summary>
	/// Texts come from DataContainer's arrays, not from ObjectivesDB. Each picture list needs an
	/// entry for every point position that can be completed.
	/// </summary>
	void UpdateStoryPointInfo(int pointId){
		pointNameText.text = DataContainer._instance.sideObjectives [currentStoryId, pointId];
		pointDescriptionText.text = DataContainer._instance.sideObjectivesDescs [currentStoryId, pointId];

		if (currentStoryId == 0) {//story 1
			pictureField.sprite = story1Pictures[pointId];
		} else if (currentStoryId == 1) {//story 2
			pictureField.sprite = story2Pictures[pointId];
		} else if (currentStoryId == 2) {//story 3
			pictureField.sprite = story3Pictures[pointId];
		}
	}

	/// <summary>
	/// The parameter shadows the field. Left is hidden on the first completed point and right on
	/// the last; with [1, 4] at point 1, only the right arrow shows.
	/// </summary>
	void ControlArrows(int currentPointId){
		//Control arrows
		if (currentPointId == pointIndexes [0]) {
			leftArrow.SetActive (false);
		} else {
			leftArrow.SetActive (true);
		}
		if (currentPointId == pointIndexes [pointIndexes.Count - 1]) {
			rightArrow.SetActive (false);
		} else {
			rightArrow.SetActive (true);
		}

		//Update sprites
		//NORMAL POINT
		if (selectedPointButton != null) {
			selectedPointButton.sprite = filledStoryPoint;
		}

		storyPoints [currentPointId].sprite = selectedStoryPoint;
		selectedPointButton = storyPoints [currentPointId];

		//Show title
		ShowStoryPoint (currentPointId);
	}

	/// <summary>
	/// Steps to the neighbouring completed point, skipping incomplete ones; with [1, 4], going
	/// right from 1 lands on 4. The index stays in range only because the arrows are hidden at both
	/// ends.
	/// </summary>
	public void ChangeStoryOnArrow(bool leftArrow){
		int index = pointIndexes.IndexOf (currentPointId);

		//LEFT OR RIGHT
		if (leftArrow) {
			index--;
		} else {
			index++;
		}

		currentPointId = pointIndexes [index];

		UpdateStoryPointInfo(currentPointId);
		ControlArrows (currentPointId);
	}

	/// <summary>
	/// From the detail view this returns to the story list. From the list it closes the panel,
	/// unlocks the player and frees the cursor in view item or mover mode.
	/// </summary>
	public void SetBackButtonAction(){
		if (isStoryPanel) {//SHOW THE QUESTIONS PANEL
			ShowStoryPanel (false, true);
		} else {//SHOW THE PAUSE PANEL
			SetObjectivesPanel (false);
			PausePanelController._instance.UnlockPlayer ();

			if (ItemsController._instance.viewItemMode || GameManager._instance.moverMode) {
				Cursor.visible = true;
				Cursor.lockState = CursorLockMode.None;
			}
		}
	}

	/// <summary>
	/// Visibility is set through the CanvasGroup's alpha, interactable and blocksRaycasts, so the
	/// object stays active. The empty flags are recomputed before FillStoriesPanel and before any
	/// highlight check.
	/// </summary>
	public void SetObjectivesPanel(bool showPanel){
		//DEFAULT OPENS THE STORIES LIST
		ShowStoryPanel(false, showPanel);

		//Active - deactive panel
		GetComponent<CanvasGroup> ().interactable = showPanel;
		GetComponent<CanvasGroup> ().blocksRaycasts = showPanel;

		if (showPanel) {
			sideObjectivesEmpty = CheckSideObjectiveIsEmpty ();

			isShowed = true;
			FillStoriesPanel ();

			GetComponent<CanvasGroup> ().alpha = 1;
			GameManager._instance.panelIsOn = true;
		} else {
			if(currentHighlightedButton != null){currentHighlightedButton.sprite = normalButton;}

			GetComponent<CanvasGroup> ().alpha = 0;
			isShowed = false;


			// Closing in view item mode also resumes time and audio and frees the cursor.
			if (ItemsController._instance.viewItemMode) {
				Cursor.lockState = CursorLockMode.None;
				Cursor.visible = true;
				Time.timeScale = 1;
				AudioListener.pause = false;
			}

			GameManager._instance.panelIsOn = false;
		}
	}
		
	//SIDE OBJECTIVES BEHAVIOUR
	public void FillSideObjectives(){
		// SaveSideObjective later replaces these fields, not GameManager's strings.
		sideObjective_0 = GameManager._instance.sideObjective_0;
		sideObjective_1 = GameManager._instance.sideObjective_1;
		sideObjective_2 = GameManager._instance.sideObjective_2;
	}

	/// <summary>
	/// Any id other than 0 or 1 returns the third story's string.
	/// </summary>
	string GetSideObjective(int id){
		if (id == 0) {
			return sideObjective_0;
		} else if (id == 1) {
			return sideObjective_1;
		}

		return sideObjective_2;
	}

	/// <summary>
	/// Any id other than 0 or 1 writes the third story's string.
	/// </summary>
	void SetSideObjective(int id, string objective){
		if (id == 0) {
			sideObjective_0 = objective;
		} else if (id == 1) {
			sideObjective_1 = objective;
		} else {
			sideObjective_2 = objective;
		}
	}

	/// <summary>
	/// Entry i matches story i, which is how HighlightButton and ShowStory index it.
	/// </summary>
	List<bool> CheckSideObjectiveIsEmpty(){
		//Initialize empty (all empty)
		List<bool> sideObjectives = new List<bool> ();
		sideObjectives.Add(CheckEmpty(sideObjective_0));
		sideObjectives.Add(CheckEmpty(sideObjective_1));
		sideObjectives.Add(CheckEmpty(sideObjective_2));

		return sideObjectives;
	}

	/// <summary>
	/// An empty string counts as empty; the scan stops at the first '1'.
	/// </summary>
	bool CheckEmpty(string tmpSideObj){
		char[] points = tmpSideObj.ToCharArray ();
		bool isEmpty = true;

		foreach (char point in points) {
			if (point == '1') {
				isEmpty = false;
				break;
			}
		}

		return isEmpty;
	}

	/// <summary>
	/// Rebuilds the string one character at a time with '1' at objectiveId; for example, "00100"
	/// with objectiveId 0 becomes "10100". An objectiveId outside the string leaves it unchanged,
	/// and the length never changes.
	/// </summary>
	public void SaveSideObjective(int sideObjectiveId, int objectiveId){
		string tmpSideObj = GetSideObjective (sideObjectiveId);
		string str = string.Empty;

		for (int i = 0; i < tmpSideObj.Length; i++) {
			//REPLACE
			if (i == objectiveId) {
				str += "1";
			} else {
				str += tmpSideObj.Substring (i, 1);
			}
		}

		SetSideObjective (sideObjectiveId, str);

		//CHECK STEAM ACHIEVEMENT
		if (str == "11111") {
			SteamAchievements steamAch = new SteamAchievements ();

			if (sideObjectiveId == 0) {
				steamAch.ID = "ach_03";
			} else if (sideObjectiveId == 1) {
				steamAch.ID = "ach_04";
			} else if (sideObjectiveId == 2) {
				steamAch.ID = "ach_05";
			}

			steamAch.UnlockSteamAchievements ();
		}

		CheckAllStories ();
	}

	/// <summary>
	/// Unlocks a further achievement once all three strings are "11111"; this is rechecked after
	/// every save.
	/// </summary>
	void CheckAllStories(){
		if (GetSideObjective (0) == "11111" && GetSideObjective (1) == "11111" && GetSideObjective (2) == "11111") {
			SteamAchievements steamAch = new SteamAchievements ();
			steamAch.ID = "ach_06";

			steamAch.UnlockSteamAchievements ();
		}
	}
}
