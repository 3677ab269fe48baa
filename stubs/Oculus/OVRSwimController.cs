// Stand-in of the head-mounted display's swimming player rig: each frame it moves its
// CharacterController (or its transform when it has none) by MoveThrottle.
using UnityEngine;

public class OVRSwimController : MonoBehaviour {
	public Vector3 MoveThrottle;

	void Update() {
		CharacterController controller = GetComponent<CharacterController>();
		if (controller != null) {
			controller.Move(MoveThrottle * Time.deltaTime);
		} else {
			transform.position += MoveThrottle * Time.deltaTime;
		}
	}
}
