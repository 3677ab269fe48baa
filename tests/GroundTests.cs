/*
 * Checks the swimmer-side scripts against box ground: debris that follows an OVRSwimController,
 * landing dust and sound from PlayerLandingScript, and the tilt of SimpleAlignToTerrain.
 * CharacterController.Move grounds a body only when its motion points down and a solid box lies
 * within that reach.
 */
using UnityEngine;
using Xunit;

public class GroundTests : Scene {
	static BoxCollider Ground(Vector3 top, Quaternion tilt) {
		BoxCollider box = Add<BoxCollider>("Ground", top);
		box.transform.rotation = tilt;
		// The centre sits half the box's height below the transform, so the top face passes
		// through the given point and a tilt pivots about it.
		box.center = new Vector3(0, -0.5f, 0);
		box.size = new Vector3(100, 1, 100);
		return box;
	}

	[Fact]
	public void DebrisLeadsTheSwimmerByItsThrottle() {
		OVRSwimController swimmer = Add<OVRSwimController>("OVRPlayerController", new Vector3(1, 0, 0));
		swimmer.MoveThrottle = new Vector3(0, 0, 2);
		Detritus debris = Add<Detritus>("Debris", Vector3.zero);
		debris.controller = swimmer;
		debris.throttleInfluence = 0.5f;
		Run(1);
		Near(new Vector3(1, 0, 2), swimmer.transform.position);
		// After 50 frames the swimmer has moved by its throttle to z = 2, and the debris sits 3
		// above it and 0.5 × 2 = 1 further ahead.
		Near(new Vector3(1, 3, 3), debris.transform.position);
	}

	static PlayerLandingScript Player(Vector3 position, Vector3 throttle) {
		OVRSwimController swimmer = Add<OVRSwimController>("OVRPlayerController", position);
		swimmer.gameObject.AddComponent<CharacterController>();
		swimmer.MoveThrottle = throttle;
		PlayerLandingScript landing = Add<PlayerLandingScript>("Dust", position);
		landing.transform.parent = swimmer.transform;
		landing.gameObject.AddComponent<ParticleSystem>();
		landing.gameObject.AddComponent<AudioSource>();
		return landing;
	}

	static bool Dust(PlayerLandingScript landing) { return landing.GetComponent<ParticleSystem>().enableEmission; }

	[Fact]
	public void DustRisesWhileWalkingOnTheGroundOnly() {
		Ground(Vector3.zero, Quaternion.identity);
		PlayerLandingScript walking = Player(Vector3.zero, new Vector3(2, -1, 0));
		// Only the walker has both a sideways throttle and ground below it; the still one pushes
		// only down, and the swimmer, 3 up, pushes only sideways, so it never grounds.
		PlayerLandingScript still = Player(new Vector3(5, 0, 5), new Vector3(0, -1, 0));
		PlayerLandingScript swimming = Player(new Vector3(5, 3, 5), new Vector3(2, 0, 0));
		Run(0.5f);
		Assert.True(Dust(walking));
		Assert.False(Dust(still));
		Assert.False(Dust(swimming));
	}

	[Fact]
	public void HardLandingRaisesDust() {
		Ground(Vector3.zero, Quaternion.identity);
		// Lands in one frame at 0.18 a second: too slow for walking dust, past 0.15 for a landing.
		PlayerLandingScript landing = Player(new Vector3(0, 0.0036f, 0), new Vector3(0, -0.2f, 0));
		Engine.Step(0.02f);
		Assert.True(Dust(landing));
		Engine.Step(0.02f);
		// The dust lasts only for the landing frame.
		Assert.False(Dust(landing));
	}

	[Fact]
	public void ButtonPlaysTheLandingSoundOnTheGroundAtMostOnceInTwoSeconds() {
		Ground(Vector3.zero, Quaternion.identity);
		PlayerLandingScript grounded = Player(Vector3.zero, new Vector3(0, -1, 0));
		PlayerLandingScript floating = Player(new Vector3(0, 3, 0), Vector3.zero);
		OVRGamepadController.buttonsHeld[0] = true;
		// buttonsHeld is static, so finally releases the button even when an assert fails, and
		// later tests never see it held.
		try {
			Run(1.5f);
			Assert.Equal(1, grounded.audio.oneShotsPlayed);
			Run(1);
			// One sound within 75 frames and a second by 125 fit a two-second gap; the floating
			// player never grounds and plays none.
			Assert.Equal(2, grounded.audio.oneShotsPlayed);
			Assert.Equal(0, floating.audio.oneShotsPlayed);
		} finally {
			OVRGamepadController.buttonsHeld[0] = false;
		}
	}

	[Fact]
	public void AlignsToTheGroundUnderIt() {
		Quaternion tilt = Quaternion.Euler(0, 0, 20);
		Ground(new Vector3(0, 0, 0), tilt);
		Ground(new Vector3(200, 0, 0), Quaternion.identity);
		SimpleAlignToTerrain onSlope = Add<SimpleAlignToTerrain>("OnSlope", new Vector3(0, 2, 0));
		SimpleAlignToTerrain onFlat = Add<SimpleAlignToTerrain>("OnFlat", new Vector3(200, 2, 0));
		onFlat.transform.rotation = Quaternion.Euler(10, 0, 0);
		SimpleAlignToTerrain inAir = Add<SimpleAlignToTerrain>("InAir", new Vector3(400, 2, 0));
		inAir.transform.rotation = Quaternion.Euler(10, 0, 0);
		// After 250 frames the object on the slope matches the tilted box's up, and the pitched
		// object over flat ground levels out. The one with no box beneath keeps its rotation
		// exactly.
		Run(5);
		Assert.InRange(Vector3.Angle(onSlope.transform.up, tilt * Vector3.up), 0, 1);
		Assert.InRange(Vector3.Angle(onFlat.transform.up, Vector3.up), 0, 1);
		Assert.True(inAir.transform.rotation == Quaternion.Euler(10, 0, 0));
	}
}
