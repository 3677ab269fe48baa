/*
 * Drives an upper and lower jaw between closed, slightly open and wide biting poses by slerping
 * their local rotations toward a chosen pose each frame. The pose depends on bBite, the distance
 * from the upper jaw to a point one unit above the player, and the friendly flag. While friendly,
 * the jaws only open and close at random. setBiting starts a timed bite that Update later clears.
 */
using UnityEngine;

public class JawsAnimator : MonoBehaviour {


	public Transform upperJaw;
	public Transform lowerJaw;
	public bool bBite;
	public GameObject biteParticleSystem;
	public bool randomBiting;

	public GameObject player;



	Quaternion upperJawClosed;
	Quaternion upperJawOpen;
	Quaternion upperJawBiting;
	Quaternion lowerJawClosed;
	Quaternion lowerJawOpen;
	Quaternion lowerJawBiting;	

	float biteTimer;
	float openMouthTimer;


	public float openSize = 5;
	public float biteSize = 30;
	public float openSpeed = 2;
	public float biteSpeed = 15;

	public int mouthOpenChance = 300;

	public Vector2 mouthOpenTimeRange = new Vector2(1, 3);

	public bool friendly;

	Quaternion upperJawTargetRotation;
	Quaternion lowerJawTargetRotation;
	float lerpSpeed = 1;

	public float initialJawOffset = 4.5f;


	void Start() {

		// This overrides the inspector value, so the bite branches in Update run only after
		// friendly is set false.
		friendly = true;


		// Poses are built about local Z from the rest rotation, the two jaws turning opposite
		// ways. Each jaw turns by initialJawOffset to close, then by openSize or biteSize further
		// apart.
		lowerJawClosed = lowerJaw.localRotation * Quaternion.Euler(0, 0, -initialJawOffset);
		lowerJawOpen = lowerJawClosed * Quaternion.Euler(0, 0, openSize);
		lowerJawBiting = lowerJawClosed * Quaternion.Euler(0, 0, biteSize);

		upperJawClosed = upperJaw.localRotation * Quaternion.Euler(0, 0, initialJawOffset);
		upperJawOpen = upperJawClosed  * Quaternion.Euler(0, 0, -openSize);
		upperJawBiting = upperJawClosed * Quaternion.Euler(0, 0, -biteSize);


		openMouthTimer = 0;
		biteTimer = 0;

		player = GameObject.Find("OVRCameraController");
	}

	public void setBiting(bool val) {
		if(bBite != val) {
			// Only a real change resets the timer. Update clears bBite once biteTimer drops below
			// -1, about 1.2 to 1.4 seconds later.
			biteTimer = Random.Range(0.2f, 0.4f);
		}
		bBite = val;
	}	

	public bool getBiting() {
		return bBite;
	}

	void Update() {
		
		if(randomBiting) {
			if(Random.Range (0, 800) == 1) {
				setBiting(true);
			}
		}

		float distanceToPlayer = (upperJaw.position - (player.transform.position + new Vector3(0, 1 , 0))).magnitude;

		if(bBite && !friendly) {
			// Spawns the effect at the player only on frames where the previous target pose was
			// not already closed.
			if(upperJawTargetRotation != upperJawClosed)
				Instantiate(biteParticleSystem, player.transform.position, Quaternion.identity);

			upperJawTargetRotation = upperJawClosed;
			lowerJawTargetRotation = lowerJawClosed;
			// Slerp clamps its fraction to 1, so with biteSpeed 15 and a 0.016 s frame (0.016 ×
			// 150 = 2.4) the jaws snap shut in one frame.
			lerpSpeed = biteSpeed * 10;
		}
		else if(distanceToPlayer < 1.1f && !friendly){
				bBite = true;
				// A bite started here lasts until biteTimer passes -1, about one second.
				biteTimer = 0;
		}
		else if (distanceToPlayer < 2 && !friendly){
			

				upperJawTargetRotation = upperJawBiting;
			lowerJawTargetRotation = lowerJawBiting;
			lerpSpeed = biteSpeed;

			
		}
		else {
			
			// About one chance in mouthOpenChance-1 per frame.
			if(Random.Range(1, mouthOpenChance) == 1) {
				openMouthTimer = Random.Range(mouthOpenTimeRange.x, mouthOpenTimeRange.y);
			}

			if(openMouthTimer > 0) {
				upperJawTargetRotation = upperJawOpen;
				lowerJawTargetRotation = lowerJawOpen;
				lerpSpeed = openSpeed;
			}
			else {
				upperJawTargetRotation = upperJawClosed;
				lowerJawTargetRotation = lowerJawClosed;
				lerpSpeed = openSpeed;
			}
		}


		if(biteTimer < -1)
			bBite = false;


		upperJaw.localRotation = Quaternion.Slerp(upperJaw.localRotation, upperJawTargetRotation, Time.deltaTime * lerpSpeed);
		lowerJaw.localRotation = Quaternion.Slerp(lowerJaw.localRotation, lowerJawTargetRotation, Time.deltaTime * lerpSpeed);

		openMouthTimer -= Time.deltaTime;
		biteTimer -= Time.deltaTime;
	}
}
