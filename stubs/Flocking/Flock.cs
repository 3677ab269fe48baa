// Small working replacement of the flocking package's Flock, written from its callers in src/: on
// Start it makes boidCount copies of the boid prefab as its children and places each in its area.
using System.Collections.Generic;
using UnityEngine;

public class Flock : MonoBehaviour {
	// The flock's area, in the flock's own space.
	public Bounds area = new Bounds(Vector3.zero, new Vector3(10, 10, 10));
	public Transform leader;
	public bool lookAtLeader;
	public float boidRotationDamping = 1;
	public float minVelocity = 1;
	public float maxVelocity = 5;
	// Boids nearer to each other than this steer apart.
	public float minDistance = 1;
	public GameObject boidPrefab;
	public int boidCount = 10;
	public List<Boid> boids = new List<Boid>();

	void Start() {
		for (int i = 0; i < boidCount; i++) {
			GameObject copy = (GameObject)Instantiate(boidPrefab, transform.position, transform.rotation);
			copy.transform.parent = transform;
			Boid boid = copy.GetComponent<Boid>();
			boid.flock = this;
			boid.boidLeader = leader;
			boid.PlaceInFlock(area);
			boids.Add(boid);
		}
	}

	public Vector3 centre {
		get {
			Vector3 sum = Vector3.zero;
			foreach (Boid b in boids) { sum += b.transform.position; }
			return boids.Count == 0 ? transform.position : sum / boids.Count;
		}
	}
}
