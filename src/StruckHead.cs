using UnityEngine;

/// <summary>
/// Sits on a creature's head, beside its rigidbody, and hands each collision up to the creature's
/// StruckSomething with the contact's normal.
/// </summary>
public class StruckHead : MonoBehaviour {
	void OnCollisionEnter(Collision c) {
		SendMessageUpwards("StruckSomething", c.contacts[0].normal);
	}
}
