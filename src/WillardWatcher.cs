/*
 * Each frame it measures the distance to the player and, while the creature follows, picks an
 * action by distance band through WillardAI. It owns the ranged attack's charging field and magic
 * particles and fades the field's alpha. It also keeps the lock flags and timers that space
 * attacks out, which WillardAI reads and sets too.
 */
using SmartFPController;
using UnityEngine;
using UnityEngine.UI;

public class WillardWatcher : MonoBehaviour {

	[Header("Player")]
	public Transform playerTransform;

	private CharacterController characterController;

	[Header("Ranged Attack")]
	public ParticleSystem attackField;
	[Header("Ranged Attack")]
	public ParticleSystem attackParticle;

	[Header("Distances")]
	private float rangeAttackDistance = 9f;
	public bool rangeAttackIsPlaying = false;
	public bool rangeAttackLocked = true;
	private float timeInterval = 10f;

	/// <summary>
	/// Seconds spent in the hesitation band just past attackDistance.
	/// </summary>
	public float backwardWalking = 0;

	//PARTICLE MANIPULATION
	private bool manipulateParticle = false;
	private float targetAlpha = 1f;
	private float particleSpeed = 10f;

	public bool specialAttackIsLocked = true;
	public bool specialAttackIsPlaying = false;
	public float attackDistance = 6f;
	public float distance;
	private bool targetInRange;
	public bool attacking = false;
	public LayerMask targetMask;
	public WillardAI willardAI;

	private void Start() {
		characterController = playerTransform.GetComponent<CharacterController>();
		// Registers itself as the creature's headWatcher, replacing any assigned value.
		willardAI.headWatcher = this;
	}

	private void Update() {
		distance = Vector3.Distance(playerTransform.position, transform.position);
		if (willardAI.isFollowingPlayer) {
			CountAttackDistance();
		}
		ManipulateParticle();
	}

	private void ManipulateParticle() {
		if (manipulateParticle) {
			float newAlpha;
			// Alpha moves 10 per second toward targetAlpha, so 0 to 1 takes 0.1 seconds.
			newAlpha = Mathf.MoveTowards(attackField.startColor.a, targetAlpha, Time.deltaTime * particleSpeed);
			attackField.startColor = new Color(attackField.startColor.r, attackField.startColor.g, attackField.startColor.b, newAlpha);
			if (targetAlpha == newAlpha) {
				manipulateParticle = false;
			}
		}
	}

	private void CountAttackDistance() {

		// With the defaults attackDistance 6 and rangeAttackDistance 9: under 6 is melee; 6 to 8
		// becomes a sprint attack after 2 seconds; at 8 or more after a melee, with no ranged
		// attack playing, it runs; 8 to 9 is a ranged attack; 9 to 45 is a special attack. At 8.5
		// right after a melee, the run branch wins for one frame and clears attacking, and the
		// next frame reaches RangedAttack.
		if (distance < attackDistance) {
			willardAI.SetAttack(FirstPersonController.isCrouched);
			attacking = true;
			backwardWalking = 0;
		} else if (distance >= attackDistance && distance < attackDistance + 2f) {
			backwardWalking += Time.deltaTime;
			if (backwardWalking > 2f) {
				willardAI.SetSprintAttack();
				backwardWalking = 0;
			}
		} else if (distance >= attackDistance + 2f && attacking && !rangeAttackIsPlaying) {
			willardAI.SetRun();
			attacking = false;
			backwardWalking = 0;
		} else if (distance <= rangeAttackDistance && distance >= attackDistance + 2f) {
			RangedAttack();
		} else if (distance > rangeAttackDistance && distance <= 45f) {
			bool textIsPlaying = false;
			if (willardAI.willardTexts != null) {
				textIsPlaying = willardAI.willardTexts.textIsPlaying;
			}
			// Once this fires, it relocks and reopens after 11 seconds whether or not the roll
			// sprints.
			if (!specialAttackIsLocked && !rangeAttackIsPlaying && !textIsPlaying) {
				SetSpecialAttack();
				specialAttackIsLocked = true;
				if (IsInvoking("UnlockSpecialAttack")) {
					CancelInvoke("UnlockSpecialAttack");
				}
				Invoke("UnlockSpecialAttack", 11f);
			}
		}
	}

