/*
 * Drives a first-person player built on a CharacterController. Each physics step reads movement
 * input, picks a speed, moves the capsule, runs a run-stamina timer and triggers footstep sounds.
 * Each frame, look input turns the body and pitches the camera, with head-bob offsets added.
 * Crouching animates the capsule height and center in coroutines, and the camera height follows
 * the capsule. State is published through static properties and the static instance set in Awake,
 * which Crouch and other classes go through.
 */
using System;
using System.Collections;
using UnityEngine;

namespace SmartFPController
{
	[RequireComponent(typeof (CharacterController))]
	[RequireComponent(typeof (CameraHeadBob))]
	[RequireComponent(typeof(FootstepSFXManager))]
	public class FirstPersonController : MonoBehaviour
	{
		//Basic Settings
		[SerializeField] public bool canWalk = true;
		[SerializeField] private float walkSpeed = 4.25f;
        [SerializeField] private float backwardsSpeed = .6f;
        [SerializeField] private float sidewaysSpeed = .7f;
        [SerializeField] private float inAirSpeed = .35f;
        /// <summary>
        /// Static, so all readers share one value; Movement sets it from grounded contact and a
        /// controller speed above 0.01, and IsMoving can overwrite it until the next physics step.
        /// </summary>
        public static bool isMoving { get; private set; }

        //Movement Settings
        [SerializeField] public bool canMove = true;

		//Run Settings
		[SerializeField] public bool canRun = true;
		[SerializeField] private float runSpeed = 8.75f;
		/// <summary>
		/// isRunning mirrors the run input as of the last grounded step, while run also requires
		/// forward, uncrouched movement with canRun and permission from the stamina logic.
		/// </summary>
		public static bool isRunning { get; private set; }
        public static bool run { get; private set; }

        //Crouch Settings
        [SerializeField] public bool canCrouch = true;
		[SerializeField] private float crouchSpeed = .45f;
		[SerializeField] private float crouchHeight = 1.25f;
		public static bool isCrouched { get; set; }

        //Headbob Settings
        [SerializeField] private bool useHeadBob = true;
        [SerializeField] private float posForce = .65f;
        [SerializeField] private float tiltForce = .85f;

        //Falling / Gravity Settings
        [SerializeField] private float gravityMultiplier = 2f;
        [SerializeField] private float fallingDistanceToDamage = 3f;
        [SerializeField] private float fallingDamageMultiplier = 3.5f;
        [SerializeField] private string damageFunction = "TakeDamage";

		//Footstep Settings
		[SerializeField] private float stepInterval = .5f;

		//Camera Settings
		[SerializeField] public float lookSmooth = .721f;
		[SerializeField] public float maxLookAngleY = 65f;
        [SerializeField] public Vector3 cameraOffset = Vector3.up;
        private Quaternion nativeRotation = Quaternion.identity;

        //Extra Settings
        public bool cameraIsLooking = true;

        //Private Variables
        private static RaycastHit hitInfo;
        private bool prevGrounded;
		private bool crouching;
		private CharacterController m_Controller;
		private CollisionFlags collisionFlags;
		private Transform m_Transform;
		private Transform cameraTransform;
		private Vector3 moveDirection;

        public static RaycastHit floorHit
        {
            get { return hitInfo; }
        }

        //Crouch Animation Variables
        private Vector3 crouchVelVec;
		private float crouchVel;
		private float nativeCapsuleHeight;
		private Vector3 nativeCapsuleCenter;

		//Ladder Things
		private ILadder currentLadder = null;
        IFootstepSFXManager m_FootstepSFXManager = null;

        private static FootstepSFXManager footstepSFXManager = null;

		void Awake()
		{
            // Crouch and other static members reach the component through this field, so with
            // several controllers the last one to wake is used.
            instance = this;
			//Components
			m_Transform = transform;
			cameraTransform = GetComponentInChildren<Camera>().transform;
            nativeRotation = cameraTransform.localRotation;
            // Only the camera's local yaw is kept as the base rotation; pitch comes entirely from
            // rotationY in CameraLook.
            nativeRotation.eulerAngles = Vector3.up * cameraTransform.localEulerAngles.y;
			m_Controller = GetComponent<CharacterController>();
			nativeCapsuleHeight = m_Controller.height;
			nativeCapsuleCenter = m_Controller.center;
			// Putting the center at half the height places the capsule bottom at the transform
			// origin, which the crouch target (crouchHeight / 2) and the camera height (center.y *
			// 2) both rely on.
			nativeCapsuleCenter.y = nativeCapsuleHeight / 2;
			m_Controller.center = nativeCapsuleCenter;
			m_FootstepSFXManager = GetComponent<IFootstepSFXManager>();
            footstepSFXManager = GetComponent<FootstepSFXManager>();

			//Other Things
			rotationX = transform.localEulerAngles.y;
            isCrouched = false;
            isGrounded = false;
            isMoving = false;
        }

