using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-game notice for a found side objective: plays a sound, shows its name and story, saves it,
/// and fades out after five seconds.
/// </summary>
public class SideObjectivesManager : MonoBehaviour {
	public static SideObjectivesManager _instance;
	public AudioClip audioClip;
	[Header("MainMobjective")]
	public GameObject sideObjectivePanel;
	public Text textSideObjectiveName;
	public Text textSideObjectiveStory;
	private AudioSource audioSource;
	private bool isLerping;
	private float timeStartedLerping;
	private float timeTakenDuringLerp = 5f;
	private float alphaTarget;

	public CanvasGroup sideObjectivesPanel;

	private string currentLanguage = string.Empty;

	private void Start() {
		_instance = this;
		audioSource = GetComponent<AudioSource>();
		sideObjectivesPanel.alpha = 0f;
	}
	private void FixedUpdate() {
		if(isLerping) {
			float timeSinceStarted = Time.time - timeStartedLerping;
			float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

			// Lerps from the current alpha each step, so the fade eases in rather than running
			// linearly.
			sideObjectivesPanel.alpha = Mathf.Lerp(sideObjectivesPanel.alpha, alphaTarget, percentageComplete);
			// Stops at half the five-second span, about 2.5 seconds.
			if(percentageComplete >= 0.5f) {
				isLerping = false;
			}
		}
	}
	public void ShowSaidObjective(int sideObjectiveId, int objectiveId) {
		// A new notice cancels a pending hide, so it restarts the five-second timer.
		if(IsInvoking("HideObjective")) {
			CancelInvoke("HideObjective");
		}
		audioSource.PlayOneShot(audioClip, 0.5f);
		// Interface texts are refreshed only when the language has changed since the last notice.
		if(currentLanguage != DataContainer._instance.UsedLanguage) {
			UIController._instance.ChangeInterfaceLang();
			currentLanguage = DataContainer._instance.UsedLanguage;
		}
		textSideObjectiveName.text = DataContainer._instance.sideObjectives[sideObjectiveId, objectiveId];
		textSideObjectiveStory.text = DataContainer._instance.LocalizedTexts[41] + ": " + DataContainer._instance.sideObjectivesNames[sideObjectiveId];
		ObjectivesPanelController._instance.SaveSideObjective(sideObjectiveId, objectiveId);
		sideObjectivePanel.SetActive(true);
		alphaTarget = 1f;
		timeStartedLerping = Time.time;
		Invoke("HideObjective", 5f);
		isLerping = true;
	}
	private void HideObjective() {
		alphaTarget = 0f;
		timeStartedLerping = Time.time;
		isLerping = true;
	}
	public bool CheckPanelEnable() {
		return sideObjectivePanel.activeInHierarchy;
	}
	public void EnableMainObjectivePanel(bool enable) {
		sideObjectivePanel.SetActive(enable);
	}
}
