/*
 * Plays the looping movie on this object's material while the player is within playDistance, and
 * pauses it otherwise.
 */
using UnityEngine;

public class PlayVideo : MonoBehaviour {
	public float playDistance = 2.0f;
	public MovieTexture movTexture;
	GameObject player;
	
	// Use this for initialization
	void Start () 
	{
		// Needs an object with this name in the scene at start.
		player = GameObject.Find("OVRPlayerController");
		renderer.material.mainTexture = movTexture;
		movTexture.loop = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( (player.transform.position - this.transform.position).magnitude < playDistance ) {
			if(!movTexture.isPlaying) {
				movTexture.Play();
			}
		}
		else {
			movTexture.Pause();
		}
	}
}