        void FixedUpdate()
		{
            //Movement
            isGrounded = m_Controller.isGrounded;
            if(canMove)
			{
				Movement();
				// Footstep audio runs before prevGrounded is updated below, so it still sees the
				// change from air to ground in this step.
				PlayFootStepAudio();
			}
            
            // On the step the player leaves the ground, the -10 downward push used while grounded
            // is dropped so the fall starts from zero vertical speed.
            if (!isGrounded && prevGrounded)
            {
                moveDirection.y = 0;
            }
            prevGrounded = isGrounded;
        }

        void Update()
		{
			//Camera Movement
			if(cameraIsLooking)
				CameraLook();
		}

		internal static void Crouch()
        {
            // crouching stays true while a crouch or stand-up coroutine runs, which stops a second
            // call from starting an overlapping animation.
            if (!instance.canCrouch || instance.crouching || !isGrounded)
                return;
            instance.crouching = true;
			if (isCrouched)
			{
                // Before standing, a sphere of the capsule radius is cast upward from 0.75 above
                // the feet over a quarter of the standing height; a hit means no headroom, so the
                // request is dropped and crouching cleared so a later call can retry.
                if (Physics.SphereCast(instance.m_Transform.position + Vector3.up * 0.75f, instance.m_Controller.radius, Vector3.up, out hitInfo, instance.nativeCapsuleHeight * 0.25f))
                {
                    instance.crouching = false;
                    return;
				}

                instance.StartCoroutine(instance.StandUp());
			}
			else
			{
				instance.StartCoroutine(instance.SitDown());
			}

			// StartCoroutine runs the coroutine up to its first yield at once, so isCrouched
			// already holds the new state when the footstep volume changes.
			footstepSFXManager.ChangeFootstepVolume(isCrouched);
		}

		private void Movement()
		{
            float _Horizontal = SmartInputManager.moveHorizontal * Time.timeScale;
            float _Vertical = SmartInputManager.moveVertical * Time.timeScale;
            bool _inForward = _Vertical > 0;

            //backwards speed:
            _Vertical *= _inForward ? 1 : backwardsSpeed;

            //sidespeed:
            _Horizontal *= sidewaysSpeed;

            //set turn direction
            Quaternion m_rotation = Quaternion.Euler(0, cameraTransform.eulerAngles.y, 0);
            Vector3 m_ForwardX = m_rotation * Vector3.forward * _Vertical;
            Vector3 m_ForwardY = m_rotation * Vector3.right * _Horizontal;
            

            Vector3 velocity = (m_ForwardX + m_ForwardY);

            if (isGrounded)
            {
                //Get the floor slope and adjust speed
                Physics.SphereCast(m_Transform.position + m_Controller.center, m_Controller.radius, Vector3.down, out hitInfo, 
                    m_Controller.height * 0.5f);
                
                moveDirection = velocity * GetSpeed(_inForward);
                // A constant downward velocity while grounded keeps the capsule pressed onto
                // slopes and steps so the controller keeps reporting ground contact.
                moveDirection.y = -10f;
            }
            else
            {
                // In the air the horizontal velocity from the last grounded step is kept and
                // gravity accumulates; with gravity -9.81 and multiplier 2, vertical speed falls
                // by about 19.6 per second.
                moveDirection += Physics.gravity * gravityMultiplier * Time.fixedDeltaTime;
            }

            if (canWalk)
            {
                collisionFlags = m_Controller.Move(moveDirection * Time.fixedDeltaTime);

            }

            isMoving = isGrounded && m_Controller.velocity.magnitude > 0.01f;
            //Speed over time
            Tiredness();

        }

        private void OnDisable()
        {
            // Clears the run state and stamina counter and returns the camera FOV so a disabled
            // player is not left mid-run.
            run = false;
            runningTime = 0;
            if (CameraControll._instance != null)
            {
                CameraControll._instance.ChangeCameraFov(0, 2.5f);
            }
        }

