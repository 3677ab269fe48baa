/*
 * Steers a large swimming creature by moving and turning its head transform toward a wandering
 * target or toward the player. FixedUpdate rolls per-step dice for barrel rolls, adopting or
 * dropping the player, and a new cruising speed. A speed change also picks target wobble
 * amplitudes and frequencies and kicks the DynamicFish tail. Update may tie those wobble targets
 * to targetSpeed, lerps live wobble values toward them, and steps moveSpeed. It then slerps toward
 * the target with a blend that ramps up since the target last moved. Near the player it requests a
 * JawsAnimator bite; near the wandering target it asks the MovingTarget to change.
 */
using UnityEngine;

public class LargeAquaticCreature : MonoBehaviour {

	public bool playerIsTarget;

	public Transform		head;
	public Rigidbody		body;
	public DynamicFish		dynamicFish;
	public JawsAnimator		jawsAnimator;

	public float			defaultSpeed;
	public float			fastestSpeed;
	public float			turnSpeed;
	private Vector3 		moveDirection;
	private float 			swimTimer;
	public Transform 		target;
	public float			defaultRotateToTargetTime;
	public float 			attackingRotateToTargetSpeed;

	private float 			headingAngle;

	public float 			maxAcceleration = 0.1f;
	public float 			speedDecay = 0.0001f;

	public bool				speedGovernsXSwimAmplitude;
	public float 			swimAmplitudeMinX;
	public float 			swimAmplitudeMaxX = 100;

	public bool				speedGovernsYSwimAmplitude;
	public float 			swimAmplitudeMinY;
	public float 			swimAmplitudeMaxY = 30;

	public bool				speedGovernsXSwimFrequency;
	public Vector2	 		swimFreqRangeX = new Vector2(0, 1);
	public bool				speedGovernsYSwimFrequency;
	public Vector2	 		swimFreqRangeY = new Vector2(0, 2);

	public int				friendliness = 3000;
	public int 				faithfulness = 300;
	public int 				speedChangeChance = 200;

	public float			amplitudeSlerpSpeed = 1;


	public int				barrelRollChance;

	bool 					doBarrelRoll;
	float 					barrelRollAngle;
	public float 			barrelRollSpeed = 1;

	float angleX;
	float angleY;
	float angleZ;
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
	float rotateToTargetTime;
	GameObject player;
	Vector3 targetPos;


	Transform waterSurface;

	float rotateTimer;
	Vector3 prevTargetPos;

	float targetSwimAmplitudeX;
	float targetSwimAmplitudeY;
	float targetSwimFrequencyX;
	float targetSwimFrequencyY;

	float rotateToTargetTimer;

	float speedError;

	void Start() {
		swimTimer = 0;
		targetSpeed = defaultSpeed;

		player = GameObject.Find ("OVRCameraController");
		targetPos = target.position;

		rotateToTargetTime = defaultRotateToTargetTime;
		rotateToTargetTimer = 0;

		if(GameObject.Find("Water Surface"))
			waterSurface = GameObject.Find ("Water Surface").transform;


		// swimAmplitudeX and Y are still 0 here, so the wobble starts flat and grows as it lerps
		// toward new targets.
		targetSwimAmplitudeX = swimAmplitudeX;
		targetSwimAmplitudeY = swimAmplitudeY;


		// Replaces any inspector-assigned jawsAnimator with the one on this object, which may be
		// null.
		jawsAnimator = GetComponent<JawsAnimator>();
	}

