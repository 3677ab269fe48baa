/*
 * Steers a swimming creature by moving and turning its head transform each frame toward either a
 * wandering target transform or a point just above the player's camera rig. FixedUpdate rolls
 * per-step dice that switch the player on or off as the target, start barrel rolls, and pick a new
 * cruising speed. A speed change also picks fresh wobble amplitudes and frequencies and kicks the
 * DynamicFish tail. Update eases moveSpeed toward targetSpeed, pushes the head forward, and slerps
 * it toward the target with a sine wobble and any barrel roll on top. It records the signed yaw
 * error for getHeadingAngle.
 */
using UnityEngine;

public class AquaticCreature : MonoBehaviour {

	public bool playerIsTarget;

	public Transform		head;
	public Rigidbody		body;
	public DynamicFish		dynamicFish;
	public JawsAnimator		jawsAnimator;

	public float 			defaultSpeed;
	public float 			fastestSpeed;
	public float			turnSpeed;
	private Vector3 		moveDirection;
	private float 			swimTimer;
	public Transform 		target;
	public float 			defaultRotateToTargetSpeed;
	public float 			attackingRotateToTargetSpeed;

	private float 			headingAngle;

	public float 			maxAcceleration = 0.1f;
	public float 			speedDecay = 0.0001f;

	public float 			swimAmplitudeMinX;
	public float 			swimAmplitudeMaxX = 100;
	public float 			swimAmplitudeMinY;
	public float 			swimAmplitudeMaxY = 30;
	public float 			swimAmplitudeMinZ;
	public float			swimAmplitudeMaxZ;

	public Vector2 			swimFreqRangeX = new Vector2(0, 1);
	public Vector2	 		swimFreqRangeY = new Vector2(0, 2);

	public int				friendliness = 3000;
	public int 				faithfulness = 300;
	public int 				speedChangeChance = 200;

	public int				barrelRollChance;

	bool 					doBarrelRoll;
	float 					barrelRollAngle;
	public Vector2	 		barrelRollSpeedRange = new Vector2(100, 500);
	float 					barrelRollSpeed;

	float angleX;
	float angleY;
	float targetSpeed;
	float moveSpeed;
	float moveError;
	Quaternion swimComponent;
	Vector3 targetDir;
	Quaternion targetQuat;
	Quaternion rot;
	float swimAmplitudeX;
	float swimAmplitudeY;
	float swimAmplitudeZ;
	float swimFrequencyX;
	float swimFrequencyY;
	float rotateToTargetSpeed;
	GameObject player;
	Vector3 targetPos;


	Transform waterSurface;



	void Start() {
		swimTimer = 0;
		targetSpeed = defaultSpeed;
		rotateToTargetSpeed = defaultRotateToTargetSpeed;

		player = GameObject.Find ("OVRCameraController");
		// target must already be assigned; its position seeds targetPos before the first Update.
		targetPos = target.position;

		// Without an object named "Water Surface", waterSurface stays null and Update never
		// toggles gravity.
		if(GameObject.Find("Water Surface"))
			waterSurface = GameObject.Find ("Water Surface").transform;


		swimAmplitudeX = Random.Range(swimAmplitudeMinX, swimAmplitudeMaxX);
		swimAmplitudeY = Random.Range(swimAmplitudeMinY, swimAmplitudeMaxY);
		swimAmplitudeZ = Random.Range(swimAmplitudeMinZ, swimAmplitudeMaxZ);
		swimFrequencyX = Random.Range(swimFreqRangeX.x, swimFreqRangeX.y);
		swimFrequencyY = Random.Range(swimFreqRangeY.x, swimFreqRangeY.y);


	}

