/*
 * A pathfinding creature with melee, sprint and ranged attacks. WillardWatcher (headWatcher)
 * measures distance and calls SetAttack, SetSprint, SetRun and the ranged methods, and animation
 * events such as CheckAttack and ActiveWeapon drive the rest. ToggleMovement is the shared switch.
 * A ranged attack is a timed chain: StartRangeAttack schedules a voice line and the magic trigger,
 * Spell releases the blast, and EndRangeAttack rests two seconds before running again. CalmDown
 * ends all of it, and ChangeToCalmed and ChangeToNormal switch a slower mode that unlocks the
 * special attacks.
 */
using Pathfinding;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Seeker))]
public class WillardAI : AIPath {

	[Header("SETTINGS")]
	public Transform player;
	public LayerMask mask;
	public bool isFollowingPlayer = false;
	[HideInInspector]public bool calmed = false;
	public List<Collider> attackColliders = new List<Collider>();
	public WillardWatcher headWatcher;
	[HideInInspector]public bool newFood = false;
	public WillardBulletController bullet;
	[HideInInspector]public bool canRangeAttack = false;
	public float runSpeed = 9f;
	public float walkSpeed = 2.5f;
	public float sprintSpeed = 9f;
	public int rangeAttackDamage = 4;

	private Animator animator;
	
	 private MonsterSoundsController monsterSounds;
	[HideInInspector]public RandomTextsWillard willardTexts;
	/// <summary>
	/// When set before Start, the creature starts free to move instead of locked.
	/// </summary>
	[HideInInspector]public bool checkpoint;

	//RANGE ATTACK
	public bool gardenOfLove;
	public AudioClip stones1;
	public AudioClip stones2;
	public AudioClip wall;
	public AudioSource stonesAudioSource;
	private List<string> animatorStates = new List<string>();
	//RANGE ATTACK
	public void Start() {
		if (GetComponent<Animator>()) {
			animator = GetComponent<Animator>();
		}
		DeactiveWeapon();
		if(GetComponent<MonsterSoundsController>() != null) {
			monsterSounds = GetComponent<MonsterSoundsController>();
		}
		SetStartSettings();
		willardTexts = GetComponent<RandomTextsWillard>();
		base.Start();
	}

	protected override void Update () {
		base.Update();
	}

	public override void OnTargetReached() {
	}


	//START SETTINGS
	private void SetStartSettings() {
		ToggleMovement(!checkpoint); //zablokuj na start
		if (animator != null) {
			animator.enabled = true;
		}
	}
	//START SETTINGS

	//BEGIN RUNNING
	public void SetRun() { //ANIMATION EVENT
		ToggleMovement(false);
		AllignTargetToPlayer();
		SetAnimation("SetRun");
	}

	public void SetIdle() {
		ToggleMovement(true);
		SetAnimation("SetIdle");
	}
	//BEGIN RUNNING

	public void ActiveParticles() {
		// The magic particles play only in the StartMagic clip, but the blast below runs in any
		// clip.
		AnimatorClipInfo[] animatorinfo = animator.GetCurrentAnimatorClipInfo(0);
		string clipName = animatorinfo[0].clip.name;
		if (clipName == "StartMagic") {
			headWatcher.ActivePartiles();
		}
		// Everything on mask within 15 units is hit: Destroyable objects are set to explode and
		// the player takes rangeAttackDamage, 4 by default.
		Collider[] colliders = Physics.OverlapSphere(transform.position, 15, mask);
		bool wallDestroyed = false;
		int destroyedThings = 0;
		foreach (Collider coll in colliders) {
			if (coll.tag == "Destroyable") {
				ExplodingThing explosion = coll.GetComponent<ExplodingThing>();
				explosion.SetDestroy();
				destroyedThings++;
				if (explosion.isWall) {
					wallDestroyed = true;
				}
			}
			if(coll.tag == "Player") {
				PlayerController._instnace.TakeDamage(transform, rangeAttackDamage);
			}
		}
		// Any wall plays the wall clip, one object plays stones1, two or more play stones2, and
		// none is silent; for example, three crates and no wall play stones2.
		if (wallDestroyed) {
			stonesAudioSource.PlayOneShot(wall);
		} else {
			if(destroyedThings == 1) {
				stonesAudioSource.PlayOneShot(stones1);
			} else if(destroyedThings != 1 && destroyedThings != 0) {
				stonesAudioSource.PlayOneShot(stones2);
			}
		}
	}

	public void DefeatedPlayer() { //PUBLIC przy CalmDown()
		SetIdle();
		headWatcher.enabled = false;
	}

