/*
 * Drives a rolling ball that switches between a hard mode and a sticky mode, pushing gravity,
 * drag, steering, sticking and jump forces into its Rigidbody each physics step, while per-frame
 * updates spin the visible surface, orient the critter inside it, deform the goo lattice and aim
 * the roll particles. Three shared timers (inAirTimer, stickTimer, jumpTimer) decide ground
 * contact through HasGroundContact. Collision callbacks reset those timers via
 * GenericCollisionEvent, and LateUpdate clears the per-frame collision flags. The camera transform
 * and particle objects come from SetCameraTC and SetParticleGOs and are used directly by the
 * update steps, so callers set them before play.
 */
using UnityEngine;
using System;
using System.Collections;

public class BallController : MonoBehaviour {
	
	/// <summary>
	/// Carries the GooLattice and GooballCollider components; UpdateBallSurface spins it and moves
	/// it onto the ball every frame.
	/// </summary>
	public GameObject surface;						// The surface that wraps the ball
	
	/// <summary>
	/// Start takes its first child as critterPivotInverse and that child's first child as the
	/// critter.
	/// </summary>
	public Transform critterPivot;
	
	/// <summary>
	/// When true, each active physics step ends with DebugOutput drawing the contact, crawl and
	/// forward rays.
	/// </summary>
	public bool debug = false;
	
	/// <summary>
	/// Seconds for stickyness to climb from 0 to 1 while holding the sticky button on the ground;
	/// off the ground it climbs five times faster.
	/// </summary>
	public float stickyStartTime;
	/// <summary>
	/// stickynessLook falls over this many seconds after release, while stickyness falls twice as
	/// fast; with 0.5, stickyness drops from 1 to 0 in 0.25 s.
	/// </summary>
	public float stickyStopTime;
	
	// Speeds
	
	public float steerPower;					// Steering power
	public float steerWhileFlyingTime;		// How long to keep steering while jumping up and hitting your head, still a bit better to hitting the wall.
	/// <summary>
	/// Forward force is scaled by (max - speed) / max clamped to 0..1: with 10 and a forward speed
	/// of 6 the force is 0.4 of full.
	/// </summary>
	public float steerMaxFwdSpeed;				// Max forward speed when steering forward
	/// <summary>
	/// The side limit handed to MaxSpeedScale is this times the speed along the camera forward
	/// times 3, so side steering grows with forward speed.
	/// </summary>
	public float steerMaxSideSpeed;				// Max speed when steering sideways
	/// <summary>
	/// Used when steering against the current motion or from a standstill along the camera forward.
	/// </summary>
	public float steerBreakingFactor;			// How fast you steer when steering backwards. 1 = forward steer speed, 0.1 = ten times slower
	/// <summary>
	/// Target speed of a full stick input while stuck; travel mode uses
	/// steerMaxSpeedStickyTravelmode instead.
	/// </summary>
	public float steerMaxSpeedSticky;			// Max speed when sticky. SetTravelMode() modifies this further
	/// <summary>
	/// The smoothed tilt inputs in -1..1 are multiplied by this, so with 10 a full stick tilts 10
	/// degrees about each axis.
	/// </summary>
	public float steerTiltDeg;					// How much we can tilt the level, in degrees
	/// <summary>
	/// FixedUpdate rescales velocity down to this magnitude, even while inactive.
	/// </summary>
	public float maxSpeed; 					// Max global speed
	
	/// <summary>
	/// Per-frame lerp factor from the current surface spin toward pure rolling spin in hard mode: 1
	/// follows rolling exactly, 0 keeps the old spin.
	/// </summary>
	public float surfaceSlideWhenHard;		// How much can we spin the surface when hard without sticky?
	
	/// <summary>
	/// While inAirTimer is below this, HasGroundContact is true, jumps are allowed and the surface
	/// spin and critter leveling follow the contact.
	/// </summary>
	public float groundContactBias;		// How long to wait after reaching the ground before all sorts of ground detection things are enabled
		
	/// <summary>
	/// Squared once in MemorizeDefaults and compared with the squared velocity change of one
	/// physics step.
	/// </summary>
	public float bumpSpeed;						// How hard you must bump to get stuck messages
	
	public float critterLevelSpeed;			// How fast the critter levels itself when steering, ignoring the surface
	/// <summary>
	/// Squared in MemorizeDefaults; leveling runs only while the tumble angular speed stays below
	/// it.
	/// </summary>
	public float critterTumbleSpeed;				// Under this critter will try to level iself
	
	public float directionSpeedGamma;			// Gamma for turning towards movement direction
	public float directionSpeedGammaFwd;		// Gamma for turning towards movement direction when just flying/moving forward
	public float directionSpeedGammaNosteer;	// Gamma for turning towards movement direction, when not steering
	/// <summary>
	/// Scales the Slerp step that turns fwd toward the velocity, both in the air and on the ground.
	/// </summary>
	public float directionChangeSpeed;			// How fast to turn towards movement direction
	
	/// <summary>
	/// Per-second rate at which the critter tumble catches up with the surface spin in hard mode;
	/// critterStickyDrag is used in sticky mode.
	/// </summary>
	public float critterDrag;					// How fast the critter tumbles
	public float critterStickyDrag;			// How fast the critter tumbles
	
	// Jelly
	
	public float stickyColliderSquash;		// Multiplied by the sticky-ness to squash the collider radius
	/// <summary>
	/// The lattice snapBack is lerped from 1 toward this as stickynessLook grows.
	/// </summary>
	public float stickySnapBack;				// Multiplied by the sticky-ness to make the stickyness snap back faster
	public float stickyForceScale;				// How much stickyness snaps back in response to forces. Realy high number in, might sense
	
	// Actual jelly wobblyness
	
	public float latticeWidthBase;				// The width of the lattice control points in sticky mode
	public float latticeWidthMid;				// The width of the lattice control points in sticky mode
	public float latticeWidthTop;				// The width of the lattice control points in sticky mode
	
	// Jumping
	public float jumpForceHard;
	/// <summary>
	/// A jump adds a velocity change equal to the force vector, because FixedDoJump scales it by
	/// mass over the step time; hard jumps go straight up, sticky ones along jumpDirection.
	/// </summary>
	public float jumpForceSticky;
	/// <summary>
	/// In degrees: contact normals this close to up give a straight-up jump, this close to down a
	/// straight-down one.
	/// </summary>
	public float jumpUpAngle; 					// Any jump from this angle from up will make you jump straight up		
	
	// Gravity
	
	public float gravityOnGround;				//  Used on spheres marked as ground
	public float gravityInAir; 					//  The higher the more annoying it is to trick it
	/// <summary>
	/// In FixedDoGravity this times 5 scales gravity during a fresh sticky contact on a Nonsticky
	/// surface.
	/// </summary>
	public float gravityStickyFactor;			//  Multiply this with gravityOnGround when sticking

	// Sparks and splats
	
	public float rollSparksThreshold;			// The speed that gives off sparks
	public float rollSparksTop;				// The speed of the max amount of sparks
	
	/// <summary>
	/// Drag deceleration set when play stops, or at the first contact after a falling stop.
	/// </summary>
	public float stopPlayBrake;				// How fast the ball stops when play is aborted
	public float stickyRegainScale;           // How fast the ball looses speed when recovering from jumping over teh deadzone	
	public float stickyRegainThreshold;
	
	// FX
	
	private GameObject rollSparks;
	private GameObject rollSplats;
	private AnimationClip rollSparksAnim;
			
	// State
		
	private bool isActive = false;

	/// <summary>
	/// While nonzero, gravity is skipped and the value counts down once per physics step.
	/// </summary>
	private int stillWait = 0;	
	
	private bool beforePlay;
		
	private float stickyness = 0f;	// This is how deformed we are, used to determine how sticky we are
	private float stickynessLook = 0f;	// This is how deformed we look, used to over shoot when transitioning to sticky
	private bool isSticky = false;	// This is the state we are in, true = sticky
	
