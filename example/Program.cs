using UnityEngine;

// Plays the host's part: builds one scene holding every script of src/, wired as the scripts
// expect, steps it frame by frame and prints once a second what each actor does.
public static class Program {
	static T Add<T>(string name, Vector3 position, Transform parent = null) where T : Component {
		GameObject o = new GameObject(name);
		o.transform.position = position;
		o.transform.parent = parent;
		return o.GetComponent<T>() ?? o.AddComponent<T>();
	}

	static BoxCollider Box(string name, Vector3 position, Vector3 size, bool trigger = false) {
		BoxCollider box = Add<BoxCollider>(name, position);
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static Animation Animated(Animation animation) {
		animation.clip = new AnimationClip();
		animation.clip.name = "move";
		animation.AddClip(animation.clip, "move");
		return animation;
	}

	static float Speed(Component leader) {
		foreach (AnimationState state in leader.animation) { return state.speed; }
		return 0;
	}

	static Flock MakeFlock<T>(string name, Vector3 position, Transform leader, Vector3 area) where T : Boid {
		GameObject prefab = new GameObject(name + "Boid");
		prefab.AddComponent<Rigidbody>().useGravity = false;
		prefab.AddComponent<T>();
		prefab.SetActive(false);
		Flock flock = Add<Flock>(name, position);
		flock.boidPrefab = prefab;
		flock.leader = leader;
		flock.area = new Bounds(Vector3.zero, area);
		return flock;
	}

	// A creature: its head with body and tail, its "Target" child with a MovingTarget in its zone.
	static Transform Creature(MonoBehaviour creature, Vector3 at, Vector3 zone) {
		Transform head = Add<Rigidbody>("Head", at, creature.transform).transform;
		head.gameObject.AddComponent<StruckHead>();
		DynamicFish tail = head.gameObject.AddComponent<DynamicFish>();
		tail.bones = new Transform[3];
		tail.targets = new Transform[3];
		tail.tailAmplifier = new float[] { 1, 1, 1 };
		for (int i = 0; i < 3; i++) {
			tail.bones[i] = Add<Transform>("Bone", at - new Vector3(0, 0, 1 + i), head);
			tail.targets[i] = Add<Transform>("BoneTarget", at - new Vector3(0, 0, 1.5f + i), head);
		}
		MovingTarget target = Add<MovingTarget>("Target", zone, creature.transform);
		target.movementZone = Box("Zone", zone, new Vector3(20, 6, 20), true);
		dynamic c = creature;
		c.head = head;
		c.body = head.GetComponent<Rigidbody>();
		c.dynamicFish = tail;
		c.target = target.transform;
		c.defaultSpeed = 1;
		c.fastestSpeed = 3;
		c.turnSpeed = 1;
		return head;
	}

	static JawsAnimator Jaws(GameObject holder, Transform head, GameObject bite) {
		JawsAnimator jaws = holder.AddComponent<JawsAnimator>();
		jaws.upperJaw = Add<Transform>("UpperJaw", head.position + Vector3.forward, head);
		jaws.lowerJaw = Add<Transform>("LowerJaw", head.position + Vector3.forward, head);
		jaws.biteParticleSystem = bite;
		return jaws;
	}

	public static int Main(string[] args) {
		float seconds = 10;
		if (args.Length > 0 && !float.TryParse(args[0], out seconds)) {
			System.Console.WriteLine("usage: dotnet run --project example -- [seconds]");
			return 2;
		}
		Random.seed = 7;

		Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(400, 1, 400));
		Add<Transform>("Water Surface", new Vector3(0, 30, 0));
		BoxCollider slope = Box("Slope", new Vector3(-20, 0, 0), new Vector3(10, 1, 10));
		slope.transform.rotation = Quaternion.Euler(0, 0, 15);

		// The player's rig, with the landing dust, the depth camera and the breathing bubbles.
		OVRSwimController swimmer = Add<OVRSwimController>("OVRPlayerController", new Vector3(0, 2, 0));
		CharacterController controller = swimmer.gameObject.AddComponent<CharacterController>();
		swimmer.MoveThrottle = new Vector3(1, -2, 0);
		Transform eyes = Add<Transform>("OVRCameraController", new Vector3(0, 3.5f, 0), swimmer.transform);
		PlayerLandingScript landing = Add<PlayerLandingScript>("Dust", new Vector3(0, 2, 0), swimmer.transform);
		ParticleSystem dust = landing.gameObject.AddComponent<ParticleSystem>();
		landing.gameObject.AddComponent<AudioSource>();
		landing.landingSound = new AudioClip();
		EnableDepthTexture depth = Add<EnableDepthTexture>("Camera", eyes.position, eyes);
		ScubaBubblesGenerator scuba = Add<ScubaBubblesGenerator>("Scuba", eyes.position, eyes);
		AudioSource breath = scuba.gameObject.AddComponent<AudioSource>();
		scuba.particleSystems = new ParticleSystem[] { scuba.gameObject.AddComponent<ParticleSystem>() };
		Detritus debris = Add<Detritus>("Debris", Vector3.zero);
		debris.controller = swimmer;
		PlayVideo video = Add<PlayVideo>("Screen", new Vector3(6, 1, 0));
		video.gameObject.AddComponent<Renderer>();
		video.movTexture = new MovieTexture();
		video.playDistance = 3;
		AutoDestroy flare = Add<AutoDestroy>("Flare", new Vector3(0, 10, 0));
		flare.timer = 4;

		// The creatures: a small one after its target, a large one after the player.
		GameObject bite = new GameObject("Bite");
		bite.AddComponent<ParticleSystem>();
		bite.AddComponent<AutoDestroy>().timer = 1;
		bite.SetActive(false);
		AquaticCreature fish = Add<AquaticCreature>("Fish", new Vector3(0, 0, 20));
		Transform fishHead = Creature(fish, new Vector3(0, 5, 20), new Vector3(10, 6, 30));
		fish.defaultRotateToTargetSpeed = 2;
		fish.jawsAnimator = Jaws(fishHead.gameObject, fishHead, bite);
		LargeAquaticCreature shark = Add<LargeAquaticCreature>("Shark", new Vector3(0, 0, -10));
		Transform sharkHead = Creature(shark, new Vector3(3, 4, -6), new Vector3(0, 6, -30));
		JawsAnimator sharkJaws = Jaws(shark.gameObject, sharkHead, bite);
		shark.defaultRotateToTargetTime = 3;
		shark.friendliness = 2;
		shark.faithfulness = 100000;

		// The flocks, each after its animated leader, and a rock in the birds' way.
		Transform fishLeader = Animated(Add<Animation>("FishLeader", new Vector3(20, 5, 20))).transform;
		fishLeader.gameObject.AddComponent<FishScript>();
		Flock school = MakeFlock<WaterBoid>("School", new Vector3(30, 5, 30), fishLeader, new Vector3(6, 4, 6));
		Transform birdLeader = Animated(Add<Animation>("BirdLeader", new Vector3(-30, 15, 30))).transform;
		birdLeader.gameObject.AddComponent<BirdScript>();
		Flock birds = MakeFlock<AirBoid>("Birds", new Vector3(-30, 15, 10), birdLeader, new Vector3(4, 2, 4));
		Box("Rock", new Vector3(-30, 15, 15), new Vector3(8, 4, 2));
		Animation roachLeader = Animated(Add<Animation>("RoachLeader", new Vector3(3, 0, 3)));
		roachLeader.gameObject.AddComponent<CockroachLeaderScript>();
		roachLeader.gameObject.AddComponent<CockroachScript>();
		Flock roaches = MakeFlock<GroundBoid>("Roaches", new Vector3(10, 4, -10), roachLeader.transform, new Vector3(8, 2, 8));
		roaches.lookAtLeader = true;

		// The crab after its target, and a stone settling on the slope.
		Crab crab = Add<Crab>("Crab", new Vector3(-5, 1, 5));
		crab.gameObject.AddComponent<CharacterController>();
		Animator crabAnimator = crab.gameObject.AddComponent<Animator>();
		crab.target = Add<Transform>("CrabTarget", new Vector3(-15, 0, 15));
		SimpleAlignToTerrain stone = Add<SimpleAlignToTerrain>("Stone", new Vector3(-20, 3, 0));

		int frames = (int)(seconds / 0.02f + 0.5f);
		for (int frame = 1; frame <= frames; frame++) {
			OVRGamepadController.buttonsHeld[0] = frame > 100 && frame < 300;
			Engine.Step(0.02f);
			breath.time += 0.02f;
			if (frame == 50) { sharkJaws.friendly = false; }
			if (frame % 50 != 0) { continue; }
			System.Console.WriteLine("t={0:F0}s", Time.time);
			System.Console.WriteLine("  player {0} grounded {1} dust {2} sounds {3}; debris {4}; video {5}; bubbles {6}; depth {7}; flare {8}", swimmer.transform.position, controller.isGrounded, dust.enableEmission, landing.audio.oneShotsPlayed, debris.transform.position, video.movTexture.isPlaying ? "playing" : "paused", scuba.particleSystems[0].enableEmission ? "on" : "off", depth.camera.depthTextureMode, flare ? "burning" : "gone");
			System.Console.WriteLine("  fish head {0} after {1} heading {2:F0}; shark head {3} after {4} biting {5} bite {6}", fishHead.position, fish.playerIsTarget ? "player" : "target " + fish.target.position, fish.getHeadingAngle(), sharkHead.position, shark.playerIsTarget ? "player" : "target", sharkJaws.getBiting(), GameObject.Find("Bite(Clone)") ? "spawned" : "none");
			System.Console.WriteLine("  school centre {0} leader {1} at {2:F0}; birds centre {3} leader at {4:F0}; roaches centre {5} leader {6} at {7:F0}", school.centre, fishLeader.position, Speed(fishLeader), birds.centre, Speed(birdLeader), roaches.centre, roachLeader.transform.position, Speed(roachLeader));
			System.Console.WriteLine("  crab {0} speed {1:F1} hspeed {2:F2}; stone up {3}", crab.transform.position, crabAnimator.GetFloat("speed"), crabAnimator.GetFloat("hspeed"), stone.transform.up);
		}
		return 0;
	}
}