	private void SetSpecialAttack() {
		backwardWalking = 0;
		// The int max is exclusive, so rnd is 0 to 100 and 72 of 101 values sprint, about 71
		// percent.
		int rnd = Random.Range(0, 100 + 1);
		if (rnd <= 71) {
			SprintAttack();
			specialAttackIsPlaying = true;
		}
	}

	private void SprintAttack() {
		willardAI.SetSprint();
		if (IsInvoking("EndSprint")) {
			CancelInvoke("EndSprint");
		}
		// The int overload gives 5 to 9 whole seconds.
		Invoke("EndSprint", Random.Range(5, 10));
	}

	public void CheckSpecialAttack() {
		specialAttackIsPlaying = false;
		rangeAttackIsPlaying = false;
		if (IsInvoking("EndSprint")) {
			CancelInvoke("EndSprint");
		}
	}

	private void EndSprint() {
		specialAttackIsPlaying = false;
		willardAI.SetRun();
	}

	private void UnlockSpecialAttack() {
		specialAttackIsLocked = false;
	}

	public void RangedAttack() {
		backwardWalking = 0;
		bool textIsPlaying = false;
		if(willardAI.willardTexts != null) {
			textIsPlaying = willardAI.willardTexts.textIsPlaying;
		}
		// Blocked during melee, while locked by the 10-second timer, or during a voice line.
		if (!attacking && !rangeAttackLocked && !textIsPlaying) {
			rangeAttackLocked = true;
			rangeAttackIsPlaying = true;
			// StopRangeAttack zeroes the alpha, so each later showing fades up from 0.
			attackField.gameObject.SetActive(true);
			targetAlpha = 1;
			manipulateParticle = true;
			willardAI.StartRangeAttack();

			if (IsInvoking("EndSprint")) {
				CancelInvoke("EndSprint");
			}
			if (IsInvoking("UnlockRangeAttack")) {
				CancelInvoke("UnlockRangeAttack");
			}
			Invoke("UnlockRangeAttack", timeInterval);
		}
	}

	public void StopRangeAttack() {
		attackField.gameObject.SetActive(false);
		attackField.startColor = new Color(attackField.startColor.r, attackField.startColor.g, attackField.startColor.b, 0);
	}

	public void ActivePartiles() {
		attackParticle.gameObject.SetActive(true);
		attackParticle.Play();
	}

	public void CalmDownSpecialAttack() {
		if(IsInvoking("UnlockSpecialAttack")) {
			CancelInvoke("UnlockSpecialAttack");
		}
		if (IsInvoking("EndSprint")) {
			CancelInvoke("EndSprint");
		}
	}

	public void CalmDownRageAttack() {
		if (IsInvoking("UnlockRangeAttack")) {
			CancelInvoke("UnlockRangeAttack");
		}
		attackField.gameObject.SetActive(false);
		attackParticle.gameObject.SetActive(false);
	}

	private void UnlockRangeAttack() {
		rangeAttackLocked = false;
	}

	private void TargetOutOfReach() {
		if (targetInRange) {
			targetInRange = false;
		}
	}

	/// <summary>
	/// Cancels all three timers and leaves every lock flag as it is.
	/// </summary>
	public void StopInvoking() {
		if (IsInvoking("UnlockRangeAttack")) {
			CancelInvoke("UnlockRangeAttack");
		}
		if (IsInvoking("UnlockSpecialAttack")) {
			CancelInvoke("UnlockSpecialAttack");
		}
		if (IsInvoking("EndSprint")) {
			CancelInvoke("EndSprint");
		}
	}
}
