using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Menu list of the three side stories; each story's progress string holds one character per
/// objective, and a '1' marks a found one.
/// </summary>
public class SideObjectivesInMenuController : MonoBehaviour {
	public AudioSource enviroAudioSource;

	[Header("Points")]
	public Text story1Points;

	public Text story2Points;
	public Text story3Points;

	[Header("Names")]
	public Text story1Name;

	public Text story2Name;
	public Text story3Name;

	[Header("Buttons")]
	public Button story1Button;

	public Button story2Button;
	public Button story3Button;

	[Header("Movie")]
	public RawImage videoRawImage;
	public AudioSource movieAudioSource;

	public AudioClip story1MovieAudio;
	public AudioClip story2MovieAudio;
	public AudioClip story3MovieAudio;

	public MovieTexture story1Movie;
	public MovieTexture story2Movie;
	public MovieTexture story3Movie;

	[Header("Black Screen & Movie")]
	public CanvasGroup blackScreen;

	private UnityEngine.Events.UnityAction fadeEndAction;

	private bool fading;
	private bool videoIsPlaying;
	private bool muteVideoAudio;
	private float targetAlpha;
	private float targetAudio;
	private float targetVideoAudio;

	private MovieTexture currentMovieTexture;
	private AudioClip currentAudioClip;

	private int vsyncprevious;

	[Header("Text display")]
	public Text dialogText;

	public TextAsset story1XML;
	public TextAsset story2XML;
	public TextAsset story3XML;

	private int textId;
	private List<string> texts;
	private List<float> times;

	/// <summary>
	/// Defaults used when there is no save or the save holds fewer stories: five objectives, none
	/// found.
	/// </summary>
	private string sideObjective_0 = "00000";
	private string sideObjective_1 = "00000";
	private string sideObjective_2 = "00000";

	private int savedTargetFramerate = -1;
	private void OnEnable() {
		FillFileds();
	}
	private void FillFileds() {
		GetSideStories();
		if(DataContainer._instance != null) {
			FillStoriesPanel();
		}
	}
	private void FillStoriesPanel() {
		// Counting '1's by splitting: "10110" splits into four pieces, so 4 - 1 = 3 found, shown
		// as "3/5".
		int countOfPoints = sideObjective_0.Split(new char[] { '1' }).Length - 1;
		story1Points.text = countOfPoints + "/" + sideObjective_0.Length;
		// The story name stays hidden as "???" until at least one of its objectives is found.
		if(countOfPoints != 0) {
			story1Name.text = DataContainer._instance.sideObjectivesNames[0];
		} else {
			story1Name.text = "???";
		}
		CheckStories(countOfPoints, 1);

		countOfPoints = sideObjective_1.Split(new char[] { '1' }).Length - 1;
		story2Points.text = countOfPoints + "/" + sideObjective_1.Length;
		if(countOfPoints != 0) {
			story2Name.text = DataContainer._instance.sideObjectivesNames[1];
		} else {
			story2Name.text = "???";
		}
		CheckStories(countOfPoints, 2);

		countOfPoints = sideObjective_2.Split(new char[] { '1' }).Length - 1;
		story3Points.text = countOfPoints + "/" + sideObjective_2.Length;
		if(countOfPoints != 0) {
			story3Name.text = DataContainer._instance.sideObjectivesNames[2];
		} else {
			story3Name.text = "???";
		}
		CheckStories(countOfPoints, 3);
	}
	private void GetSideStories() {
		GameSave gameSave = new GameSave();
		if(gameSave.FileExsist()) {
			GameSaveFile gameSaveFile = gameSave.Load();
			if(gameSaveFile.SideObjectives != null) {
				// Each story is read only if the save holds that many entries, so a shorter list
				// keeps the defaults for the rest.
				if(gameSaveFile.SideObjectives.Count > 0) {
					sideObjective_0 = gameSaveFile.SideObjectives[0];
				}
				if(gameSaveFile.SideObjectives.Count >= 2) {
					sideObjective_1 = gameSaveFile.SideObjectives[1];
				}
				if(gameSaveFile.SideObjectives.Count > 2) {
					sideObjective_2 = gameSaveFile.SideObjectives[2];
				}
			}
		}
	}
	private void CheckStories(int pointsCount, int storyID) {
		bool buttonActivated = false;
		// The video unlocks only at exactly five found objectives, whatever the length of the
		// progress string.
		if(pointsCount == 5) {
			buttonActivated = true;
		}
		if(storyID == 1) {
			SetButton(story1Button, buttonActivated);
		} else if(storyID == 2) {
			SetButton(story2Button, buttonActivated);
		} else if(storyID == 3) {
			SetButton(story3Button, buttonActivated);
		}
	}
	private void SetButton(Button btn, bool buttonActivated) {
		btn.interactable = buttonActivated;
	}

	private void CursorToggle(bool locked) {
		if(locked) {
			Cursor.lockState = CursorLockMode.Locked;
		} else {
			Cursor.lockState = CursorLockMode.None;
		}
		Cursor.visible = !locked;
	}

	/// <summary>
	/// Fades to black first and starts the video from the fade-end callback, so the clip and
	/// subtitles chosen here must be set before that callback runs in a later Update.
	/// </summary>
	public void ShowSideStoryVideo(int id) {
		CursorToggle(true);
		fadeEndAction = new UnityEngine.Events.UnityAction(PlayVideo);
		// The second argument fades the environment audio to silence during the black-out.
		Fade(1f, 0f);
		if(id == 1) {
			currentMovieTexture = story1Movie;
			currentAudioClip = story1MovieAudio;
			LoadText(story1XML);
		} else if(id == 2) {
			currentMovieTexture = story2Movie;
			currentAudioClip = story2MovieAudio;
			LoadText(story2XML);
		} else if(id == 3) {
			currentMovieTexture = story3Movie;
			currentAudioClip = story3MovieAudio;
			LoadText(story3XML);
		}
	}