        public static bool isGrounded { get; private set; }
                

        public void IsMoving(bool en)
        {
            isMoving = en;
        }
        #region mainPlayerFunctions
        /// <summary>
        /// Stamina logic run after each move: runningTime counts seconds of actual running up to
        /// tiredness, exhaustion eases runSpeed down to 4, and resting decays runningTime until the
        /// run flags reset; the camera FOV gets 10 when a fresh run starts and 0 when running stops
        /// or is refused.
        /// </summary>
        private void Tiredness()
        {
            if (changingSpeed)
            {
                // runSpeed moves toward speedTarget by 2 per second, so easing from 10 to the
                // exhausted target 4 takes 3 seconds; called from FixedUpdate, Time.deltaTime
                // equals the fixed step here.
                runSpeed = Mathf.MoveTowards(runSpeed, speedTarget, Time.deltaTime * 2);
            }

            if (isRunning && isMoving)
            {
                firstNot = true;
                // runStarted marks the first step of a held run, so this block runs once per run
                // press.
                if (!runStarted)
                {
                    if (runningTime > 5f)
                    {
                        runAllowed = false;
                        CameraControll._instance.ChangeCameraFov(0f, 2.5f);
                    }
                    else
                    {
                        zmeczenie = false;
                    }
                    // runReadyLocker is set after the run input was held without runReady or after
                    // running stopped; a fresh run then restores runSpeed to 10 and cancels any
                    // easing toward 4.
                    if (runReadyLocker)
                    {
                        runAllowed = true;
                        runSpeed = 10;
                        changingSpeed = false;
                        runReadyLocker = false;
                        CameraControll._instance.ChangeCameraFov(10f, 2.5f);
                        zm = false;
                    }
                    else
                    {
                        CameraControll._instance.ChangeCameraFov(0, 2.5f);
                    }
                    runStarted = true;
                }
                if (zmeczenie)
                {
                    runAllowed = false;
                    CameraControll._instance.ChangeCameraFov(0, 2.5f);
                }

                if (!runReady)
                {
                    runReadyLocker = true;
                }
                // runningTime grows by the step length only while running is actually possible,
                // capped by tiredness.
                if (runningTime < tiredness && runAllowed && runReady)
                {
                    runningTime += Time.deltaTime;
                    rest = false;
                }
                else
                {
                    rest = true;
                }

                // Exhaustion after 60 seconds plays the tiredness effect, starts easing runSpeed
                // toward 4 and clears runningLocker so the recovery block below can fire later.
                if (runningTime >= tiredness)
                {
                    PlayerController._instnace.PlayTiredness();
                    ChangeSpeed(4);
                    zmeczenie = true;
                    zm = true;
                    CameraControll._instance.ChangeCameraFov(0f, 2.5f);
                    runAllowed = true;
                    rest = true;
                    runningLocker = false;
                }
                if (zm)
                {
                    runAllowed = true;
                }
            }

            else
            {
                rest = true;
                if (firstNot)
                {
                    runReadyLocker = true;
                    CameraControll._instance.ChangeCameraFov(0, 2.5f);
                    firstNot = false;
                }
            }
            if (rest)
            {
                if (runStarted)
                {
                    CameraControll._instance.ChangeCameraFov(0, 2.5f);
                    runStarted = false;
                }
                // While resting, runningTime decays by one second per second.
                if (runningTime > 0)
                {
                    runningTime -= Time.deltaTime;
                }
                // Runs once per clearing of runningLocker: at start-up, and after exhaustion only
                // when runningTime, at least 60 then, has decayed below 50, about 10 seconds of
                // rest.
                if (runningTime < 50)
                {
                    if (!runningLocker)
                    {
                        CameraControll._instance.ChangeCameraFov(0, 2.5f);
                        runReadyLocker = true;
                        runAllowed = true;
                        runningLocker = true;
                        zmeczenie = false;
                        zm = false;
                        rest = false;
                    }
                }
            }
            
        }

        [SerializeField] public float runningTime = 0;
        private bool runningLocker = false;
        private bool runAllowed = true;
        private bool runReady = false;
        public static FirstPersonController instance;
        private bool changingSpeed = false;
        /// <summary>
        /// Seconds of running before exhaustion.
        /// </summary>
        private float tiredness = 60;
        public bool blokada = false;
        private float speed = 2.5f;
        private bool runStarted = false;
        private float startSpeed;
        private float speedTarget = 0;