	void FixedUpdate() {

		if(!doBarrelRoll) {
			// Chance 1/barrelRollChance per step; a value of 0 or 1 never starts a roll.
			if(Random.Range(0, barrelRollChance) == 1) {
				doBarrelRoll = true;
				barrelRollAngle = 0;
			}
		}



		//Friendliness

		if(Random.Range(1, friendliness) == 1) {
			// Adopts the player about once in friendliness-1 steps, with no check of where the
			// player is.
			playerIsTarget = true;
		}
			
		//Faithful

		if(Random.Range (1, faithfulness) == 1) {
			playerIsTarget = false;
		}

		//Change speed

		if(Random.Range(0, speedChangeChance) == 1) {
			float rand = Random.Range(defaultSpeed, fastestSpeed);

			if(rand > moveSpeed)
				targetSpeed = rand;

			// At targetSpeed 0 or below, speedError keeps its previous value for the kick.
			// Example: moveSpeed 1, targetSpeed 3, fastestSpeed 4 give 0.3 + 0.5 = 0.8.
			if(targetSpeed > 0)
				speedError = 0.3f + (targetSpeed - moveSpeed) / fastestSpeed;
			dynamicFish.kickTail(speedError);


			targetSwimAmplitudeX = Random.Range(swimAmplitudeMinX, swimAmplitudeMaxX);
			targetSwimAmplitudeY = Random.Range(swimAmplitudeMinY, swimAmplitudeMaxY);
			targetSwimFrequencyX = Random.Range(swimFreqRangeX.x, swimFreqRangeX.y);
			targetSwimFrequencyY = Random.Range(swimFreqRangeY.x, swimFreqRangeY.y);
		}


	}

