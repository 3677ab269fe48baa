/*
 * Drives a dust particle effect and a landing sound from the parent CharacterController: emission
 * runs while grounded and moving faster than 0.3, and a button press while grounded plays the
 * sound at most once every two seconds.
 */
using UnityEngine;

public class PlayerLandingScript : MonoBehaviour {

	private CharacterController Controller;
	private ParticleSystem particleSystem;
	private float oldFallSpeed;

	public AudioClip landingSound;
	private float resetTimer;
	
	void Start () 
	{
		Controller = transform.parent.GetComponent<CharacterController>();
		particleSystem = transform.GetComponent<ParticleSystem>();
		particleSystem.enableEmission = false;
		oldFallSpeed = 0f;
		// Starting at 10 lets the first sound or landing trigger without waiting.
		resetTimer = 10f;
	}
	
	void Update () 
	{
		resetTimer += Time.deltaTime;

		float fallSpeed = (Controller.velocity.y - oldFallSpeed);
		
		if (Controller.isGrounded && Controller.velocity.magnitude > 0.3f) 
		{
			particleSystem.enableEmission = true;
				
		} else 
		{
			particleSystem.enableEmission = false;
		}



		if(Controller.isGrounded && OVRGamepadController.GPC_GetButton(0) && resetTimer>2) 
		{
			audio.PlayOneShot(landingSound);
			resetTimer = 0f;
		} 

		if(fallSpeed < -0.15f && resetTimer > 1f && Controller.isGrounded) {
			particleSystem.enableEmission = true;

			resetTimer = 0f;
		}
		
	}

}