        private bool zmeczenie = false;
        private bool rest = true;
        private bool firstNot = true;
        private bool runReadyLocker = true;
        private bool zm = false;
        private bool locker = false;


        /// <summary>
        /// Only records the target; Tiredness does the easing on later steps.
        /// </summary>
        private void ChangeSpeed(float target)
        {
            speedTarget = target;
            changingSpeed = true;
        }

        private float GetSpeed(bool inForward)
        {
            // Speeds multiply: run or walk base, times crouchSpeed when crouched, times inAirSpeed
            // when airborne; crouched walking gives 4.25 × 0.45 ≈ 1.91. runReady is stored for
            // Tiredness, which reads it later in the same Movement call.
            runReady = canRun && !isCrouched && inForward;

            isRunning = SmartInputManager.runAction;
            bool _running = SmartInputManager.runAction && runReady;

            run = _running && runAllowed;
            float targetSpeed
                = run
                ? runSpeed
                : walkSpeed;

            targetSpeed =
                isCrouched
                ? targetSpeed * crouchSpeed
                : targetSpeed;

            targetSpeed = isGrounded
                ? targetSpeed
                : targetSpeed * inAirSpeed;

            return targetSpeed;
        }
        #endregion
        #region camera
        private float fovTarget;
        private bool loc;

        float timeStartedLerping;
        float timeTakenDuringLerp = 1f;

        float rotationX;
		private float rotationY;
        public bool lockCam = false;
        float cameraPitch;
        float cameraYaw;
        bool mniejsze = false;
        
        /// <summary>
        /// Funckja prostująca kamerę.
        /// </summary>
        public void TMP2()
        {
            // Locks camera look and records the pitch as a positive angle, with mniejsze set when
            // the local x angle was above 180, meaning a negative pitch that wrapped; TMP must
            // follow to apply it.
            lockCam = true;
            if (cameraTransform == null)
            {
                cameraTransform = GetComponentInChildren<Camera>().transform;
            }

            if (cameraTransform.localEulerAngles.x > 180)
            {
                cameraPitch = 360 - cameraTransform.localEulerAngles.x;
                mniejsze = true;
            }
            else
            {

                mniejsze = false;
                cameraPitch = cameraTransform.localEulerAngles.x;
            }
        }

        /// <summary>
        /// Re-derives rotationY from the current pitch and the value TMP2 stored, saves the yaw for
        /// CameraLook, and unlocks. Example: TMP2 sees x = 20 with rotationY -20, so cameraPitch is
        /// 20; with x still 20, TMP gives -20 + 360 - 20 + 20 = 340, which the wrap below returns
        /// to -20.
        /// </summary>
        public void TMP()
        {
            if (cameraTransform == null)
            {
                cameraTransform = GetComponentInChildren<Camera>().transform;
            }
            cameraYaw = cameraTransform.localEulerAngles.y;



            if (!mniejsze)
            {
                rotationY = rotationY + 360 - cameraTransform.localEulerAngles.x + cameraPitch;
            }
            else
            {
                rotationY = rotationY + 360- cameraTransform.localEulerAngles.x - cameraPitch;
            }

            // Brings values above 180 back into the signed range that the clamp in CameraLook
            // works with.
            if (rotationY > 180)
            {
                rotationY -= 360;
            }
            lockCam = false;

        }

