using UnityEngine;

public class Detritus : MonoBehaviour {

	public OVRSwimController controller;
	Vector3 origin;
	
	public float throttleInfluence= 1;
	public float heightOffset = 3f;
	

	// Use this for initialization
	void Start () {
		origin = new Vector3 (0, heightOffset, 0);
	}
	
	// Update is called once per frame
	void Update () {
		// The debris sits heightOffset above the swimmer and shifts with the current throttle, so
		// it leads in the direction of movement.
		this.transform.position = origin + controller.transform.position + controller.MoveThrottle*throttleInfluence;
	}
}