	void FixedUpdate() {
		//Friendliness

		if(Random.Range(1, friendliness) == 1) {
			// Integer Random.Range excludes the upper bound, so this passes about once in
			// friendliness-1 steps. Even then, the player is adopted only if it stands inside the
			// movement zone of the child named Target.
			if(transform.FindChild("Target").GetComponent<MovingTarget>().movementZone.bounds.Contains(player.transform.position))
				playerIsTarget = true;
		}
		//Faithful

		if(Random.Range (1, faithfulness) == 1) {
			playerIsTarget = false;
		}


		if(!doBarrelRoll) {
			// Passes with chance 1/barrelRollChance per step; a barrelRollChance of 0 or 1 makes
			// Range return 0, so no roll ever starts.
			if(Random.Range(0, barrelRollChance) == 1) {
				doBarrelRoll = true;
				barrelRollAngle = 0;
				barrelRollSpeed = Random.Range(barrelRollSpeedRange.x, barrelRollSpeedRange.y);
			}
		}



		if(Random.Range(0, speedChangeChance) == 1) {
			float rand = Random.Range(defaultSpeed, fastestSpeed);

			// A pick at or below the current speed leaves targetSpeed unchanged, so this branch
			// only raises the goal; speedDecay in Update lowers it.
			if(rand > moveSpeed)
				targetSpeed = rand;

			
			// Example: defaultSpeed 1, fastestSpeed 4, moveSpeed 1 and a new targetSpeed 3 give
			// 0.5 + 2/4 = 1.0. kickTail clamps the frequency, so low or negative values end at its
			// default frequency.
			float speedError = 0.5f + (targetSpeed - moveSpeed) / fastestSpeed;
			dynamicFish.kickTail(speedError);


			swimAmplitudeX = Random.Range(swimAmplitudeMinX, swimAmplitudeMaxX);
			swimAmplitudeY = Random.Range(swimAmplitudeMinY, swimAmplitudeMaxY);
			swimAmplitudeZ = Random.Range(swimAmplitudeMinZ, swimAmplitudeMaxZ);
			swimFrequencyX = Random.Range(swimFreqRangeX.x, swimFreqRangeX.y);
			swimFrequencyY = Random.Range(swimFreqRangeY.x, swimFreqRangeY.y);
			// Restarting swimTimer starts the new wobble from sin(0) = 0.
			swimTimer = 0;
		}


	}

	void Update() {
		if(body && waterSurface) {
			// Gravity is on only while the head is above the water surface's height.
			if(head.position.y > waterSurface.position.y)
				body.useGravity = true;
			else
				body.useGravity = false;

		}

		if(playerIsTarget) {
			// Aims one unit above the player's origin; when closing in, speed drops to
			// defaultSpeed inside 5 units and to 0.5 inside 2.
			targetPos = player.transform.position + new Vector3(0, 1, 0);
			if((targetPos - head.transform.position).magnitude < 5) {
				targetSpeed = defaultSpeed;
			}
			if((targetPos - head.transform.position).magnitude < 2) {
				targetSpeed = 0.5f;
			}
		}
		else {
			targetPos = target.position;
		}


		//Smoothly accelerate / decelerate
		moveError = targetSpeed - moveSpeed;
		// Steps are per frame, not time-scaled: with maxAcceleration 0.1, going from 0 to 2 takes
		// 20 frames, while slowing moves a fifth as far per frame. The 0.001 dead band skips tiny
		// corrections.
		if(moveError > 0.001f) {
			moveSpeed += maxAcceleration;
		}
		else if(moveError < -0.001f) {
			moveSpeed -= maxAcceleration / 5.0f;
		}


		moveDirection = new Vector3(0, 0 ,1.0f);
		// Translate uses the head's local space, so motion is along its own forward axis.
		head.transform.Translate(moveDirection * Time.deltaTime * moveSpeed);



		//Swim motion
		angleX = Mathf.Sin(swimFrequencyX * swimTimer);
		angleY = Mathf.Sin(swimFrequencyY * swimTimer);
		//We're manipulating a quaternion, not an angle - so convert the angle upwards into a rotation around the world's axis' around the fish
		swimComponent = Quaternion.Euler(Vector3.up * Time.deltaTime * angleX * swimAmplitudeX * turnSpeed);
		swimComponent *= Quaternion.Euler(Vector3.right * Time.deltaTime * angleY * swimAmplitudeY * turnSpeed);
		swimComponent *= Quaternion.Euler(Vector3.forward *  Time.deltaTime * swimAmplitudeZ * angleX);



		float amplifyBarrelRoll;

		//Barrel Roll			
		float amplifyMulti = 0.1f;
		if(doBarrelRoll) {
			if(barrelRollAngle < 180) {
				// The roll rate ramps from 0.1 of barrelRollSpeed at the start to full near 180
				// degrees, then falls with the remaining angle.
				amplifyBarrelRoll = Mathf.Clamp01(amplifyMulti + (barrelRollAngle / 180) * 1.0f);
			}
			else {
				amplifyBarrelRoll = Mathf.Clamp01((360-barrelRollAngle)/180 * 1.0f);
			}

			float rotate = amplifyBarrelRoll * barrelRollSpeed * Time.deltaTime;

			barrelRollAngle += rotate;

			// The rate approaches zero as the angle nears 360, so this cutoff must stay below 360
			// or the roll would never end.
			if(barrelRollAngle > 359) {
				barrelRollAngle = 0;
				doBarrelRoll = false;
			}

			swimComponent *= Quaternion.Euler(Vector3.forward * rotate);
		}


		targetDir = targetPos - head.transform.position;
		targetQuat = Quaternion.LookRotation(targetDir);

		// While rolling, steering toward the target is frozen so the slerp does not fight the
		// roll.
		if(!doBarrelRoll) {
			// SmoothStep clamps rotateToTargetSpeed * deltaTime to 0..1 and eases it before using
			// it as the blend fraction.
			rot  = Quaternion.Slerp(head.transform.rotation, targetQuat, Mathf.SmoothStep(0f, 1f, rotateToTargetSpeed * Time.deltaTime));
		}
		else {
			rot = head.transform.rotation;
		}


		// The wobble and roll are applied after steering, in the head's local frame.
		head.transform.rotation = rot * swimComponent;

		headingAngle = getAngle(head.rotation, targetQuat);

		swimTimer += Time.deltaTime;

		// targetSpeed drifts down by speedDecay per frame only while moving faster than
		// defaultSpeed.
		if(moveSpeed > defaultSpeed)
			targetSpeed -= speedDecay;
	}