        private void CameraLook()
		{
            // Horizontal look turns the whole body, vertical look pitches only the camera, clamped
            // to plus or minus maxLookAngleY, with head-bob tilt added when enabled.
            if (!lockCam)
            {
                rotationX += SmartInputManager.lookHorizontal * Time.timeScale;
                rotationY += SmartInputManager.lookVertical * Time.timeScale;
                rotationY = Mathf.Clamp(rotationY, -maxLookAngleY, maxLookAngleY);

                //X Tilt and Y Pan
                Quaternion xQuat = nativeRotation * Quaternion.Euler(-1f * rotationY + (useHeadBob ? CameraHeadBob.xTilt * tiltForce : 0), cameraYaw, 0);
                Quaternion yQuat = nativeRotation * Quaternion.Euler(0, rotationX + (useHeadBob ? CameraHeadBob.yTilt * tiltForce : 0), 0);
                // Scaled against 50 fps: at 0.02 seconds per frame the step equals lookSmooth,
                // 0.721, so most of the remaining turn is applied each frame.
                float step = lookSmooth * (Time.smoothDeltaTime * 50f);
                cameraTransform.localRotation = Quaternion.Slerp(cameraTransform.localRotation, xQuat, step);
                m_Transform.localRotation = Quaternion.Slerp(m_Transform.localRotation, yQuat, step);

                //Camera Offset
                Vector3 newPos = Vector3.zero;
                newPos.x = m_Controller.center.x + cameraOffset.x + (useHeadBob ? CameraHeadBob.xPos * posForce : 0);
                // center.y is half the capsule height, so doubling it puts the camera at the
                // capsule top plus the offset; crouched at 1.25 with offset up 1 that is 2.25
                // before head-bob, and it follows the height during the animation.
                newPos.y = m_Controller.center.y * 2f + cameraOffset.y + (useHeadBob ? CameraHeadBob.yPos * posForce : 0);
                newPos.z = m_Controller.center.z + cameraOffset.z;
                cameraTransform.localPosition = newPos;
            }
		}
        #endregion
        #region footsteps
        private float nextStep;

		private IEnumerator StandUp()
        {
            Vector3 targetCenter = nativeCapsuleCenter;
			// isCrouched flips before the animation so speed and footstep volume change at once;
			// exact height and center are set after the smoothing ends.
			isCrouched = false;

            while (PlayCrouchAnimation(ref targetCenter, ref nativeCapsuleHeight))
            {
                yield return null;
            }

			m_Controller.height = nativeCapsuleHeight;
			m_Controller.center = targetCenter;
            crouching = false;
        }

        private IEnumerator SitDown()
        {
            Vector3 targetCenter = nativeCapsuleCenter;
			// Half the crouch height keeps the capsule bottom at the feet.
			targetCenter.y = crouchHeight / 2;
			isCrouched = true;

            while (PlayCrouchAnimation(ref targetCenter, ref crouchHeight))
            {
                yield return null;
            }

            m_Controller.height = crouchHeight;
            m_Controller.center = targetCenter;
            crouching = false;
        }

		//Returns true while crouch is playing
        private bool PlayCrouchAnimation(ref Vector3 targetCenter, ref float targetHeight)
		{
			// Smoothing time is five fixed steps, 0.1 seconds with the default step; crouchVel and
			// crouchVelVec carry the SmoothDamp velocity between calls.
			float animationDelay = Time.fixedDeltaTime * 5;
			m_Controller.height = Mathf.SmoothDamp(m_Controller.height, targetHeight, ref crouchVel, animationDelay);
			m_Controller.center = Vector3.SmoothDamp(m_Controller.center, targetCenter, ref crouchVelVec, animationDelay);

			// Completion is judged on center magnitude rounded to three decimals, so the height
			// can still differ slightly when it stops, which is why callers assign exact values
			// afterwards.
			return Math.Round(m_Controller.center.magnitude, 3) != Math.Round(targetCenter.magnitude, 3);
        }
		
		private void PlayFootStepAudio()
        {
            // On landing the landing sound plays with the current floor hit and step timing
            // restarts from the head-bob cycle so a footstep does not follow straight away.
            if (!prevGrounded && isGrounded)
            {
                m_FootstepSFXManager.PlayLandingSound(hitInfo);
                nextStep = CameraHeadBob.headBobCycle + stepInterval;
                moveDirection.y = 0f;

                return;
            }

			// A footstep plays each time the head-bob cycle advances stepInterval past the last
			// step, and only while grounded.
			if (CameraHeadBob.headBobCycle > nextStep)
            {
                nextStep = CameraHeadBob.headBobCycle + stepInterval;
                if (isGrounded)
                {
                    m_FootstepSFXManager.PlayFootStepSound(hitInfo);
                }
            }
        }
        #endregion
        #region ForsePushingRigidbody

        void OnControllerColliderHit(ControllerColliderHit hit)
        {
            Rigidbody body = hit.rigidbody;

            // Unity invokes this during Move, before Movement stores the new flags, so the
            // previous Move's flags are checked; contact only below skips pushing, otherwise a
            // non-kinematic body gets an impulse along the move direction at the contact point.
            if (collisionFlags != CollisionFlags.Below)
                if (body != null && !body.isKinematic)
                    body.AddForceAtPosition(hit.moveDirection, hit.point, ForceMode.Impulse);

        }
        #endregion
    }
}
