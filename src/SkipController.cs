using UnityEngine;

/// <summary>
/// Shows a skip hint on any key and runs the skip action on Escape while the hint is usable.
/// </summary>
public class SkipController : MonoBehaviour {
	[HideInInspector]
	public UnityEngine.Events.UnityAction skipAction;
	[HideInInspector]
	public bool skipped;

	public CanvasGroup canvasGroup;

	private bool isLerping;
	private bool canSkip;
	private bool canSkipLocker;
	private bool unlockedKeyboard;
	private float timeStartedLerping;
	private float alphaTarget;

	private void UnlockKeyboard() {
		if(PausePanelController._instance != null) {
			PausePanelController._instance.canOpenPausePanel = false;
		}
		unlockedKeyboard = true;
	}
	public void Update() {
		if(unlockedKeyboard) {
			// Each key press re-shows the hint and restarts its two-second hide timer.
			if(Input.anyKeyDown && !skipped) {
				ShowPanel();
			}
			if(isLerping) {
				float timeSinceStarted = Time.time - timeStartedLerping;
				float percentageComplete = timeSinceStarted;

				canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, alphaTarget, percentageComplete / 0.5f);
				// Time is raw seconds here, so the fade stops after 0.45 s and a hidden panel also
				// disables skipping.
				if(percentageComplete >= 0.45f) {
					isLerping = false;
					if(alphaTarget == 0f) {
						canSkip = false;
						canvasGroup.gameObject.SetActive(false);
					}
				}
				// Escape works only 0.1 s after the hint starts fading in, so the key that showed
				// the hint cannot skip at once.
				if(percentageComplete >= 0.1f && !canSkipLocker) {
					canSkipLocker = true;
					canSkip = true;
				}
			}
			if(canSkip && Input.GetKeyDown(KeyCode.Escape)) {
				skipped = true;
				canSkip = false;
				canvasGroup.alpha = 0f;
				if(skipAction != null) {
					skipAction();
				}
			}
		}
	}

	private void ShowPanel() {
		canvasGroup.gameObject.SetActive(true);
		canSkipLocker = false;
		if(IsInvoking("HidePanel")) {
			CancelInvoke("HidePanel");
		}
		Invoke("HidePanel", 2f);
		alphaTarget = 1f;
		timeStartedLerping = Time.time;
		isLerping = true;
	}
	private void HidePanel() {
		alphaTarget = 0f;
		timeStartedLerping = Time.time;
		isLerping = true;
	}

	public void Activate(UnityEngine.Events.UnityAction skipAction) {
		if(this.skipAction == null) {
			this.skipAction = skipAction;
		} else {
			// Actions accumulate, so calling Activate again adds another callback instead of
			// replacing it.
			this.skipAction += skipAction;
		}
		skipped = false;
		UnlockKeyboard();
	}

	public void Stop() {
		isLerping = false;
		unlockedKeyboard = false;
		canvasGroup.alpha = 0f;
		// Removes only this component; Activate cannot be used on it again.
		Destroy(this);
	}

	public void StopWithoutDestroy() {
		isLerping = false;
		unlockedKeyboard = false;
		canvasGroup.alpha = 0f;
		canvasGroup.gameObject.SetActive(false);
	}
}