	/// <summary>
	/// Grows while sticky with a defined contact and ground contact, otherwise drops to 0 and stays
	/// 0 during a jump; a positive value enables sticky steering and switches off most gravity.
	/// </summary>
	private float stickTimer = 0f;	// This timer allows us to ignore negative to ground when switching to sticky
	/// <summary>
	/// Kept in 0..4; PreparingForJump maps 1..2 onto 0..1.
	/// </summary>
	private float noSteerTimer;		// Time we haven't steered for
	/// <summary>
	/// Grows by the step time every active physics step and is reset to 0 by GenericCollisionEvent
	/// when no jump is pending.
	/// </summary>
	private float inAirTimer;		// Time since we touched the ground

	
	// Directions	
	
	private Vector3 fwd;		// Pointing out the eye of the critter, projected to the surface
	
	// Normals
	
	private Vector3 contactNormal;
	/// <summary>
	/// The contact normal with the level tilt removed, as the untilted level would see it.
	/// </summary>
	private Vector3 contactNormalUntilted;
	/// <summary>
	/// The most upward untilted hit normal of the last sticky scan, or down when nothing was hit;
	/// FixedStick uses it to lose grip under overhangs.
	/// </summary>
	private Vector3 minContactNormalUntilted;
	/// <summary>
	/// Turns toward contactNormal at up to 60 degrees per second so the critter pivot does not
	/// snap.
	/// </summary>
	private Vector3 crawlNormal;
	private Vector3 latticeUp;
	
	// Components
	
	private Transform cameraTransform;
	
	/// <summary>
	/// Found by tag in Start; UpdateTiltLevel calls Tilt on it every active physics step.
	/// </summary>
	private LevelTilter levelPivot;
	private Transform critterPivotInverse;
	private Transform critter;
	
	// Momentum
	
	private Vector3 surfaceAngularVel;
	/// <summary>
	/// Lags behind surfaceAngularVel at a drag rate so the critter tumbles behind the shell.
	/// </summary>
	private Vector3 tumbleAngularVel;

	// Velocity	
	
	private Vector3 lastVelocity;
	
	// Variables used for knowing if we collided
	
	private bool collisionSinceLastFrame;
	
	// Stop at play
	
	private bool stopPlayFalling;
	
	// Jump needs to reset the constant drag that is added
	
	private bool jumpButtonSavedState;
	/// <summary>
	/// Set to 0.15 by UnStick and counted down in FixedInJump; while positive, HasGroundContact is
	/// false and sticking, sticky steering and contact resets are paused.
	/// </summary>
	private float jumpTimer;
	/// <summary>
	/// Forces full in-air gravity from a jump until the next contact.
	/// </summary>
	private bool inJump;	
	
	// Surface velocity
	
	private GameObject standingOn;
	
	/// <summary>
	/// World position of the ball after the last carry step, and the same point in the object's
	/// local space.
	/// </summary>
	private Vector3 standingOnPos;
	private Vector3 standingOnLocalPos;
	private Quaternion standingOnRot;
	/// <summary>
	/// Velocity of the object at the contact point, derived from how far that local point moved in
	/// one step.
	/// </summary>
	private Vector3 surfaceVelocity;
	
	/// <summary>
	/// True when every sticky hit has the tag, which also holds when nothing was hit; both are
	/// false in hard mode.
	/// </summary>
	private bool onNonstickySurface;
	private bool onSemistickySurface;
	/// <summary>
	/// True when the last scan found a non-trigger surface.
	/// </summary>
	private bool contactNormalDefined;
	
	/// <summary>
	/// Rotation built from the tilt inputs; FactorOutLevelTilt applies its inverse.
	/// </summary>
	private Quaternion levelPivotTilt;
	
	/// <summary>
	/// Average contact point from the last collision callback; zero means no contact and is
	/// restored at the end of each active Update.
	/// </summary>
	private Vector3 contactPosition;

	/// <summary>
	/// Velocity at the end of the previous physics step, compared by FixedDidBump.
	/// </summary>
	private Vector3 lastVelFixed;

	/// <summary>
	/// Set by any collision event and cleared in LateUpdate; counts as ground contact until then.
	/// </summary>
	private bool didCollide;	
	
	private int count = 0;	

	/// <summary>
	/// Only ever set to true by SetTravelMode; it raises the sticky steering speed and stops the
	/// ball from losing grip.
	/// </summary>
	private bool travelMode = false;
	
	/// <summary>
	/// While sleeping, a sticky ball takes the upright critter branch in UpdateCritter.
	/// </summary>
	private bool isSleeping = false;
	
	private float baseElasticity;
	private float baseBounce;
	/// <summary>
	/// Captured from the unsquashed collider; FixedColliderSetup derives every squashed radius from
	/// it.
	/// </summary>
	private float baseRadius;
	private float baseFriction;
	private float baseCircumference;
	
	/// <summary>
	/// Deceleration per unit mass applied along the velocity by FixedDoConstantDrag.
	/// </summary>
	private float currentConstantDrag = 0;
	/// <summary>
	/// Restored each step when sticky, fully hard or airborne, replacing any stop brake or the zero
	/// set by UnStick.
	/// </summary>
	private float baseConstantDrag = 0.07f;
	
	/// <summary>
	/// Squared thresholds let the comparisons skip square roots.
	/// </summary>
	private float sqrBumpSpeed;
	private float sqrCritterTumbleSpeed;
	
	/// <summary>
	/// Recomputed every active frame by CalculateJumpDirection.
	/// </summary>
	private Vector3 jumpDirection = Vector3.up;
	
	/// <summary>
	/// Smoothed tilt inputs in -1..1 that follow the tilt axes at limited rates.
	/// </summary>
	private float horiz = 0f;
	private float vert = 0f;

	private const string verticalAxis = "Vertical";
	private const string horizontalAxis = "Horizontal";
	private const string verticalTiltAxis = "VerticalTilt";
	private const string horizontalTiltAxis = "HorizontalTilt";

	/// <summary>
	/// Returned by GetBall.
	/// </summary>
	private static BallController currentBall = null;
	
    /// <summary>
    /// Unity can run MonoBehaviour constructors outside normal scene loading, so currentBall holds
    /// the last constructed instance.
    /// </summary>
    public BallController() 
	{
	    currentBall = this;
    }
    
	/// <summary>
	/// MemorizeDefaults must run here, before the first FixedColliderSetup resizes the collider, so
	/// baseRadius is the unsquashed size.
	/// </summary>
	void Start()
	{
		levelPivot = GameObject.FindGameObjectWithTag("GooLevelPivot").GetComponent(typeof(LevelTilter)) as LevelTilter;
		// critterPivot holds critterPivotInverse, which holds the critter.
		critterPivotInverse = critterPivot.GetChild(0);
		critter = critterPivotInverse.GetChild(0);
		
		MemorizeDefaults();
		
		// fwd starts as the ball's local forward expressed in world space.
		fwd = transform.TransformDirection(Vector3.forward);
		contactNormal = Vector3.up;
		contactNormalUntilted = Vector3.up;
		minContactNormalUntilted = Vector3.up;
		crawlNormal = Vector3.up;
		latticeUp = Vector3.up;
		levelPivotTilt = Quaternion.identity;
	}
    

	/// <summary>
	/// The surface, critter and roll effects update even while inactive; only the lattice, jump
	/// direction and velocity bookkeeping need play to be running.
	/// </summary>
	public void Update()
	{
		
		// Without a Rigidbody the whole frame is skipped.
		if (rigidbody == null)
		{
			return;	
		}
		
		UpdateBallSurface();
		
		UpdateCritter();
		
		UpdateRollFX();
		
		if (!isActive) 
		{
			// Holds the ball still between frames while play is off.
			rigidbody.velocity = Vector3.zero;
			return;
		}
		
		UpdateLattice();
		
		CalculateJumpDirection();

		lastVelocity = rigidbody.velocity;		
		
		// Cleared so the next collision callbacks fill it again; UpdateTiltLevel and UpdateRollFX
		// read zero as no contact.
		contactPosition = Vector3.zero;		

	}
	
	/// <summary>
	/// Runs after every Update, so didCollide covers only contacts reported since the previous
	/// LateUpdate.
	/// </summary>
	public void LateUpdate() {
		didCollide = false;
		collisionSinceLastFrame = false;
	}
	