	/// <summary>
	/// Compares yaw only: each forward vector becomes an angle on the XZ plane via Atan2(x, z), and
	/// DeltaAngle returns the signed shortest difference in -180..180. Example: forward (0,0,1) is
	/// 0 degrees and (1,0,0) is 90, giving 90.
	/// </summary>
	float getAngle(Quaternion q1, Quaternion q2) {
		var forward1 = q1 * Vector3.forward;
		var forward2 = q2 * Vector3.forward;
		var angle1 = Mathf.Atan2(forward1.x, forward1.z) * Mathf.Rad2Deg;
		var angle2 = Mathf.Atan2(forward2.x, forward2.z) * Mathf.Rad2Deg;
		return Mathf.DeltaAngle(angle1, angle2);
	}


	public void setTargetSpeed(float val) {
		targetSpeed = val;
	}

	/// <summary>
	/// These overwrite live wobble values, which the next speed change in FixedUpdate replaces with
	/// new random picks.
	/// </summary>
	public void setSwimFrequencyX(float val) {
		swimFrequencyX = val;
	}

	public void setSwimFrequencyY(float val) {
		swimFrequencyY = val;
	}

	public void setSwimAmplitudeX(float val) {
		swimAmplitudeX = val;
	}

	public void setSwimAmplitudeY(float val) {
		swimAmplitudeY = val;
	}

	public void setSwimAmplitudeZ(float val) {
		swimAmplitudeZ = val;
	}

	/// <summary>
	/// Asks for 1.5 × maxFrequency, which clamps to maxFrequency, but kickTail ignores it within 6
	/// seconds of the previous kick.
	/// </summary>
	public void struggle() {
		dynamicFish.kickTail(1.5f);
	}

	public float getHeadingAngle() {
		return headingAngle;
	}

	/// <summary>
	/// Picks a new target 5 units behind or to the left and drops the player, so the creature
	/// turns away after a hit; bites one time in three.
	/// </summary>
	void StruckSomething(Vector3 normal) {
		int randi = Random.Range(0, 2);
		if(randi == 0) {
			// Range(0, 2) yields only 0 or 1, so exactly one of these two branches runs.
			target.position = head.position + (-head.forward) * 5.0f;
		}
		if(randi == 1) {
			target.position = head.position + (-head.right) * 5.0f;
		}
		playerIsTarget = false;

		if(target.GetComponent<MovingTarget>() != null)
			target.GetComponent<MovingTarget>().setTimer (0);

		if(jawsAnimator!=null)
			if(Random.Range(1, 4) == 3)
				jawsAnimator.setBiting(true);
	}
}
