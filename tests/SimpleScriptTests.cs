/*
 * Checks the small scripts one at a time: a timed self-destroy, three scripts that set animation
 * state speeds and play a clip, the pinned cockroach leader, the camera depth mode, a movie screen
 * that plays near the player, and scuba bubbles timed against their audio.
 */
using UnityEngine;
using Xunit;

public class SimpleScriptTests : Scene {
	[Fact]
	public void AutoDestroyRemovesTheObjectAfterItsTimer() {
		AutoDestroy a = Add<AutoDestroy>("Spark", Vector3.zero);
		a.timer = 1;
		// 45 frames leave the one-second timer unspent. 10 more frames pass it, and the destroyed
		// object then tests false.
		Run(0.9f);
		Assert.True(GameObject.Find("Spark"));
		Run(0.2f);
		Assert.False(GameObject.Find("Spark"));
		Assert.False(a.gameObject);
	}

	static Animation Animated<T>(string name) where T : MonoBehaviour {
		Animation animation = Add<Animation>(name, Vector3.zero);
		animation.clip = new AnimationClip();
		animation.clip.name = "swim";
		// There are two states, swim and turn. Play sets isPlaying only for a name among them, so
		// the final check shows that each script played an existing clip.
		animation.AddClip(animation.clip, "swim");
		animation.AddClip(new AnimationClip(), "turn");
		animation.gameObject.AddComponent<T>();
		return animation;
	}

	[Fact]
	public void AnimationScriptsDrawEveryStateSpeedInTheirRangeAndPlayTheClip() {
		Animation bird = Animated<BirdScript>("Bird"), fish = Animated<FishScript>("Fish"), roach = Animated<CockroachScript>("Roach");
		for (int frame = 0; frame < 50; frame++) {
			Engine.Step(0.02f);
			foreach (AnimationState s in bird) { Assert.InRange(s.speed, 10f, 20f); }
			foreach (AnimationState s in fish) { Assert.InRange(s.speed, 10f, 20f); }
			foreach (AnimationState s in roach) { Assert.InRange(s.speed, 15f, 25f); }
		}
		Assert.True(bird.isPlaying && fish.isPlaying && roach.isPlaying);
	}

	[Fact]
	public void CockroachLeaderStaysPinnedAtTheOrigin() {
		CockroachLeaderScript leader = Add<CockroachLeaderScript>("Leader", new Vector3(3, 4, 5));
		Run(0.1f);
		leader.transform.Translate(new Vector3(1, 0, 0));
		// A Translate of 1 along x is undone within one frame.
		Run(0.02f);
		Assert.Equal(Vector3.zero, leader.transform.position);
	}

	[Fact]
	public void DepthTextureIsOnWhileEnabledAndOffOnceDisabled() {
		EnableDepthTexture depth = Add<EnableDepthTexture>("Camera", Vector3.zero);
		// No frame is stepped: the mode is set when the component is added and cleared as soon as
		// it is disabled.
		Assert.Equal(DepthTextureMode.Depth, depth.camera.depthTextureMode);
		depth.enabled = false;
		Assert.Equal(DepthTextureMode.None, depth.camera.depthTextureMode);
	}

	[Fact]
	public void VideoPlaysNearThePlayerAndPausesBeyond() {
		GameObject player = new GameObject("OVRPlayerController");
		PlayVideo video = Add<PlayVideo>("Screen", new Vector3(0, 0, 1));
		video.gameObject.AddComponent<Renderer>();
		video.movTexture = new MovieTexture();
		Run(0.1f);
		Assert.True(video.movTexture.isPlaying && video.movTexture.loop);
		Assert.Same(video.movTexture, video.renderer.material.mainTexture);
		// The player starts at the origin, 1 from the screen, and moves to 3 away.
		player.transform.position = new Vector3(0, 0, -2);
		Run(0.1f);
		Assert.False(video.movTexture.isPlaying);
	}

	[Fact]
	public void BubblesBurstForEmitTimeAndRestartOnAnAudioJump() {
		ScubaBubblesGenerator bubbles = Add<ScubaBubblesGenerator>("Scuba", Vector3.zero);
		bubbles.gameObject.AddComponent<AudioSource>();
		ParticleSystem ps = bubbles.gameObject.AddComponent<ParticleSystem>();
		bubbles.particleSystems = new ParticleSystem[] { ps };
		Run(2.9f);
		Assert.False(ps.enableEmission);
		Run(0.2f);
		Assert.True(ps.enableEmission);
		Run(1f);
		Assert.False(ps.enableEmission);
		Run(2f);
		// Emission stays off until about 3 seconds and then lasts about a second. Jumping the
		// audio time to 12 starts the same 3-second wait again from that frame.
		bubbles.audio.time = 12;
		Run(2.9f);
		Assert.False(ps.enableEmission);
		Run(0.2f);
		Assert.True(ps.enableEmission);
	}
}