	private void FixedUpdate()
	{	
		// Gravity also runs after StopPlay(true) until the next contact clears stopPlayFalling.
		if (isActive || stopPlayFalling) {
			if (stillWait == 0) {
				FixedDoGravity();
			}
		}
		
		if (stillWait != 0)
		{
			stillWait--;
		}
		
		FixedDoConstantDrag();
		
		UpdateFwd();
		
		float speed = rigidbody.velocity.magnitude;
		
		// With maxSpeed 20 and speed 25 the velocity is multiplied by 0.8.
		if (speed > maxSpeed)
		{
			rigidbody.velocity *= maxSpeed / speed;
		}
		
		if (!isActive) {
			return;
		}
		
		// Tilt is updated before the contact scan so FactorOutLevelTilt uses this step's tilt; the
		// state update precedes the collider resize because the radius depends on stickynessLook.
		UpdateTiltLevel();
		
		FixedUpdateState();		
		
		FixedColliderSetup();
		
		// Counting the jump timer down before the scan keeps stickTimer at 0 for the whole jump.
		FixedInJump();
		
		FixedCalculateContactNormal();
		
		if (contactNormalDefined && isSticky && HasGroundContact())
		{
			stickTimer += Time.deltaTime;
		} 
		else 
		{
			stickTimer = 0.0f;
		}
		
		// This is the trick to make it rotate correctly

		if (isSticky)
		{			
			// Rolls without slipping: angular velocity is n cross the tangential velocity over r;
			// normal up, velocity (2,0,0) and r 0.5 give (0,0,-4).
			rigidbody.angularVelocity = Vector3.Cross(contactNormal, Vector3.Exclude(contactNormal, rigidbody.velocity)) / GetRadius();
		}
		
		FixedSteerBall();
		
		FixedStick();	
		
		if (contactNormalDefined) {
			// A defined contact re-grounds the ball every step even without a physics collision
			// callback.
			GenericCollisionEvent();
		}
		
		// A jump fires only on the step the button goes from released to pressed.
		bool jumpButtonState = Input.GetButton("StateUp");
		
		if (jumpButtonState && !jumpButtonSavedState)
		{
			FixedDoJump();
		}
		
		jumpButtonSavedState = jumpButtonState;
		
		FixedDidBump();
		
		// Incremented after GenericCollisionEvent, so a grounded ball ends each step with
		// inAirTimer equal to one step time.
		inAirTimer += Time.deltaTime;
		
		lastVelFixed = rigidbody.velocity;

		// Only a hard ball still losing stickyness on the ground keeps its reduced drag.
		if (isSticky || stickyness <= 0.0f || !HasGroundContact()) {
			currentConstantDrag = baseConstantDrag;
		}
		
		if (debug) {
			DebugOutput();
		}	
	}
	
	/// <summary>
	/// Radius is (1 - look * (1 - squash)) * base: base 0.5, squash 0.6 and look 0.5 give 0.4.
	/// Angular velocity is multiplied by old over new radius, keeping the surface speed the same as
	/// the collider shrinks or grows.
	/// </summary>
	private void FixedColliderSetup() {
		float oldRadius = GetRadius();
		float newRadius = (1.0f - stickynessLook * (1.0f - stickyColliderSquash)) * baseRadius;
		
		float newScale = (newRadius - oldRadius) / oldRadius;
		
		if (Mathf.Abs(newScale) > Mathf.Epsilon) {
			rigidbody.angularVelocity *= 1 / (1.0f + newScale);
		}
		
		(GetComponent(typeof(SphereCollider)) as SphereCollider).radius = newRadius;
	}
	
	/// <summary>
	/// Sticky mode scans a sphere of rays on the Default layer to average the surrounding normals;
	/// hard mode casts one ray down from the top of the ball, 2.1 radii long, only to detect
	/// ground. Either way the common hit object drives the carry-along movement.
	/// </summary>
	private void FixedCalculateContactNormal() 
	{
		Collider[] surfaceColliders;
		
		if (isSticky) 
		{
			Vector3 normalSum = Vector3.zero;
			minContactNormalUntilted = Vector3.down;		

			ArrayList colliders = new ArrayList();			

			// This casts 1 + 6*10 + 1 = 62 rays of length baseRadius. The two poles (j = 0 and j =
			// 7) get a single ray each. Pitch steps by 180/7 degrees from -90 to 90, and yaw steps
			// by 360/n degrees around each ring.
			for (int j = 0; j < 8; j++) {
				int n = 10;

				if (j == 0) {
					n = 1;
				}
				
				if (j == 7) {
					n = 1;
				}
				
				for(int i = 0; i < n; i++) {

					Quaternion q = Quaternion.Euler(-90f + j * 180f / 7f, i * 360f / n, 0);

					RaycastHit hitinfo;

					if (Physics.Raycast(transform.position, q * Vector3.forward , out hitinfo, baseRadius, 1))
					{
						// Triggers are ignored so they neither hold the ball nor bend the normal.
						if (!hitinfo.collider.isTrigger) {
							colliders.Add(hitinfo.collider);

							normalSum += hitinfo.normal;

							Vector3 untilted = FactorOutLevelTilt(hitinfo.normal);

							// Keeps the most upward untilted hit, later compared against straight
							// down.
							if (untilted.y > minContactNormalUntilted.y) {
								minContactNormalUntilted = untilted;
							}
						}
					}
				}
			}

			surfaceColliders = ((Collider[]) colliders.ToArray(typeof(Collider)));

			if (surfaceColliders.Length > 0) {
				contactNormalDefined = true;

				// The average of the hit normals, normalized; two opposite hits give a zero vector.
				contactNormal = Vector3.Normalize(normalSum * (1.0f / surfaceColliders.Length));
				contactNormalUntilted = FactorOutLevelTilt(contactNormal);
				
				// At most 60 degrees per second, scaled by the step time.
				crawlNormal = Vector3.RotateTowards(crawlNormal, contactNormal, 60 * Mathf.Deg2Rad * Time.deltaTime, 0);
			} else {
				// With no hits, every normal falls back to world up.
				contactNormalDefined = false;
				contactNormal = Vector3.up;
				contactNormalUntilted = contactNormal;
				crawlNormal = contactNormal;
			}

			bool onNonsticky = true;
			bool onSemisticky = true;

			foreach (Collider collider in surfaceColliders) {
				if (collider.tag != "Nonsticky") {
					onNonsticky = false;
				}

				if (collider.tag != "Semisticky") {
					onSemisticky = false;
				}
			}

			onNonstickySurface = onNonsticky;
			onSemistickySurface = onSemisticky;
		}
		else 
		{
			float radius = GetRadius();
			
			surfaceColliders = new Collider[0];
			
			contactNormalDefined = false;
			
			RaycastHit hitinfo;
			// Starts one radius above the centre, so the ray reaches 1.1 radii below it.
			if (Physics.Raycast(transform.position + Vector3.up * (radius), -Vector3.up , out hitinfo, radius * 2.1f, 1) && !hitinfo.collider.isTrigger) {

				surfaceColliders = new Collider[1];
				surfaceColliders[0] = hitinfo.collider;
				
				contactNormalDefined = true;
				
			}
			
			contactNormal = Vector3.up;
			contactNormalUntilted = contactNormal;
			crawlNormal = contactNormal;
			
			onNonstickySurface = false;
			onSemistickySurface = false;
		}
		
		
		// Update standing on gameobject		
		
		if (surfaceColliders.Length > 0) {
			// standingOn is set only when all contact colliders share one object.
			GameObject same = surfaceColliders[0].gameObject;
			
			foreach(Collider collider in surfaceColliders) {
				if (collider.gameObject != same) {
					same = null;
					break;
				}
			}
			
			if (same != null) {
				// Movement is applied only when the object was already under the ball last step;
				// the first contact step just records the reference point.
				if (same == standingOn) {
					
					Vector3 newStandingPos = same.transform.TransformPoint(standingOnLocalPos);
					Vector3 surfaceMovement = newStandingPos - standingOnPos;
					
					// Above 0.8 stickyness, fwd rotates by how the contact point swung around the
					// object's origin, so the critter turns with it.
					if (stickyness > 0.8) {
						Vector3 dir = same.transform.rotation * standingOnLocalPos;					
						Quaternion rot = Quaternion.FromToRotation(dir, dir + surfaceMovement);
						fwd = rot * fwd;
					}					
					
					surfaceVelocity = surfaceMovement / Time.deltaTime;	
					
					// Horizontal carry scales from 10% at stickyness 0 to 100% at 1 (0.5 gives
					// 55%); vertical carry is always full.
					surfaceMovement.x = surfaceMovement.x * (stickyness * 0.9f + 0.1f);
					surfaceMovement.z = surfaceMovement.z * (stickyness * 0.9f + 0.1f);
					
					transform.position += surfaceMovement;
	
					// A nearly hard ball also gains a small share of the object's velocity.
					if (stickyness < 0.2f) {
						rigidbody.velocity += surfaceVelocity * Time.deltaTime * 0.3f * (1.0f - stickyness);
					}
				} 

				// Re-recorded after the carry so the next step measures only the object's new
				// motion.
				standingOnPos = transform.position;
				standingOnLocalPos = same.transform.InverseTransformPoint(standingOnPos);
			}
			
			standingOn = same;
		} else {
			standingOn = null;
		}		
	}
	
