// Small working replacement of the flocking package's Boid, written from its callers in src/: it
// steers towards its flock's centre and leader and away from boids that are too close, within the
// flock's speed limits, and turns towards the leader or along its velocity.
using UnityEngine;

public class Boid : MonoBehaviour {
	public Flock flock;
	public Transform boidLeader;

	// At random inside the bounds, in the flock's space.
	public virtual void PlaceInFlock(Bounds bounds) {
		transform.localPosition = bounds.center + new Vector3((Random.value - 0.5f) * bounds.size.x, (Random.value - 0.5f) * bounds.size.y, (Random.value - 0.5f) * bounds.size.z);
	}

	protected virtual void Update() {
		Vector3 forward = flock.lookAtLeader ? boidLeader.position - transform.position : rigidbody.velocity;
		if (forward != Vector3.zero) {
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(forward), Time.deltaTime * flock.boidRotationDamping);
		}
	}

	void FixedUpdate() {
		Vector3 steer = (flock.centre - transform.position) + (boidLeader.position - transform.position) * 2;
		foreach (Boid other in flock.boids) {
			Vector3 away = transform.position - other.transform.position;
			if (other != this && away.magnitude < flock.minDistance) { steer += away.normalized * flock.maxVelocity; }
		}
		rigidbody.velocity += steer * Time.deltaTime;
		LimitVelocity();
	}

	protected void LimitVelocity() {
		float speed = rigidbody.velocity.magnitude;
		if (speed > flock.maxVelocity) {
			rigidbody.velocity = rigidbody.velocity.normalized * flock.maxVelocity;
		} else if (speed < flock.minVelocity) {
			rigidbody.velocity = (speed > 0 ? rigidbody.velocity.normalized : transform.forward) * flock.minVelocity;
		}
	}
}