	private void PlayVideo() {
		// VSync and frame rate are saved before being changed, so they can be restored when the
		// video ends.
		vsyncprevious = QualitySettings.vSyncCount;
		QualitySettings.vSyncCount = 0;
		savedTargetFramerate = Application.targetFrameRate;
		Application.targetFrameRate = 60;

		textId = 0;
		ShowText();
		// Escape then runs SkipVideo, the same path as the video ending on its own.
		GetComponent<SkipController>().Activate(new UnityEngine.Events.UnityAction(SkipVideo));

		videoRawImage.texture = currentMovieTexture;
		currentMovieTexture.Play();
		movieAudioSource.clip = currentAudioClip;
		movieAudioSource.volume = 1f;
		movieAudioSource.Play();
		videoRawImage.gameObject.SetActive(true);
		// Passing -1 keeps the environment volume where it is now.
		Fade(0f, -1f);
		videoIsPlaying = true;
	}
	private void SkipVideo() {
		QualitySettings.vSyncCount = vsyncprevious;
		MuteVideoAudio(0f);
		GetComponent<SkipController>().StopWithoutDestroy();
		Fade(1f, -1f);
		// Set after Fade, so EndMovie runs once the screen is black again.
		fadeEndAction = new UnityEngine.Events.UnityAction(EndMovie);
		// Stops the pending subtitle step so no line appears after the skip.
		if(IsInvoking("ShowText")) {
			CancelInvoke("ShowText");
		}
		dialogText.text = string.Empty;
	}

	private void Update() {
		if(fading) {
			// Alpha and volume both move at one unit per second, so a full fade takes about one
			// second.
			blackScreen.alpha = Mathf.MoveTowards(blackScreen.alpha, targetAlpha, Time.deltaTime);
			enviroAudioSource.volume = Mathf.MoveTowards(enviroAudioSource.volume, targetAudio, Time.deltaTime);
			if(blackScreen.alpha == targetAlpha) {
				if(fadeEndAction != null) {
					// The callback is cleared after it runs, so it fires only once per fade.
					fadeEndAction();
					fadeEndAction = null;
				}
			}
			if(blackScreen.alpha == 0f) {
				blackScreen.gameObject.SetActive(false);
			}
		}
		if(muteVideoAudio) {
			movieAudioSource.volume = Mathf.MoveTowards(movieAudioSource.volume, targetVideoAudio, Time.deltaTime);
			if(movieAudioSource.volume == targetVideoAudio) {
				muteVideoAudio = false;
				movieAudioSource.Stop();
			}
		}
		if(videoIsPlaying) {
			// A video that stops on its own goes through the skip path to restore settings and
			// fade out.
			if(!currentMovieTexture.isPlaying) {
				SkipVideo();
			}
		}
	}

	private void EndMovie() {
		// Restores the frame rate saved in PlayVideo; vSync was already restored in SkipVideo.
		Application.targetFrameRate = savedTargetFramerate;
		videoIsPlaying = false;
		videoRawImage.gameObject.SetActive(false);
		currentMovieTexture.Stop();
		Fade(0f, 1f);
		CursorToggle(false);
	}
	private void Fade(float fadeTarget, float audioTarget) {
		blackScreen.gameObject.SetActive(true);
		targetAlpha = fadeTarget;
		// -1 is a sentinel meaning "keep the current environment volume" rather than a real
		// target.
		if(audioTarget != -1f) {
			targetAudio = audioTarget;
		} else {
			targetAudio = enviroAudioSource.volume;
		}
		fading = true;
	}

	private void MuteVideoAudio(float target) {
		targetVideoAudio = target;
		muteVideoAudio = true;
	}

	//ustawienie wyświetlania tekstów
	public void LoadText(TextAsset xml) {
		texts = new List<string>();
		times = new List<float>();

		System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
		// With no resolver, the XML loader fetches no external resources.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(xml.text);
		string lang = "English";
		if(DataContainer._instance != null) {
			lang = DataContainer._instance.UsedLanguage;
		}
		// Subtitles come only from the element named after the current language, with English when
		// no DataContainer exists.
		System.Xml.XmlNodeList nodeList = xmlDoc.GetElementsByTagName(lang);
		foreach(System.Xml.XmlNode node in nodeList) {
			System.Xml.XmlNodeList nodeChildren = node.ChildNodes;
			for(int i = 0; i < nodeChildren.Count; i++) {
				if(nodeChildren[i].Name == "DialogText") {
					string timeText = nodeChildren[i].Attributes["time"].InnerText;
					texts.Add(nodeChildren[i].Attributes["text"].InnerText);
					// Each "time" is how many seconds its line stays before the next one is shown.
					times.Add(float.Parse(timeText, System.Globalization.CultureInfo.InvariantCulture));
				}
			}
		}
	}
	private void ShowText() {
		// Each call shows one line and schedules itself after that line's time; past the last line
		// the text is cleared.
		if(textId < texts.Count) {
			dialogText.text = texts[textId];
			float waitTime = times[textId];
			Invoke("ShowText", waitTime);
			textId++;
		} else {
			dialogText.text = string.Empty;
		}
	}
}