	public void FollowPlayer() {
		if (!isFollowingPlayer) {
			// Retries the lookup when monsterSounds is still null.
			if(monsterSounds == null) {
				monsterSounds = GetComponent<MonsterSoundsController>();
			} 
			if(monsterSounds != null) {
				monsterSounds.PlayFollowingMusic();
			}
			SetRun();
			isFollowingPlayer = true;
		}
	}

	private void StopFollowing() {
		if (monsterSounds != null) {
			monsterSounds.StopFollowingMusic();
		}
		isFollowingPlayer = false;
		SetIdle();
	}

	private void ChangeTargetPosition() {
		target.SetParent(null);
	}

	public void SetAnimation(string animationName) {
		if (animator != null) {
			ResetTriggers();
			AddAnimatorState(animationName);
			animator.SetTrigger(animationName);
		}
	}

	private void AddAnimatorState(string animationName) {
		if (!animatorStates.Contains(animationName)) {
			animatorStates.Add(animationName);
		}
	}

	private void ResetTriggers() {
		foreach (string state in animatorStates) {
			animator.ResetTrigger(state);
		}
	}

	public void AllignTargetToPlayer() {
		target.position = player.position;
		target.SetParent(player);
		target.localPosition = new Vector3(0f, 0f, 0f);
	}

	public void SetSprint() {
		// Skipped during the RangedAttack or IdleWait clip so a sprint cannot cut them off, and
		// unlike ToggleMovement it sets sprintSpeed.
		AnimatorClipInfo[] animatorinfo = animator.GetCurrentAnimatorClipInfo(0);
		string clipName = animatorinfo[0].clip.name;
		if (clipName != "RangedAttack" && clipName != "IdleWait") {
			speed = sprintSpeed;
			canMove = true;
			SetAnimation("SetSprint");
		}
	}

	public void SetSprintAttack() {
		ToggleMovement(false);
		SetAnimation("SetSprintAttack");
	}

	/// <summary>
	/// Full stop after a catch: chase music ends, it idles with the watcher disabled, pending magic
	/// and audio calls are cancelled, the bullet resets, and disabling the component stops its
	/// Update and base.Update.
	/// </summary>
	public void CalmDown() {
		StopFollowing();
		DefeatedPlayer();
		CalmDownRangeAttack();
		headWatcher.CalmDownSpecialAttack();
		bullet.Reset();
		canRangeAttack = false;
		// The rest after a ranged attack would run again once it ends, so it is cancelled too.
		if (IsInvoking("UnlockRangeAttack")) {
			CancelInvoke("UnlockRangeAttack");
		}
		calmed = true;
		enabled = false;
	}

	private void CalmDownRangeAttack() {
		headWatcher.StopRangeAttack();
		if (IsInvoking("SetMagic")) {
			CancelInvoke("SetMagic");
		}
		if (IsInvoking("SetAudio")) {
			CancelInvoke("SetAudio");
		}
	}
	
	public void SetAttack(bool playerIsCrouched) {
		// A melee attack cancels any scheduled magic and voice and hides the charging field.
		CalmDownRangeAttack();
		AnimatorClipInfo[] animatorinfo = animator.GetCurrentAnimatorClipInfo(0);
		string clipName = animatorinfo[0].clip.name;
			Vector3 dirToPlayer = player.position - transform.position;
			float angle = Vector3.Angle(dirToPlayer, transform.forward);
			// Facing the player within 25 degrees, it stands still to strike; otherwise it keeps
			// moving at runSpeed.
			if (angle < 25f) {
				ToggleMovement(true);
			} else {
				ToggleMovement(false);
			}
			if (clipName == "Sprint") {
				SetAnimation("SetSprintAttack");
			} else {
				if (playerIsCrouched) {
					SetAnimation("SetAttackWhenCrought");
				} else {
					SetAnimation("SetAttack");
				}
			}
	}

	public void CheckAttack() { //ANIMATION EVENT
		// Any player state other than normal counts as a catch; otherwise the watcher clears its
		// sprint and ranged flags.
		if (GameManager._instance.playerState != GameManager.PlayerState.normal) {
			CalmDown();
		} else {
			headWatcher.CheckSpecialAttack();
		}
	}

	public void SetChargeAttack() {
		willardTexts.SetChargeAttack();
		SetAnimation("SetChargeAttack");
		ToggleMovement(true);
		transform.rotation = Quaternion.LookRotation(player.position - transform.position);
	}