	/// <summary>
	/// Gravity is lerped from ground to air strength by time airborne: at 0.075 s it is halfway. It
	/// is scaled, then applied as force times mass so the acceleration does not depend on mass.
	/// </summary>
	private void FixedDoGravity()
	{
		float gravityScale = 1.0f;
		
		const float inAirTimeToTest = 0.15f;
		
		float inAirPercentage = Mathf.Clamp(inAirTimer / inAirTimeToTest, 0, 1);
		
		// A jump uses full in-air gravity at once.
		if (inJump) {
			inAirPercentage = 1.0f;
		}
		
		float gravity = Mathf.Lerp(gravityOnGround, gravityInAir, inAirPercentage);
		
		float scale;
		
		// A freshly stuck ball feels no gravity unless it sits on a Nonsticky surface.
		if (inAirTimer < groundContactBias && stickTimer > 0){
			
			if (onNonstickySurface) {
				scale = gravityStickyFactor * 5;
			} else {
				scale = 0;
			}
			
		} else {
			
			scale = gravityScale;
			
			if (HasGroundContact()) {
				// On the ground, scale is adjusted by a curve of the vertical velocity divided by
				// 30.
				scale -= Mathf.Gamma(rigidbody.velocity.y, 3, 2) / 30.0f;
			}			
		}
		
		float finalGravity = gravity * scale;
		
		rigidbody.AddForce(new Vector3(0, -finalGravity * rigidbody.mass, 0));			
	}
	
	/// <summary>
	/// Decelerates by currentConstantDrag along the velocity, capped at the force that would stop
	/// the ball in one step, so drag never reverses the motion; zero velocity gives zero force.
	/// </summary>
	private void FixedDoConstantDrag()
	{
		float constantDrag = -currentConstantDrag * rigidbody.mass;
		Vector3 force;

		Vector3 strongestForce = (rigidbody.velocity * -rigidbody.mass) / Time.fixedDeltaTime;
		
		force = constantDrag * rigidbody.velocity.normalized;
		
		if (force.sqrMagnitude > strongestForce.sqrMagnitude) {
			force = strongestForce;
		}
		
		rigidbody.AddForce(force);
	}
	
	
	/// <summary>
	/// Left at zero in sticky mode; GetSteerAcceleration returns it.
	/// </summary>
	Vector3 steerAcceleration;

	
	/// <summary>
	/// Sticky steering writes velocity directly in a frame built from the crawl normal and camera
	/// right. Hard steering adds camera-relative forces only while touching ground.
	/// </summary>
	private void FixedSteerBall()
	{
		float steerVertical = Mathf.Clamp(Input.GetAxis(verticalAxis), -1, 1);
		float steerHorizontal = Mathf.Clamp(Input.GetAxis(horizontalAxis), -1, 1);
		
		steerAcceleration = Vector3.zero;
		
		Vector3 steerForce = Vector3.zero;
		
		float length = Mathf.Sqrt(steerHorizontal * steerHorizontal + steerVertical * steerVertical);
				
		// Diagonal input (1,1) has length 1.414 and becomes 0.707 on each axis.
		if (length > 1.0f) {
			steerVertical /= length;
			steerHorizontal /= length;			
		}
		
		// While jumping, stickTimer is 0, so the hard branch runs and steers only with ground
		// contact.
		if (stickTimer > 0 && jumpTimer == 0) {
			Vector3 side = Vector3.Normalize(Vector3.Cross(crawlNormal, cameraTransform.TransformDirection(Vector3.right)));
			Vector3 fwd = Vector3.Normalize(Vector3.Cross(side, crawlNormal));		
			
			// Gamma curves soften small stick deflections; horizontal input maps to the frame's
			// fwd and vertical input to the negative side axis.
			Vector3 velocity = Mathf.Gamma(steerHorizontal, .5f, 2) * fwd + -Mathf.Gamma(steerVertical, .5f, 2) * side;
			

			if(travelMode)
			{
				velocity *= steerMaxSpeedStickyTravelmode;
			}
			else
			{
				velocity *= steerMaxSpeedSticky;
			}
			
			Vector3 oldVelocity = rigidbody.velocity; 

			// A ball slower than the target snaps to it; a faster one approaches by 3 * stickyness
			// * step time of the gap each step.
			if (oldVelocity.sqrMagnitude < velocity.sqrMagnitude) {
				rigidbody.velocity = velocity;
			} else {
				Vector3 diff = velocity - rigidbody.velocity;
				
				rigidbody.velocity += Time.deltaTime * 3 * stickyness * diff;
			}
			
			// On Nonsticky surfaces the ball is kept sliding down at no less than 0.5.
			if (onNonstickySurface && rigidbody.velocity.y > -0.5f) {
				rigidbody.velocity = new Vector3(rigidbody.velocity.x, -0.5f, rigidbody.velocity.z);
			}
		} else {
			
			if (HasGroundContact()) {
				Vector3 cameraFwd = cameraTransform.TransformDirection(Vector3.forward);

				if (steerHorizontal != 0)
				{
					Vector3 cameraSide = cameraTransform.TransformDirection(Vector3.right);
					// The flattened side vector is not renormalized, so a tilted camera gives
					// weaker side force.
					cameraSide.y = 0;
					
					float maxSpeedScale = MaxSpeedScale(rigidbody.velocity, cameraSide, steerHorizontal, steerMaxSideSpeed * Vector3.Dot(rigidbody.velocity, cameraFwd) * 3);	
					
					if (maxSpeedScale > 0) {
						steerForce = steerHorizontal * cameraSide * maxSpeedScale;
					}
				}
				
				if (steerVertical != 0)
				{
					cameraFwd.y = 0;
	
					// Renormalized only when the flattened forward keeps some length, avoiding a
					// division by almost zero for a near-vertical camera.
					float fwdLength = cameraFwd.magnitude;
					
					if (fwdLength > .1f) {
						cameraFwd /= fwdLength;
					}				
					
					float speed = Vector3.Dot(rigidbody.velocity, cameraFwd);
										
					float fwdMaxSpeedScale = 1;
					
					bool wantForwardSteer = steerVertical > 0 && speed > 0;
					bool wantBackwardSteer = steerVertical < 0 && speed < 0;
					
					if (wantForwardSteer) {
						fwdMaxSpeedScale = Mathf.Clamp((steerMaxFwdSpeed - speed) / steerMaxFwdSpeed, 0, 1);
					} else if (wantBackwardSteer) {
						// Pushing further backward while already moving backward adds no force.
						fwdMaxSpeedScale = 0;					
					} else {
						fwdMaxSpeedScale = steerBreakingFactor;
					}
					
					steerForce += steerVertical * cameraFwd * fwdMaxSpeedScale;
				}
				
				// Multiplying by mass makes the acceleration steerForce * steerPower.
				rigidbody.AddForce( steerForce * steerPower * rigidbody.mass);
			}
			
			steerAcceleration = (steerForce / rigidbody.mass) * Time.deltaTime;			
		}
		
	}
	
