/*
 * Every changeTime seconds, teleports the object to one of several random points inside the
 * movement zone's box, keeping the candidate whose direction is closest to the object's right
 * axis.
 */
using UnityEngine;

public class MovingTarget : MonoBehaviour {

	public BoxCollider movementZone;
	private float timer = 0;
	public float changeTime = 10;

	public int potentialTargetsToConsider = 5;	
	// Use this for initialization
	void Start () {
		// A random starting phase keeps instances from jumping on the same frame.
		timer = Random.Range(0f,changeTime);
	}

	public void change() {
		// Any value above changeTime forces a jump on the next Update.
		timer = 1000f;
	}
	public void setTimer(float val) {
		timer = val;
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if(timer > changeTime) {
			Vector3 finalTarget = new Vector3(0,0,0);
			float smallestAngle = Mathf.Infinity;

			for (int i = 0; i < potentialTargetsToConsider; ++i) {
				Vector3 c = this.movementZone.bounds.size;
				Vector3 o = this.movementZone.transform.position - this.movementZone.bounds.size/2; 
			Vector3 target = new 
				Vector3(o.x + Random.value * c.x,
				        o.y + Random.value * c.y,
				        o.z + Random.value * c.z);
			

				Vector3 vToTarget = target - this.transform.position;
				float distToTarget = vToTarget.magnitude;
				float angleTarget = Vector3.Angle(vToTarget,this.transform.right);

				// With zero candidates, the object jumps to the world origin.
				if(angleTarget < smallestAngle) {
					smallestAngle = angleTarget;
					finalTarget = target;
				}
			}
			// Moved only after the loop, so every candidate is measured from the same start.
			transform.position = finalTarget;
			timer = 0f;

		}
	}
}