	public void EndRangeAttack() {
		// Setting this flag keeps the watcher from ordering a run during the 2-second rest, and
		// UnlockRangeAttack clears it and runs.
		headWatcher.rangeAttackIsPlaying = true;

		SetIdle();
		ToggleMovement(true);
		canMove = false;
		// Restarting the timer makes repeated calls rest 2 seconds from the last call.
		if (IsInvoking("UnlockRangeAttack")) {
			CancelInvoke("UnlockRangeAttack");
		}
		Invoke("UnlockRangeAttack", 2f);
	}

	private void UnlockRangeAttack() {
		headWatcher.rangeAttackIsPlaying = false;
		SetRun();
	}

	public void StartRangeAttack() {
		ToggleMovement(true);
		SetAnimation("SetRangedAttack");
		// Normally the voice line comes at 3 s and the magic trigger at 5 s; with gardenOfLove,
		// magic comes at 0.5 s and the voice at 1.5 s.
		if(!gardenOfLove) {
			Invoke("SetMagic", 5f);
			Invoke("SetAudio", 3f);
		} else {
			Invoke("SetMagic", 0.5f);
			Invoke("SetAudio", 1.5f);
		}
	}

	/// <summary>
	/// true locks (canMove false, speed 0) and false unlocks at runSpeed, so SetRun passes false
	/// and SetIdle passes true.
	/// </summary>
	private void ToggleMovement(bool lockMovement) {
		canMove = !lockMovement; //zablokuj, czy nie
		if (lockMovement) {
			speed = 0f;
		} else {
			speed = runSpeed;
		}
	}

	private void SetAudio() {
		if (willardTexts != null) {
			willardTexts.SetRangeAttack();
		}
	}

	public void Spell() {
		if (monsterSounds != null) {
			monsterSounds.PlayRangedAttackAudio();
		}
		ToggleMovement(true);
		canMove = false;
		headWatcher.StopRangeAttack();
		ActiveParticles();
	}

	private void SetMagic() {
		SetAnimation("SetMagic");
	}

	public void SetRangedAttack() {
		// An immediate ranged attack. It runs only while canRangeAttack is set, by
		// UnlockSpecialAttack or the elevator trigger, and never during a melee clip.
		if (canRangeAttack) {
			AnimatorClipInfo[] animatorinfo = animator.GetCurrentAnimatorClipInfo(0);
			string clipName = animatorinfo[0].clip.name;
			if(clipName != "Attack" && clipName != "AttackWhenCaught") {
				SetAnimation("SetRangedAttack");
				if(willardTexts != null) {
					willardTexts.SetRangeAttack();
				}
				if(monsterSounds != null) {
					monsterSounds.PlayRangedAttackAudio();
				}
				ToggleMovement(true);
			}
		}
	}

	public void ActiveWeapon() { //ANIMATION EVENT
		foreach (Collider col in attackColliders) {
			col.enabled = true;
		}
	}

	public void DeactiveWeapon() {
		foreach (Collider col in attackColliders) {
			col.enabled = false;
		}
	}

	public void ChangeToCalmed() {
		// Fetched here in case this is called before Start, as a checkpoint does on waking him.
		if(willardTexts == null) {
			willardTexts = GetComponent<RandomTextsWillard>();
		}
		if(animator == null) {
			animator = GetComponent<Animator>();
		}
		// Without RandomTextsWillard this does nothing. runSpeed is overwritten with walkSpeed, so
		// 9 becomes 2.5 and every later unlock through ToggleMovement moves at walking pace.
		if(willardTexts != null) {
			SetAnimation("SetOther");
			Invoke("UnlockSpecialAttack", 2f);
			animator.SetBool("other", true);
			headWatcher.attackDistance = 6f;
			runSpeed = walkSpeed;
			speed = runSpeed;
			willardTexts.StartTexts();
		}
	}

	/// <summary>
	/// Cancels the pending unlock and every watcher timer, then locks the ranged and special
	/// attacks again.
	/// </summary>
	public void ChangeToNormal() {
		willardTexts.StopTexts();
		headWatcher.StopInvoking();
		if (IsInvoking("UnlockSpecialAttack")) {
			CancelInvoke("UnlockSpecialAttack");
		}
		canRangeAttack = false;
		headWatcher.specialAttackIsLocked = true;
		headWatcher.rangeAttackLocked = true;
	}

	public void UnlockSpecialAttack() {
		canRangeAttack = true;
		headWatcher.specialAttackIsLocked = false;
		headWatcher.rangeAttackLocked = false;
	}
}
