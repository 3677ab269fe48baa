/*
 * Animates tail bones after the animation pass: each bone is first aimed at its matching target
 * transform, then bones from index 2 on get a travelling sine wiggle. kickTail raises target
 * frequency and amplitude, which decay every frame. The applied frequency and amplitude lerp
 * toward those targets.
 */
using UnityEngine;

public class DynamicFish : MonoBehaviour {
	
	//For tail wiggle


	public Transform[] bones;
	public Transform[] targets;
	Vector3[] localRotationOrigins;

	public float			defaultFrequency = 1.0f;
	public float			maxFrequency = 3.0f;
	public float 			frequencyDecay = 0.01f;
	float					targetFrequency;

	public float			maxAmplitude = 60f;
	float					targetAmplitude = 1f;
	public float[]			tailAmplifier;

	float					swimTimer = 0f;
	public float			phase = 0.3f;


	public Vector3			axis = new Vector3(1, 0, 0);
	public float			tailLerp = 1;


	float frequency = 1;
	float amplitude = 1;
	float kickTimer = 0;

	Quaternion swimComponent;



	void Start() {
		localRotationOrigins = new Vector3[bones.Length];
		for (int i = 0; i<bones.Length; i++) {
			localRotationOrigins[i] = bones[i].localRotation.eulerAngles;
		}

		frequency = defaultFrequency;
		swimTimer = Mathf.PI;
		// kickTimer above 6 lets this first kickTail pass its cooldown; the huge amount clamps to
		// maxFrequency.
		kickTimer = 101;

		kickTail(10000);
		
	}

	public void kickTail(float amount) {
		// Kicks are ignored within 6 seconds of the last one, though the clamp below still runs.
		if(kickTimer > 6.0f) {
			targetFrequency = maxFrequency * amount;
			targetAmplitude = maxAmplitude;
			kickTimer = 0;
		}
		targetFrequency = Mathf.Clamp(targetFrequency, defaultFrequency, maxFrequency);
	}

	void LateUpdate() {
		swimComponent = Quaternion.identity;
		for (int i = 0; i<bones.Length; i++) {
			Transform bone_t = bones[i];
			Transform target_t = targets[i];
			bone_t.LookAt(target_t.position, bone_t.up);
			bone_t.rotation *= Quaternion.Euler(0, 90, 0);

			// Constrain x rotation
			Quaternion localQ = bone_t.localRotation;
			// Restores the bone's rest X angle, so aiming changes only Y and Z.
			localQ.eulerAngles = new Vector3(localRotationOrigins[i].x, localQ.eulerAngles.y, localQ.eulerAngles.z);
			bone_t.localRotation = localQ;
		}


			



		amplitude = Mathf.Lerp (amplitude, targetAmplitude, Time.deltaTime * tailLerp) ;
		frequency = Mathf.Lerp (frequency, targetFrequency, Time.deltaTime * tailLerp);

		for (int i = 0; i<bones.Length; i++) {
			if(i > 1) {
				// Each later bone lags by phase × i radians and is scaled by tailAmplifier[i];
				// targets and tailAmplifier need at least bones.Length entries.
				float rot_angle = Mathf.Sin (swimTimer + phase * i ) * (amplitude*tailAmplifier[i]);
				Transform bone_t = bones[i];
				bone_t.Rotate (axis, rot_angle );
			}
		}
		
		// With frequencyDecay 0.01 the targets fall to 1% each frame, so a kick is a brief spike.
		targetFrequency *= frequencyDecay;
		targetAmplitude *= frequencyDecay;

		swimTimer += Time.deltaTime * targetFrequency;
		kickTimer += Time.deltaTime;
	}
}
