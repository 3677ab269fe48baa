/*
 * Turns all bubble particle systems on for emitTime seconds in every emitRate-second cycle, and
 * restarts the cycle when the audio playback time jumps.
 */
using UnityEngine;

public class ScubaBubblesGenerator : MonoBehaviour {
	private float emitTimer;
	private float bubblesTimer;
	public float emitRate = 9f;
	public float emitTime = 1f;
	public float initialTime = 6f;
	public ParticleSystem[] particleSystems;
	private int i;
	private float prevAudioTime= 0.0f;

	// Use this for initialization
	void Start () {
		for ( i = 0; i < particleSystems.Length; i++) {
			particleSystems[i].enableEmission = false;	
		}
		// With the defaults of 6 and 9, the first burst comes about 3 seconds in.
		emitTimer= initialTime;
	}
	
	// Update is called once per frame
	void Update () {
		// A jump over 10 seconds, such as the clip looping, resets the cycle.
		if(Mathf.Abs(audio.time - prevAudioTime) > 10 ) {
			emitTimer = initialTime;
		}
		if(emitTimer > emitRate) {
			emitTimer = 0f;
			bubblesTimer = emitTime;
		}
		for ( i = 0; i < particleSystems.Length; i++) {
			if(bubblesTimer > 0) {
				particleSystems[i].enableEmission = true;	
			}
			else {
				particleSystems[i].enableEmission = false;	
			}
		}
		emitTimer += Time.deltaTime;
		bubblesTimer -= Time.deltaTime;

		prevAudioTime = audio.time;
	}
}