	/// <summary>
	/// Acts only when sticky with a defined contact and no jump pending: late in a contact it
	/// flattens and caps velocity, early on it turns velocity along the surface and may release or
	/// press the ball onto it.
	/// </summary>
	private void FixedStick()
	{
		
		if( contactNormalDefined && isSticky && jumpTimer == 0)
		{
					
			// Late in a contact, velocity is flattened onto the surface and capped at a speed of 4.
			if (inAirTimer > groundContactBias)
			{					
				rigidbody.velocity = Vector3.Exclude(contactNormal, rigidbody.velocity);
				
				float lengthInAirSqr = rigidbody.velocity.sqrMagnitude;
				
				if (lengthInAirSqr > 16)
				{
					rigidbody.velocity *= 4 / Mathf.Sqrt(lengthInAirSqr);
				}
			} 
			else
			{			
                // Speed is kept while direction is turned onto the surface: (3,-4,0) on an upward
                // normal becomes (5,0,0).
                Vector3 velocity = Vector3.Exclude(contactNormal, rigidbody.velocity);
                float oldSpeed = rigidbody.velocity.magnitude;
                
                Vector3 vel2 = (Vector3.Normalize(velocity) * oldSpeed);
                
                float newSpeed = vel2.magnitude;
                
                if (oldSpeed < Mathf.Epsilon) {
                	vel2 = Vector3.zero;
                } else if (newSpeed > oldSpeed) {
                	vel2 *= oldSpeed / newSpeed;
                }
                
				rigidbody.velocity = vel2;
				
				// Grip is lost when even the most upward normal is within stickyLoseGripAngle of
				// straight down, meaning only overhead surfaces were hit.
				if (!travelMode && Vector3.Angle(minContactNormalUntilted, Vector3.down) < stickyLoseGripAngle)
				{
					UnStick();
				} 
				else 
				{
					// If there is no cotnact, stick to ground lightly
	
					ArrayList colliders = new ArrayList();			
		
					for (int j = 0; j < 8; j++) {
						int n = 10;
		
						if (j == 0) {
							n = 1;
						}
						
						if (j == 7) {
							n = 1;
						}
						
						for(int i = 0; i < n; i++) {
		
							Quaternion q = Quaternion.Euler(-90f + j * 180f / 7f, i * 360f / n, 0);

							RaycastHit hitinfo;
							
							// Rays reach halfway between the squashed and base radius; with no
							// hit, the ball is nudged 0.005 toward the surface.
							if (Physics.Raycast(transform.position, q * Vector3.forward , out hitinfo, Mathf.Lerp(GetRadius(), baseRadius, 0.5f), 1))
							{
								colliders.Add(hitinfo.collider);
							}
						}
					}
		
					Collider[] testSurfaceColliders = ((Collider[]) colliders.ToArray(typeof(Collider)));
	
					if (testSurfaceColliders.Length == 0)
					{
						rigidbody.position += -contactNormal * 0.005f;
					}
				}
			}
		}				
	}

