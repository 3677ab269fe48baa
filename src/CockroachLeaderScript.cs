/*
 * Pins this object to the world origin every frame.
 */
using UnityEngine;
 
public class CockroachLeaderScript : MonoBehaviour {
	void Update () {
		transform.position = Vector3.zero;
	}
}