	void Update() {

		if(speedGovernsXSwimAmplitude) {
			// When enabled, these override the random picks every frame; e.g. swimAmplitudeMaxX
			// 100 at targetSpeed 0.5 gives 50.
			targetSwimAmplitudeX = swimAmplitudeMaxX * targetSpeed;
		}
		if(speedGovernsYSwimAmplitude) {
			targetSwimAmplitudeY = swimAmplitudeMaxY * targetSpeed;
		}
		if(speedGovernsXSwimFrequency) {
			targetSwimFrequencyX = swimFreqRangeX.y * targetSpeed;
		}
		if(speedGovernsYSwimFrequency) {
			targetSwimFrequencyY = swimFreqRangeY.y * targetSpeed;
		}


		//Fall under gravity if out of water
		if(body && waterSurface) {
			if(head.position.y > waterSurface.position.y)
				body.useGravity = true;
			else
				body.useGravity = false;

		}

		if(playerIsTarget) {
			targetPos = player.transform.position + new Vector3(0, 1, 0);
			float distanceToTarget = (targetPos - head.transform.position).magnitude;

			// A bite is requested each frame while within 1.3 units; setBiting restarts its timer
			// only on a change.
			if(distanceToTarget < 1.3f && jawsAnimator != null) {
				jawsAnimator.setBiting(true);
			}
		}
		else {
			targetPos = target.position;

			// Within 2 units of the wandering target, its MovingTarget, if any, is told to change.
			if((target.position - head.position).magnitude < 2f && target.GetComponent<MovingTarget>() != null) {
				target.GetComponent<MovingTarget>().change();
			}
		}

		// Any change of targetPos restarts the turn ramp, so while chasing a moving player the
		// ramp restarts on every frame the player moves.
		if(prevTargetPos != targetPos) {
			rotateTimer = 0;
		}


		//Smoothly accelerate / decelerate
		moveError = targetSpeed - moveSpeed;
		// Fixed per-frame steps, equal both ways; maxAcceleration 0.1 takes 20 frames from 0 to 2.
		if(moveError > 0.001f) {
			moveSpeed += maxAcceleration;
		}
		else if(moveError < -0.001f) {
			moveSpeed -= maxAcceleration;
		}


		// Exponential easing, so values written by the setters are pulled back toward these
		// targets.
		swimAmplitudeX = Mathf.Lerp(swimAmplitudeX, targetSwimAmplitudeX, Time.deltaTime * amplitudeSlerpSpeed);
		swimAmplitudeY = Mathf.Lerp(swimAmplitudeY, targetSwimAmplitudeY, Time.deltaTime * amplitudeSlerpSpeed);

		swimFrequencyX = Mathf.Lerp(swimFrequencyX, targetSwimFrequencyX, Time.deltaTime * amplitudeSlerpSpeed);
		swimFrequencyY = Mathf.Lerp(swimFrequencyY, targetSwimFrequencyY, Time.deltaTime * amplitudeSlerpSpeed);




		moveDirection = new Vector3(0, 0 ,1.0f);
		head.transform.Translate(moveDirection * Time.deltaTime * moveSpeed);



		//Swim motion
		angleX = Mathf.Sin(swimFrequencyX * swimTimer) * turnSpeed;
		angleY = Mathf.Sin(swimFrequencyY * swimTimer) * turnSpeed;
		//We're manipulating a quaternion, not an angle - so convert the angle upwards into a rotation around the world's axis' around the fish
		swimComponent = Quaternion.Euler(Vector3.up * Time.deltaTime * angleX * swimAmplitudeX);
		swimComponent *= Quaternion.Euler(Vector3.right * Time.deltaTime * angleY * swimAmplitudeY);



		float amplifyBarrelRoll;

		//Barrel Roll			
		if(doBarrelRoll) {
			Debug.Log("Barrel Roll Angle is : " + barrelRollAngle);
			if(barrelRollAngle < 180) {
				// The rate ramps from 0.1 up to 1 (1.5 × the angle fraction, clamped) and falls
				// with the remaining angle. It approaches zero near 360, so the 350 cutoff must
				// stay below 360 for the roll to end.
				amplifyBarrelRoll = Mathf.Clamp01(0.1f + (barrelRollAngle / 180) * 1.5f);
			}
			else {
				amplifyBarrelRoll = Mathf.Clamp01((360-barrelRollAngle)/180 * 1.5f);
			}

			float rotate = amplifyBarrelRoll * barrelRollSpeed * Time.deltaTime;

			barrelRollAngle += rotate;

			if(barrelRollAngle > 350) {
				barrelRollAngle = 0;
				doBarrelRoll = false;

				// Restarting the turn ramp makes steering resume gently after the roll.
				rotateTimer = 0;
			}

			swimComponent *= Quaternion.Euler(Vector3.forward * rotate);
		}





		targetDir = targetPos- head.transform.position;

		targetQuat = Quaternion.LookRotation(targetDir);

		if(!doBarrelRoll) {
			// The blend fraction grows with rotateTimer; e.g. rotateToTargetTime 2, a 0.02 s frame
			// and rotateTimer 0.5 give 0.02 of the way per frame.
			rot  = Quaternion.Slerp(head.transform.rotation, targetQuat, rotateToTargetTime * Time.deltaTime * rotateTimer);
		}
		else {
			rot = head.transform.rotation;
		}

		head.transform.rotation = rot * swimComponent;



		headingAngle = getAngle(head.rotation, targetQuat);

		swimTimer += Time.deltaTime;

		if(moveSpeed > defaultSpeed)
			targetSpeed -= speedDecay;

		// The ramp reaches its cap of 1 ten seconds after the last reset.
		rotateTimer += Time.deltaTime * 0.1f;
		if(rotateTimer > 1) {
			rotateTimer = 1;
		}


		// Kept for the target-moved test at the start of the next frame.
		prevTargetPos = targetPos;
	}


	/// <summary>
	/// Signed yaw difference in -180..180 degrees between the two forwards, each projected to XZ
	/// with Atan2(x, z).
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
	/// These write live values; Update then lerps frequencies and X/Y amplitudes back toward their
	/// targets.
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

	public void struggle() {
		dynamicFish.kickTail(1.5f);
	}

	public float getHeadingAngle() {
		return headingAngle;
	}

	/// <summary>
	/// Collision response: moves the target 5 units behind or to the left of the head, drops the
	/// player as target, and resets the MovingTarget timer if there is one. When a JawsAnimator
	/// exists, it bites one time in three.
	/// </summary>
	void StruckSomething(Vector3 normal) {
		int randi = Random.Range(0, 2);
		if(randi == 0) {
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