	/// <summary>
	/// Jumps only inside the contact window. Sticky jumps drop vertical velocity, push along
	/// jumpDirection and turn fwd 80% toward it; hard jumps go straight up, and only sticky ones
	/// keep the surface's velocity.
	/// </summary>
	private void FixedDoJump()
	{
		if (inAirTimer < groundContactBias)
		{	
			inJump = true;		

			Vector3 force;

			if (isSticky) {
				rigidbody.velocity = new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z);
				
				force = jumpDirection * jumpForceSticky;
				
				fwd = Vector3.Slerp(fwd, jumpDirection, 0.8f);
			} else {
				force = Vector3.up * jumpForceHard;
			}
			
			UnStick();	
			
			if (standingOn != null) {
				
				if (isSticky) {
					rigidbody.velocity += surfaceVelocity;
				}
				
				surfaceVelocity = Vector3.zero;
				standingOn = null;
			}
						
			// Dividing by the step time makes the velocity change equal the force vector.
			rigidbody.AddForce(force * rigidbody.mass / Time.deltaTime);			
			
			BroadcastMessage("BallJumped", isSticky);			
		}
	}

    // Resets jump timer and such this puts the ball into falling mode
    public void UnStick()
    {
	    // Turn off various timers
       inAirTimer = groundContactBias + 0.001f;
       // inAirTimer has just been pushed past groundContactBias so the ball counts as airborne at
       // once.
       stickTimer = 0.0f;
	    
       // Reset current drag from sticky trick
		currentConstantDrag = 0;

        noSteerTimer = 0;

        // For 0.15 s, FixedInJump keeps ground contact, sticking and contact resets suspended.
        jumpTimer = 0.15f;        
	}	
	
	/// <summary>
	/// Compares the squared velocity change of one step with sqrBumpSpeed: bumpSpeed 3 gives 9, so
	/// a change of (0,-4,0), squared 16, broadcasts BallBumped with that squared value.
	/// </summary>
	private void FixedDidBump()
	{
		float collisionalSpeed = (lastVelFixed - rigidbody.velocity).sqrMagnitude;
		
		if (collisionalSpeed > sqrBumpSpeed && HasGroundContact()) {			
			
			BumpInfo info;
			
			info.speed = collisionalSpeed;
			info.state = GetState();
						
			BroadcastMessage("BallBumped", info);						
		}
	}

	/// <summary>
	/// Turns fwd toward the velocity: in the air unless fwd points mostly up, on the ground at a
	/// rate shaped by a gamma chosen from the input. It then aligns fwd with the contact plane and
	/// updates noSteerTimer.
	/// </summary>
	private void UpdateFwd()
	{
		// Update fwd
		
		float steerVertical = Mathf.Clamp(Input.GetAxis(verticalAxis), -1, 1);
		float steerHorizontal = Mathf.Clamp(Input.GetAxis(horizontalAxis), -1, 1);
		
		bool steering = Math.Abs(steerVertical) > .1f;
		bool side = Math.Abs(steerHorizontal) > .1f;
		
		bool didSteer = side || steering;
		
		bool steerFwdOnly = steering && !side;

		float velMagnitude = rigidbody.velocity.magnitude;

		if (velMagnitude > .01f) {
			Vector3 vel = rigidbody.velocity;
			Vector3 velNorm = rigidbody.velocity / velMagnitude;
					
			vel.y = 0;
			float velMagnitudeHor = vel.magnitude;
		
			if (!HasGroundContact()) {
				// In air fwd
				
				if (Vector3.Dot(fwd, Vector3.up) < 0.8f)
				{
					fwd = Vector3.Slerp(fwd, velNorm, velMagnitude * directionChangeSpeed * Time.deltaTime);
				}
			} else {
				bool moving = !isSticky || didSteer;

				// On ground fwd

				if (moving) {
					if (velMagnitudeHor > 0.01f) {
						float gamma;
						
						if (steerFwdOnly) {
							gamma = directionSpeedGammaFwd;
						} else if (didSteer && steerHorizontal * Vector3.Dot(rigidbody.velocity, Vector3.right) > 0) {
							gamma = directionSpeedGamma;
						} else {
							gamma = directionSpeedGammaNosteer;
						}
						
						// Turn rate is a curve of speed minus 0.04, clamped to 0..3.
						float turnSpeed = Mathf.Clamp((Mathf.Gamma(velMagnitude, 1, gamma) - .04f), 0, 3);
						
						
						float dot = Vector3.Dot(fwd, velNorm);											
						const float dotGammaBias = 0.6f;

						// Backing straight away with fwd nearly opposite the velocity sets dot to
						// -1; 1 + dot is then zero and the turn is suppressed.
						if (Mathf.Abs(steerHorizontal) < .1f && Mathf.Abs(steerVertical) > 0 && dot < -0.925f) {
							dot = -1;
						}
						
						float critterSpeed = Mathf.Gamma(1 + dot, 2, dotGammaBias);
							
						fwd = Vector3.Slerp(fwd, velNorm, turnSpeed * critterSpeed * directionChangeSpeed * Time.deltaTime);
					}
				}
			}
		}
		
		if (inAirTimer < groundContactBias)
		{
			// fwd is projected onto the untilted contact plane and rotated toward it at up to 2
			// radians per second; if fwd is parallel to the normal, the camera forward is
			// projected instead.
			Vector3 proj = Vector3.Normalize(Vector3.Cross(Vector3.Cross(contactNormalUntilted, fwd), contactNormalUntilted));
			
			if (proj.sqrMagnitude > Mathf.Epsilon) {
				fwd = Vector3.RotateTowards(fwd, proj, Time.deltaTime * 2, 0);
			} else {
				proj = Vector3.Cross(Vector3.Cross(contactNormalUntilted, cameraTransform.TransformDirection(Vector3.forward)), contactNormalUntilted);
			
				if (proj.sqrMagnitude > Mathf.Epsilon) {
					fwd = proj;
				}
			}
		}
		
		fwd = Vector3.Normalize(fwd);

		// Resets when not stuck. Idle time rises to 2 and then jumps to 4; steering drains it
		// twice as fast and clears it once below 2.
		if (stickTimer == 0.0f)
		{
			noSteerTimer = 0.0f;
		} 
		else 
		{
			if (didSteer)	
			{
				noSteerTimer -= Time.deltaTime * 2;

				if (noSteerTimer < 2) {
					noSteerTimer = 0.0f;
				}
			}
			else
			{
				noSteerTimer += Time.deltaTime;
				
				if (noSteerTimer > 2)
				{
					noSteerTimer = 4;
				}
			}
		}
		
		noSteerTimer = Mathf.Clamp(noSteerTimer, 0.0f, 4);

	}
	
	/// <summary>
	/// Levels the critter toward a pose from jumpDirection (sticky) or fwd (hard) while grounded
	/// and not tumbling hard. It lets its tumble trail the surface spin and keeps the pivots on the
	/// ball.
	/// </summary>
	private void UpdateCritter()
	{		
		// Update the critter-axis
		if (isSticky && !isSleeping) {
			// Use if critter does rotate to level.
			// With critter:

			float steerVertical = Mathf.Clamp(Input.GetAxis(verticalAxis), -1, 1);
			float steerHorizontal = Mathf.Clamp(Input.GetAxis(horizontalAxis), -1, 1);
			
			if (tumbleAngularVel.sqrMagnitude < sqrCritterTumbleSpeed && inAirTimer < groundContactBias)
			{
				// Sticky leveling pauses only while steering purely forward or backward.
				if (Mathf.Abs(steerVertical) < 0.1f || Mathf.Abs(steerHorizontal) > 0.1f)
				{
					// An up vector mostly world up, leaning slightly against fwd.
					Vector3 up = Vector3.Lerp(-fwd, Vector3.up, 0.99f) ;
					
					Quaternion dirUp = Quaternion.LookRotation(-jumpDirection, up);
					
						critter.transform.rotation = Quaternion.Lerp(critter.transform.rotation, dirUp, critterLevelSpeed * Time.deltaTime);
				}
			}
		} else {
			// Critter upright:
			
			if (tumbleAngularVel.sqrMagnitude < sqrCritterTumbleSpeed && inAirTimer < groundContactBias)
			{									
				Quaternion dir = Quaternion.LookRotation(fwd, Vector3.up);
				
				critter.transform.rotation = Quaternion.Lerp(critter.transform.rotation, dir, critterLevelSpeed * Time.deltaTime);
			}											
		}
		
		Vector3 delta = surfaceAngularVel - tumbleAngularVel;
		
		if (isSticky) {
			// Tumble closes the gap to the surface spin at the drag rate per second.
			tumbleAngularVel += delta * critterStickyDrag * Time.deltaTime;
		} else {
			tumbleAngularVel += delta * critterDrag * Time.deltaTime;
		}
		
		critter.transform.RotateAround(tumbleAngularVel, tumbleAngularVel.magnitude * Time.deltaTime);
		
		critterPivot.transform.position = transform.position;
		
		// A zero angle gives the identity rotation, so the inverse pivot also ends at identity.
		critterPivot.rotation = Quaternion.AxisAngle(crawlNormal, 0);
		
		critterPivotInverse.rotation = Quaternion.Inverse(critterPivot.rotation); 
	}
	
	// Update the rolling FX direction and amount

	private void UpdateRollFX()
	{
		// Particle direction and amount follow velocity relative to the surface, which counts less
		// as the ball looks stickier; splats emit when sticky, sparks when hard.
		if (HasGroundContact())
		{						
	      		Vector3 vel = rigidbody.velocity - surfaceVelocity * (1.0f - stickynessLook);		

			float factor = Mathf.Clamp((vel.magnitude - rollSparksThreshold) / (rollSparksTop - rollSparksThreshold), 0, 1);

			if(isSticky)
			{
				rollSparks.particleEmitter.minEmission = 0;
				rollSplats.particleEmitter.minEmission = 100 * factor;
				
				rollSparks.particleEmitter.maxEmission = 0;
				rollSplats.particleEmitter.maxEmission = 100 * factor;
			}
			else
			{
				rollSparks.particleEmitter.minEmission = 100 * factor;
				rollSplats.particleEmitter.minEmission = 0;

				rollSparks.particleEmitter.maxEmission = 100 * factor;
				rollSplats.particleEmitter.maxEmission = 0;
			}
					
			if (vel.sqrMagnitude > 0.001f) {
				// The up vector is velocity-perpendicular in the vertical plane containing the
				// velocity.
				rollSparks.transform.rotation = Quaternion.LookRotation(vel, Vector3.Cross(Vector3.Cross(vel, Vector3.up), vel));
				rollSplats.transform.rotation = Quaternion.LookRotation(vel, Vector3.Cross(Vector3.Cross(vel, Vector3.up), vel));				
			}				

			// Emitters move only when a contact point was recorded this frame.
			if (contactPosition != Vector3.zero) {
				rollSparks.transform.position = contactPosition;			
				rollSplats.transform.position = contactPosition;							
			}
		}
		else
		{
			rollSparks.particleEmitter.minEmission = 0;
			rollSplats.particleEmitter.minEmission = 0;
			
			rollSparks.particleEmitter.maxEmission = 0;
			rollSplats.particleEmitter.maxEmission = 0;
		}
	}

	/// <summary>
	/// While grounded, the spin is the contact normal cross the relative velocity over the
	/// circumference, hard mode easing toward it; airborne, the last spin continues. With
	/// baseRadius 0.5 the circumference is about 3.14, so speed 3.14 gives spin magnitude 1.
	/// </summary>
	private void UpdateBallSurface()
	{
		if (inAirTimer < groundContactBias)
		{
			
			Vector3 surfaceMove = rigidbody.velocity - surfaceVelocity * (1.0f - stickynessLook);
			
				Vector3 cross = Vector3.Cross(contactNormal, surfaceMove / baseCircumference);			
			
			if (isSticky) {
				surfaceAngularVel = cross;
			} else {				
				surfaceAngularVel = Vector3.Lerp(surfaceAngularVel, cross, surfaceSlideWhenHard);
			}				
		}
		
		surface.transform.RotateAround(surfaceAngularVel, surfaceAngularVel.magnitude * Time.deltaTime);
		
		// Make sure that the surface is at the same position as the ball
		
		surface.transform.position = transform.position;
	}
			
	
	/// <summary>
	/// Holding StateDown means sticky. Entering sticky enables the lattice, zeroes friction and
	/// lets a grounded ball stick at once. Leaving it carries 80% of a moving object's velocity and
	/// leans fwd toward the contact normal by PreparingForJump.
	/// </summary>
	private void FixedUpdateState()
	{		
		bool targetSticky = Input.GetButton("StateDown");

		if (targetSticky && !isSticky)
		{			
			isSticky = true;
			
			BroadcastMessage("BecomingSticky");
			
			((GooLattice) surface.GetComponent(typeof(GooLattice))).enabled = true;
			((GooballCollider) surface.GetComponent(typeof(GooballCollider))).enabled = true;					
			
			collider.material.dynamicFriction = 0;
			collider.material.staticFriction = 0;			
			
			collider.material.frictionCombine = PhysicMaterialCombine.Minimum;
			collider.material.bounceCombine = PhysicMaterialCombine.Minimum;
				
			if (HasGroundContact()) {
				stickTimer += 1.0f;
			}
		} else if (!targetSticky && isSticky)
		{
			isSticky = false;
					
			BroadcastMessage("BecomingHard");
			
			if (standingOn != null) {

				if (surfaceVelocity.sqrMagnitude > 0.01f) {
					rigidbody.velocity += surfaceVelocity * 0.8f;
				}

				surfaceVelocity = Vector3.zero;
			}
			
			fwd =  Vector3.Lerp(fwd, contactNormalUntilted, PreparingForJump());
		}
		
		
		if (targetSticky && isSticky)
		{
			// With stickyStartTime 0.5 and a 0.02 step, stickyness rises 0.04 per step on the
			// ground and 0.2 in the air.
			float change = Time.deltaTime / stickyStartTime;

			if (!HasGroundContact()) {
				
				change *= 5.0f;
			}
			
			stickyness += change;
			stickynessLook += change;
		} else {
			float change = Time.deltaTime / stickyStopTime;
			
			stickyness -= change * 2;
			stickynessLook -= change;
		}
		
		stickyness = Mathf.Clamp(stickyness, 0f, 1f);
		stickynessLook = Mathf.Clamp(stickynessLook, 0f, 1f);

		// The goo components stay on until the look fully returns to hard.
		if (stickynessLook == 0) {
			((GooLattice) surface.GetComponent(typeof(GooLattice))).enabled = false;
			((GooballCollider) surface.GetComponent(typeof(GooballCollider))).enabled = false;
		}

		if (!isSticky) {
			// Hard-mode friction climbs back from zero to baseFriction as stickyness decays.
			collider.material.dynamicFriction = baseFriction * (1.0f - stickyness);
			collider.material.staticFriction = baseFriction * (1.0f - stickyness);
			collider.material.frictionCombine = PhysicMaterialCombine.Minimum;
			collider.material.bounceCombine = PhysicMaterialCombine.Minimum;
		}
	}

	/// <summary>
	/// Feeds the lattice a smoothed up vector, stickyness-dependent sizes and snap-back, and an
	/// impulse from the last frame's velocity change. Vertical change inside -1..1 is dead-zoned:
	/// 1.5 becomes 0.5, 0.4 and -0.3 become 0.
	/// </summary>
	private void UpdateLattice()
	{
		latticeUp = Vector3.Lerp(latticeUp, contactNormal, Time.deltaTime * 2.0f);
		((GooLattice) surface.GetComponent(typeof(GooLattice))).SetUpVector(latticeUp);
		
		
		float latticeLerp = Mathf.Gamma(stickynessLook, 1f, .5f);
		
		((GooLattice) surface.GetComponent(typeof(GooLattice))).baseSize = Mathf.Lerp(1, latticeWidthBase, latticeLerp);	
		((GooLattice) surface.GetComponent(typeof(GooLattice))).midSize = Mathf.Lerp(1, latticeWidthMid, latticeLerp);	
		((GooLattice) surface.GetComponent(typeof(GooLattice))).topSize = Mathf.Lerp(1, latticeWidthTop, latticeLerp);	

		((GooLattice) surface.GetComponent(typeof(GooLattice))).snapBack = Mathf.Lerp(1, stickySnapBack, latticeLerp);			
		
		Vector3 velocityModifier = lastVelocity - rigidbody.velocity;
		
		if (velocityModifier.y > 0) {
			velocityModifier.y = velocityModifier.y - 1;	
			
			if (velocityModifier.y < 0) {
				velocityModifier.y = 0;
			}
		} else {
			velocityModifier.y = velocityModifier.y + 1;	
			
			if (velocityModifier.y > 0) {
				velocityModifier.y = 0;
			}
		}
		
		velocityModifier *= stickyForceScale;
		
		float magnitude = velocityModifier.magnitude;
			
		if (magnitude > 0) {
			// The impulse is clamped to a length of 10.
			if (magnitude > 10) {
				velocityModifier = velocityModifier / magnitude * 10;
			}
			
			((GooLattice) surface.GetComponent(typeof(GooLattice))).AddForce(velocityModifier);	
		}
	}
	
	private void UpdateTiltLevel() 
	{
		Vector3 refRight = cameraTransform.TransformDirection(Vector3.right);
		Vector3 refFwd = cameraTransform.TransformDirection(Vector3.forward);			
	
		refRight.y = 0;
		refFwd.y = 0;
		
		float targetVert = Mathf.Clamp(Input.GetAxis(verticalTiltAxis), -1, 1);
		
		// vert moves toward its target at 2 per second without overshooting.
		vert -= Mathf.Clamp(Mathf.Sign(vert - targetVert) * 2f * Time.deltaTime, -Mathf.Abs(vert - targetVert), Mathf.Abs(vert - targetVert));

        float targetHoriz = Mathf.Clamp(Input.GetAxis(horizontalTiltAxis), -1, 1);

        // Tilting outward or reversing moves horiz at 8 per second (0.16 per 0.02 step); easing
        // back toward zero moves it at 2 per second.
        if (!(Mathf.Abs(targetHoriz) <= Mathf.Abs(horiz) && Mathf.Sign(targetHoriz) == Mathf.Sign(horiz)))
        {            
           horiz += Mathf.Clamp(Mathf.Sign(targetHoriz) * 8f * Time.deltaTime, -Mathf.Abs(horiz - targetHoriz), Mathf.Abs(horiz - targetHoriz));           
        }
        else
        {
            if (Mathf.Abs(horiz) > Mathf.Abs(targetHoriz))
            {
                horiz -= Mathf.Clamp(Mathf.Sign(horiz) * 2f * Time.deltaTime, 0, Mathf.Abs(horiz - targetHoriz));                             
            }
        }
		
		Quaternion quatX = Quaternion.AngleAxis(vert * steerTiltDeg, refRight);
		Quaternion quatY = Quaternion.AngleAxis(horiz * steerTiltDeg, -refFwd);

		levelPivotTilt = quatX * quatY;
			
		// The level rotates about the contact point when there is one, otherwise about the ball.
		if (contactPosition == Vector3.zero) {
			levelPivot.Tilt(transform.position, levelPivotTilt);
		} else {
			levelPivot.Tilt(contactPosition, levelPivotTilt);
		}
	}

	
	/// <summary>
	/// Counts the jump timer down to exactly 0 and keeps stickTimer at 0 meanwhile.
	/// </summary>
	private void FixedInJump()	
	{
		if (jumpTimer > 0.0f)
		{
			jumpTimer -= Time.deltaTime;
			
			if (jumpTimer < 0.0f)
			{
				jumpTimer = 0.0f;
			}
			
			stickTimer = 0;
		}	
	}
	
	
	/// <summary>
	/// Reads base values from the lattice, the collider and the inspector thresholds.
	/// </summary>
	private void MemorizeDefaults() {
		baseElasticity = ((GooLattice) surface.GetComponent(typeof(GooLattice))).elasticity;
		baseBounce = collider.material.bouncyness;
		baseRadius = GetRadius();
		// The circumference, 2*pi*r, which UpdateBallSurface divides by.
		baseCircumference = 2 * Mathf.PI * baseRadius;
		sqrBumpSpeed = bumpSpeed * bumpSpeed;
		sqrCritterTumbleSpeed = critterTumbleSpeed * critterTumbleSpeed;
		baseFriction = collider.material.dynamicFriction;
		baseFriction = 0.1f;
	}
	
	
	
	private struct ContactPoint 
	{
		public float depth;
		public Vector3 normal;
		
		public bool valid;
	}
	
	/// <summary>
	/// Undoes the level tilt, giving the direction as if the level were flat.
	/// </summary>
	private Vector3 FactorOutLevelTilt(Vector3 normal)
	{
		return Quaternion.Inverse(levelPivotTilt) * normal;
	}

	
	private struct AvgPenetration
	{
		public float depth;
		public Vector3 normal;
		
		public bool valid;
	}	
	
	/// <summary>
	/// True while the ball is hard but still losing stickyness.
	/// </summary>
	private bool GoingOutOfStickyMode()
	{
		return !isSticky && stickyness > 0;
	}
	
	/// <summary>
	/// Returns (maxSpeed - speed) / maxSpeed capped at 1, measuring the body's velocity along
	/// direction with its sign flipped for negative input; with 6 and speed 3 it is 0.5, and at or
	/// above the limit it is 0 or less, which the caller ignores.
	/// </summary>
	float MaxSpeedScale(Vector3 velocity, Vector3 direction, float movement, float maxSpeed)
	{
		float speed = Vector3.Dot(rigidbody.velocity, direction);
		
		if (movement < 0)
		{
			speed = -speed;
		}
		
		float scale = (maxSpeed - speed) / (maxSpeed);
		
		scale = Mathf.Min(1.0f, scale);
		
		return scale;
	}


	private void DebugOutput() {
		
		Debug.DrawRay(transform.position, contactNormal, Color.blue * 0.5f);
		Debug.DrawRay(transform.position, crawlNormal, Color.blue);
		
		Debug.DrawRay(transform.position, fwd, Color.green);

		if (count % 1 == 66) {
			System.Console.WriteLine(String.Format("OnGround: {0:S}, IsSticking: {1:S}, speed: {2:F3}, angVel: {5:F3}, state: {3:S}, inAirTimer: {4:F2}, " + transform.position.y, 
			                                       HasGroundContact()    	? "true" : "false",
			                                       stickTimer > 0   ? "true": "false",
			                                       rigidbody.velocity.magnitude,
			                                       isSticky			? "sticky" : "hard",
			                                       inAirTimer,
												   rigidbody.angularVelocity.magnitude
		                                    ));
		}
		count++;
	}
	
	

	/// <summary>
	/// Re-grounds the ball unless a jump is pending, so contacts right after a jump do not cancel
	/// it; the first contact after a falling stop applies the brake.
	/// </summary>
	private void GenericCollisionEvent()
	{
		if (jumpTimer == 0.0f) {
			inAirTimer = 0.0f;	
			collisionSinceLastFrame = true;
			inJump = false;
		}		
			
		didCollide = true;
		
		if (stopPlayFalling) {
			stopPlayFalling = false;
			
			currentConstantDrag = stopPlayBrake;		
		}
	}
	
	/// <summary>
	/// Same effect as a physics contact, without recording a contact point.
	/// </summary>
	private void GooballCollision() {
		GenericCollisionEvent();
	}
		
	
	// This is the reaction to unity collision event
    private void CollisionEvent(Collision collisionInfo)
	{	   
		// Ignore anything that isn't in the default layer (such as the ball)
       // (we were really hoping ignore raycasts was a catch all).
			if (collisionInfo.collider.gameObject.layer != 0) {
				return;
			}

	    GenericCollisionEvent();
		
		contactPosition = Vector3.zero;
		
		// contactPosition becomes the mean of this callback's contact points.
		for(int i = collisionInfo.contacts.Length - 1; i >= 0; i--){			
			contactPosition += collisionInfo.contacts[i].point;
		}
		
		contactPosition /= collisionInfo.contacts.Length;
    }
    
    private void OnCollisionEnter(Collision collisionInfo) 
	{
		CollisionEvent(collisionInfo);
    }   
    
    /// <summary>
    /// Continuous contact keeps resetting the air timer every step.
    /// </summary>
    private void OnCollisionStay(Collision collisionInfo) 
	{
		CollisionEvent(collisionInfo);
    }   
	
	
	public void StartPlay() 
	{
		isActive = true;
		
		beforePlay = false;
	}
	
	/// <summary>
	/// A falling stop keeps gravity until landing and then brakes; otherwise braking starts at
	/// once.
	/// </summary>
	public void StopPlay(bool falling)
	{
		isActive = false;
		
		if (falling) {
			stopPlayFalling = true;
		} else {
			currentConstantDrag = stopPlayBrake;		
		}
	}
	
	/// <summary>
	/// Uses the untilted contact normal: near up gives up, near down gives down, anything between
	/// ends 40 degrees from up. A normal 70 degrees off rotates 30 toward up; one 30 degrees off
	/// rotates 10 away, since a negative step moves away.
	/// </summary>
	private Vector3 CalculateJumpDirection()
	{
		jumpDirection = contactNormal;
		
		jumpDirection = FactorOutLevelTilt(jumpDirection);
		
		float upAngle = Vector3.AngleBetween(jumpDirection, Vector3.up);
		
		float jumpTilt = Mathf.Clamp(Input.GetAxis(verticalAxis), -1, 1);		
		
		bool strafe = Mathf.Abs(jumpTilt) > 0.001f;
		
		if (upAngle < jumpUpAngle * Mathf.Deg2Rad) {
			jumpDirection = Vector3.up;
		} else if (upAngle > (180 - jumpUpAngle)  * Mathf.Deg2Rad) {
			jumpDirection = Vector3.down;
		} else {
			jumpDirection = Vector3.RotateTowards(jumpDirection, Vector3.up, upAngle - 40f * Mathf.Deg2Rad, 0);
		}
		
		// Vertical input leans the jump 10 degrees toward or away from the flattened camera
		// forward.
		if (strafe) {
			Vector3 critterDirection = Vector3.Exclude(Vector3.up, cameraTransform.TransformDirection(Vector3.forward));
			
			jumpDirection = Vector3.RotateTowards(jumpDirection, critterDirection, (10.0f * Mathf.Deg2Rad) * Mathf.Sign(jumpTilt), 0);
			
			
		}
		
		return jumpDirection;
	}	

	public bool IsSticky() {
		return isSticky;
	}

	public BallState GetState() 
	{
		if (isSticky) {
			return BallState.Sticky;
		} else {
			return BallState.Hard;
		}
	}
	
	/// <summary>
	/// LyingStill when grounded and either the linear or angular speed is exactly zero.
	/// </summary>
	public SoundState GetSoundState() 
	{
		SoundState state = new SoundState();
		
		state.speed = rigidbody.velocity.magnitude;
		state.angularSpeed = rigidbody.angularVelocity.magnitude;
		
		if (!HasGroundContact()) {
			state.state = BallState.InAir;
		} else if (state.speed == 0 || state.angularSpeed == 0) {
			state.state = BallState.LyingStill;
		} else {
			state.state = GetState();
		}

		return state;
	}
	
	
	public class SoundState {
		public BallState state;
		public float speed;
		public float angularSpeed;
		
		public SoundState() {
			
		}
	}

	/// <summary>
	/// Grounded inside the contact window or after a collision this frame, but never while the jump
	/// timer runs.
	/// </summary>
	public bool HasGroundContact()
	{
		return (inAirTimer < groundContactBias || didCollide) && jumpTimer == 0;
	}
	
	public void SetCameraTC(Transform tc)
	{
		cameraTransform = tc;	
	}	
		
	public void SetParticleGOs(GameObject sparks, GameObject splats, AnimationClip anim) 
	{
		rollSparks = sparks;
		rollSplats = splats;
		rollSparksAnim = anim;
	}
	
	public Vector3 GetContactNormal() 
	{		
		return contactNormal;
	}
	
	public Vector3 GetContactNormalUntilted() 
	{		
		return contactNormalUntilted;
	}
	
	public Vector3 GetCrawlNormalUntilted()
	{
		return FactorOutLevelTilt(crawlNormal);
	}
	
	
	public float GetInAirTime()
	{
		return inAirTimer;
	}
	
	public Vector3 GetJumpDirection()
	{
		return jumpDirection;
	}
	
	/// <summary>
	/// Rises from 0 to 1 as noSteerTimer goes from 1 to 2.
	/// </summary>
	public float PreparingForJump()
	{
		return Mathf.Clamp(noSteerTimer - 1, 0, 1);
	}
	
	public Vector3 GetCritterFwd()
	{
		return fwd;
	}

    public float GetStickyness()
    {
        return stickyness;
    }
    	
    /// <summary>
    /// Current collider radius, including any squash.
    /// </summary>
    public float GetRadius()
	{
		SphereCollider col = GetComponent(typeof(SphereCollider)) as SphereCollider;
		
		return col.radius;
	}
	
	/// <summary>
	/// Degrees between the most upward normal and straight down below which the ball lets go.
	/// </summary>
	public float stickyLoseGripAngle = 45f;
	
	public float steerMaxSpeedStickyTravelmode = 1.6f;
	
	public Vector3 GetSteerAcceleration()
	{
		return steerAcceleration;
	}
	
	public Vector3 GetRecentVelocity()
	{
		return lastVelocity;
	}
	
	/// <summary>
	/// Uses the same 0.1 dead zone as UpdateFwd.
	/// </summary>
	public bool IsSteering()
	{
		return Math.Abs(Input.GetAxis(verticalAxis)) > .1f || Math.Abs(Input.GetAxis(horizontalAxis)) > .1f;
	}
	
	public bool IsActive()
	{
		return isActive;
	}
	
	public static BallController GetBall()
	{
		return currentBall;
	}
	
	public void SetTravelMode()
	{
		travelMode = true;
	}

	public void SetSleeping(bool state)
	{
		isSleeping = state;
	}

	public bool IsSleeping()
	{
		return isSleeping;
	}
	
    /// <summary>
    /// speed holds the squared velocity change, not a speed.
    /// </summary>
    public struct BumpInfo 
	{        
        public float speed;
        public BallState state;
    }	
}
