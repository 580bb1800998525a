/*
 * A pathfinding creature that stays still until animation events release it, runs at the player
 * during a chase, and afterwards walks back to its spawn point to eat. Movement is steered through
 * canMove, speed and the target transform, which is parented to the player while chasing and
 * detached afterwards. eatAction holds an eat pending for the next arrival, and EndEat reads it to
 * choose between running and walking. MonstersController, when present, spreads a chase or a
 * calm-down to the other creatures.
 */
using Pathfinding;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Seeker))]
public class MomoEatterAI : AIPath {

	[Header("SETTINGS")]
	public Transform player;
	public List<Collider> attackColliders = new List<Collider>();

	
	[HideInInspector]public bool isFollowingPlayer = false;
	[HideInInspector]public bool calmed = false;
	[HideInInspector]public bool newFood = false;
	[HideInInspector]public MomoWatcherEatter momoWatcherEatter;

	private float runSpeed = 14f;
	private float walkSpeed = 6f;
	/// <summary>
	/// Pending action for the next OnTargetReached: SetEat while heading for food, and null after a
	/// chase starts, so arriving at the player never starts eating.
	/// </summary>
	private UnityAction eatAction;
	[HideInInspector]public UnityAction elevatorEventAction;
	private Animator animator;
	public AudioSource audioSource;
	private bool mute = false;
	private List<string> animatorStates = new List<string>();

	/// <summary>
	/// Spawn position from Start; StopFollowing sends the target back here.
	/// </summary>
	private Vector3 startPoint = Vector3.zero;


	public void Start() {
		if (GetComponent<Animator>()) {
			animator = GetComponent<Animator>();
		}
		if(MonstersController._instance != null) {
			MonstersController._instance.AddEatter(this);
		}
		// The attack colliders start off and are turned on by the ActiveWeapon animation event.
		DeactiveWeapon();
		startPoint = transform.position;
		base.Start();
		SetStartSettings();
		Active();
	}

	protected override void Update () {
		base.Update();
		if (mute && audioSource != null) {
			// After Mute, the volume falls by 1 per second, so a volume of 1 is silent after one
			// second.
			audioSource.volume = Mathf.MoveTowards(audioSource.volume, 0, Time.deltaTime);
		}
	}

	/// <summary>
	/// An arrival eats once and then clears eatAction, while elevatorEventAction stays set and
	/// fires on every arrival.
	/// </summary>
	public override void OnTargetReached() {
		if (eatAction != null) {
			SetEat();
			eatAction = null;
		}
		if(elevatorEventAction != null) {
			elevatorEventAction();
		}
	}

	//START SETTINGS
	private void SetStartSettings() {
		canMove = false; //blokuj na start
		speed = 0;
	}

	private void Active() {
		if (animator != null) {
			animator.enabled = true;
		}
	}
	//START SETTINGS

	//BEGIN RUNNING
	public void SetRun() { //ANIMATION EVENT
		canMove = true;
		speed = runSpeed;
		AllignTargetToPlayer();
		SetAnimation("SetRun");
	}

	public void SetRun2() { //ANIMATION EVENT
		canMove = true;
		speed = runSpeed;
		SetAnimation("SetRun");
	}

	/// <summary>
	/// When eating ends with nothing pending, it resumes the chase by running at the player; with
	/// an eat pending, it walks on to the target.
	/// </summary>
	public void EndEat() { //ANIMATION EVENT
		if(eatAction == null) {
			SetRun();
		} else {
			SetWalk();
		}
	}

	public void EndEat2() { //ANIMATION EVENT
		SetAnimation("EndEat");
	}
	//BEGIN RUNNING

	private void SetEat() {
		canMove = false;
		speed = 0f;
		SetAnimation("SetEat");
	}

	private void SetWalk() {
		canMove = true;
		speed = walkSpeed;
		SetAnimation("SetWalk");
	}

	public void SetIdle() {
		canMove = false;
		speed = 0f;
		SetAnimation("SetIdle");
	}

	public void DefeatedPlayer() { //PUBLIC przy CalmDown()
		SetIdle();
		Mute();
		momoWatcherEatter.enabled = false;
	}

	public void FollowPlayer() {
		if (!isFollowingPlayer) {
			// The chase replaces a pending food trip, so it runs at the player and does not eat there.
			eatAction = null;
			// If it is mid-meal, the EndEat clip plays first, and its EndEat animation event then
			// starts the run because eatAction is now null.
			AnimatorClipInfo[] animatorinfo = animator.GetCurrentAnimatorClipInfo(0);
			if (animatorinfo.Length > 0) {
				string clipName = animatorinfo[0].clip.name;
				if (clipName == "EatLoop" || clipName == "StartEat") {
					SetAnimation("EndEat");
				} else {
					SetRun();
				}
			} else {
				SetRun();
			}
			isFollowingPlayer = true;
			if(MonstersController._instance != null) {
				MonstersController._instance.FollowByAllMonsters();
			}
		}
	}

	/// <summary>
	/// Sends it back to its spawn point: the target is detached and moved there, and eatAction
	/// makes that arrival start eating.
	/// </summary>
	public void StopFollowing() {
		isFollowingPlayer = false;
		SetIdle();
		eatAction = SetEat;
		ChangeTargetPosition();
		SetWalk();
	}

	private void ChangeTargetPosition() {
		target.SetParent(null);
		target.position = startPoint;
	}

	/// <summary>
	/// Resets every trigger used so far before setting the new one, so only one trigger is pending
	/// and a stale one cannot fire a later transition.
	/// </summary>
	private void SetAnimation(string animationName) {
		if(animator != null) {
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

	public void Mute() {
		mute = true;
	}

	//STATE MACHINE - FollowingState
	public void AllignTargetToPlayer() {
		// Parenting the target to the player at zero offset keeps the path on the player as the
		// player moves.
		target.position = player.position;
		target.SetParent(player);
		target.localPosition = new Vector3(0f, 0f, 0f);
	}

	public void CalmDown() {
		DefeatedPlayer();
		calmed = true;
	}
	
	public void SetAttack(bool playerIsCrouched) {

		canMove = false;
		speed = 0f;

		if (playerIsCrouched) {
			SetAnimation("SetAttackWhenCrought");
		} else {
			SetAnimation("SetAttack");
		}
	}

	public void CheckAttack() { //ANIMATION EVENT
		var monstersController = MonstersController._instance;
		// Any player state other than normal after a hit counts as a catch, so this creature and
		// all others calm down.
		if (GameManager._instance.playerState != GameManager.PlayerState.normal) {
			CalmDown();
			if(monstersController != null) {
				monstersController.CalmDownAllMonsters();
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
	//STATE MACHINE - FollowingState

	public void ChangeFoodPlaceAction() {
		AnimatorClipInfo[] animatorinfo = animator.GetCurrentAnimatorClipInfo(0);
		string clipName = animatorinfo[0].clip.name;
		if(clipName == "EatLoop") {
			eatAction = SetEat;
			SetAnimation("EndEat");
		}
	}
}
