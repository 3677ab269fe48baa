/*
 * Runs the Crab script on a 100 by 1 by 100 ground box whose top face lies at y = 0. A character
 * controller drops the crab onto it, and a transform 20 along +x is its target. Each test steps
 * the engine, then reads back the crab's position, its facing and the Animator values the script
 * leaves.
 */
using UnityEngine;
using Xunit;

public class CrabTests : Scene {
	Crab crab;
	Animator animator;

	public CrabTests() {
		BoxCollider ground = Add<BoxCollider>("Ground", new Vector3(0, -0.5f, 0));
		ground.size = new Vector3(100, 1, 100);
		crab = Add<Crab>("Crab", new Vector3(0, 2, 0));
		animator = crab.gameObject.AddComponent<Animator>();
		crab.gameObject.AddComponent<CharacterController>();
		crab.target = new GameObject("CrabTarget").transform;
		crab.target.position = new Vector3(20, 0, 0);
		crab.randomStop = 0;
		crab.changeMoveDirectionSpeed = 1;
	}

	[Fact]
	public void CrabFallsOntoTheGroundWalksTowardsItsTargetAndSetsTheAnimator() {
		Engine.Step(0.02f);
		crab.bStopped = false;
		Run(3);
		CharacterController controller = crab.GetComponent<CharacterController>();
		Assert.True(controller.isGrounded);
		Assert.InRange(crab.transform.position.y, -1e-3f, 1e-3f);
		Assert.InRange(crab.transform.position.x, 5, 15);
		Assert.InRange(crab.transform.forward.x, 0.8f, 1);
		// The controller's velocity is its last frame of motion over deltaTime, so vspeed and
		// hspeed are checked as the cosine and sine of that motion's angle to forward.
		float speed = animator.GetFloat("speed"), cos = Vector3.Dot(controller.velocity.normalized, crab.transform.forward);
		Assert.InRange(speed, 4.5f, 5);
		Assert.Equal(0.8f * speed, animator.speed, 4);
		Assert.Equal(cos, animator.GetFloat("vspeed"), 3);
		Assert.Equal(Mathf.Sin(Mathf.Acos(cos)), animator.GetFloat("hspeed"), 3);
	}

	[Fact]
	public void StoppedCrabSlowsDownAndNoLongerTurns() {
		crab.transform.rotation = Quaternion.Euler(0, -90, 0);
		Run(0.2f);
		Quaternion turned = crab.transform.rotation;
		Assert.True(turned != Quaternion.Euler(0, -90, 0));
		// Facing -x, away from the target, the crab turns within its first 10 frames and not at
		// all in the 150 after.
		Run(3);
		Assert.True(turned == crab.transform.rotation);
		Assert.InRange(animator.GetFloat("speed"), 0, 0.3f);
		Assert.Equal(0.25f, animator.speed);
	}
}
