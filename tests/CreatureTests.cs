/*
 * Builds creature rigs and drives AquaticCreature, LargeAquaticCreature, DynamicFish, JawsAnimator
 * and MovingTarget through engine frames. Creature gives each test a gravity-free Rigidbody head
 * with StruckHead and a four-bone tail, jaws on the creature's object, and a MovingTarget child
 * whose trigger zone spans z 25 to 35. Fields are set through dynamic, so either creature type
 * takes the same assignments, and private state is read by reflection.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class CreatureTests : Scene {
	GameObject player, bite;
	Transform head, target;
	DynamicFish tail;
	JawsAnimator jaws;

	// What the creatures keep to themselves.
	static object Private(object o, string field) {
		// Only instance fields are searched; for a name the type lacks, GetField returns null and
		// GetValue then throws NullReferenceException.
		return o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	}

	static Transform Child(string name, Transform parent, Vector3 position) {
		Transform t = new GameObject(name).transform;
		t.position = position;
		t.parent = parent;
		return t;
	}

	void Tail(Transform head) {
		tail = head.gameObject.AddComponent<DynamicFish>();
		// Bone i sits at z = -1 - i and its target half a unit further back, at -1.5 - i.
		tail.bones = new Transform[4];
		tail.targets = new Transform[4];
		tail.tailAmplifier = new float[] { 1, 1, 1, 1 };
		for (int i = 0; i < 4; i++) {
			tail.bones[i] = Child("Bone", head, new Vector3(0, 0, -1 - i));
			tail.targets[i] = Child("BoneTarget", head, new Vector3(0, 0, -1.5f - i));
		}
	}

	// The jaws 1 in front of the head, the player far off, and an inactive bite prefab.
	void Jaws(GameObject holder, Transform head) {
		player = new GameObject("OVRCameraController");
		player.transform.position = new Vector3(50, 0, 0);
		bite = new GameObject("Bite");
		// The prefab stays inactive, so the engine's physics skips it; its 0.5-second AutoDestroy
		// timer is what the jaw tests rely on to remove each Bite(Clone).
		bite.AddComponent<AutoDestroy>().timer = 0.5f;
		bite.SetActive(false);
		jaws = holder.AddComponent<JawsAnimator>();
		jaws.upperJaw = Child("UpperJaw", head, head.position + Vector3.forward);
		jaws.lowerJaw = Child("LowerJaw", head, head.position + Vector3.forward);
		jaws.biteParticleSystem = bite;
	}

	// A creature at the origin facing +z: its head with body, tail bones and jaws, its "Target"
	// child with a MovingTarget in a trigger zone, and the bite particle prefab.
	dynamic Creature<T>(Vector3 targetAt) where T : MonoBehaviour {
		T creature = Add<T>("Creature", Vector3.zero);
		head = Child("Head", creature.transform, Vector3.zero);
		// Without gravity the head moves only by the velocity it is given. Physics.Step checks
		// this Rigidbody against boxes, so OnCollisionEnter and OnTriggerEnter go to the head's
		// components, StruckHead among them.
		head.gameObject.AddComponent<Rigidbody>().useGravity = false;
		head.gameObject.AddComponent<StruckHead>();
		Tail(head);
		Jaws(creature.gameObject, head);
		MovingTarget moving = Add<MovingTarget>("Target", targetAt);
		moving.transform.parent = creature.transform;
		moving.movementZone = Add<BoxCollider>("Zone", new Vector3(0, 0, 30));
		moving.movementZone.isTrigger = true;
		moving.movementZone.size = new Vector3(10, 10, 10);
		moving.changeTime = 1000;
		target = moving.transform;
		dynamic c = creature;
		c.head = head;
		c.body = head.GetComponent<Rigidbody>();
		c.dynamicFish = tail;
		c.jawsAnimator = jaws;
		c.target = target;
		c.defaultSpeed = 1;
		c.fastestSpeed = 3;
		c.turnSpeed = 1;
		c.speedChangeChance = int.MaxValue;
		c.faithfulness = int.MaxValue;
		return c;
	}

	/// <summary>
	/// Heading about the vertical in degrees, 0 along +z and positive towards +x: (10, 0, 10) gives
	/// 45.
	/// </summary>
	static float Yaw(Vector3 v) { return Mathf.Atan2(v.x, v.z) * Mathf.Rad2Deg; }

	[Fact]
	public void CreatureSwimsTowardsItsTargetAndReportsTheYawLeft() {
		dynamic c = Creature<AquaticCreature>(new Vector3(10, 0, 10));
		c.defaultRotateToTargetSpeed = 5;
		c.swimAmplitudeMaxX = c.swimAmplitudeMaxY = 0;
		// After 25 frames the head has swum a little forward but has only partly turned, so the
		// angle left lies between 10 and 45 and must match the DeltaAngle of the two yaws.
		Run(0.5f);
		Assert.InRange(head.position.z, 0.2f, 1);
		Assert.Equal(Mathf.DeltaAngle(Yaw(head.forward), Yaw(target.position - head.position)), (float)c.getHeadingAngle(), 1);
		Assert.InRange((float)c.getHeadingAngle(), 10, 45);
		Run(5);
		Assert.InRange(Vector3.Angle(head.forward, target.position - head.position), 0, 5);
	}

	[Fact]
	public void PlayerBecomesTheTargetOnlyInsideTheZoneAndIsDropped() {
		dynamic c = Creature<AquaticCreature>(new Vector3(0, 0, 10));
		c.friendliness = 2;
		Run(0.2f);
		Assert.False(c.playerIsTarget);
		// At x = 50 the player is outside the zone; at (0, 0, 30), the zone's centre, one frame
		// makes it the target, and a faithfulness of 2 drops it one frame later.
		player.transform.position = new Vector3(0, 0, 30);
		Run(0.02f);
		Assert.True(c.playerIsTarget);
		c.faithfulness = 2;
		Run(0.02f);
		Assert.False(c.playerIsTarget);
	}

	[Fact]
	public void SpeedChangesSpeedUpKickTheTailAndRestartTheSway() {
		dynamic c = Creature<AquaticCreature>(new Vector3(0, 0, 100));
		// The tail takes a kick at most once in 6 seconds, the first on its start.
		Run(6.1f);
		float z = head.position.z;
		c.speedChangeChance = 2;
		// With a chance of 2, the tail's amplitude shows a kick within 5 frames. The head then
		// covers 3 to 6 along z in 2 seconds, more than a speed of 1 would cover, and the sway
		// timer has restarted.
		Run(0.1f);
		Assert.InRange((float)Private(tail, "amplitude"), 1, 60);
		Run(1.9f);
		Assert.InRange(head.position.z - z, 3, 6);
		Assert.InRange((float)Private(c, "swimTimer"), 0, 0.3f);
	}

	[Fact]
	public void BarrelRollTurnsOnceAroundWithoutSteering() {
		dynamic c = Creature<AquaticCreature>(new Vector3(10, 0, 10));
		c.defaultRotateToTargetSpeed = 1;
		c.swimAmplitudeMaxX = c.swimAmplitudeMaxY = 0;
		c.barrelRollChance = 2;
		// Frames are stepped until the private roll flag rises, and the chance is then set to 0 so
		// that no second roll follows. Every roll frame keeps forward within 0.1 degrees, while
		// the up vector's turns add up to one revolution.
		while (!(bool)Private(c, "doBarrelRoll")) { Engine.Step(0.02f); }
		c.barrelRollChance = 0;
		Vector3 forward = head.forward, up = head.up;
		float rolled = 0;
		while ((bool)Private(c, "doBarrelRoll")) {
			Engine.Step(0.02f);
			Assert.InRange(Vector3.Angle(forward, head.forward), 0, 0.1f);
			rolled += Vector3.Angle(up, head.up);
			up = head.up;
		}
		Assert.InRange(rolled, 358, 362);
		Run(0.5f);
		Assert.True(Vector3.Angle(forward, head.forward) > 1);
	}

	[Fact]
	public void HeadFallsOnlyAboveTheWaterSurface() {
		// An object named Water Surface marks y = -1. The head starts above it, at 0, and 5 frames
		// of 9.81 gravity give about -0.98, past the -0.5 checked.
		Add<Transform>("Water Surface", new Vector3(0, -1, 0));
		dynamic c = Creature<AquaticCreature>(new Vector3(0, 0, 10));
		Run(0.1f);
		Assert.True(c.body.useGravity);
		Assert.True(c.body.velocity.y < -0.5f);
		head.position = new Vector3(0, -2, 0);
		Run(0.02f);
		Assert.False(c.body.useGravity);
	}

	[Fact]
	public void LargeCreatureEasesItsSwayTowardsItsSpeed() {
		dynamic c = Creature<LargeAquaticCreature>(new Vector3(0, 0, 100));
		c.speedGovernsXSwimAmplitude = c.speedGovernsXSwimFrequency = true;
		Run(1);
		// Eases towards 100 × targetSpeed and 1 × targetSpeed: 1 - 0.98^50 of the way in a second.
		Assert.InRange((float)Private(c, "swimAmplitudeX"), 62, 65);
		Assert.InRange((float)Private(c, "swimFrequencyX"), 0.62f, 0.65f);
	}

	[Fact]
	public void LargeCreatureChangesAReachedTargetAndBitesNearThePlayer() {
		dynamic c = Creature<LargeAquaticCreature>(new Vector3(0, 0, 1.5f));
		// After two frames the target, which started 1.5 in front of the head, lies inside its
		// zone. The player is then put 1 below the head, and biting is checked one frame later.
		Run(0.04f);
		Assert.True(target.GetComponent<MovingTarget>().movementZone.bounds.Contains(target.position));
		c.friendliness = 2;
		player.transform.position = head.position - Vector3.up;
		Run(0.02f);
		Assert.True(jaws.getBiting());
	}

	[Fact]
	public void LargeCreatureKicksItsTailOnASpeedChange() {
		dynamic c = Creature<LargeAquaticCreature>(new Vector3(0, 0, 100));
		Run(6.1f);
		Assert.InRange((float)Private(tail, "amplitude"), 0, 0.1f);
		c.speedChangeChance = 2;
		Run(0.1f);
		Assert.InRange((float)Private(tail, "amplitude"), 1, 60);
	}

	// A target may also be a plain transform, without a MovingTarget.
	[Theory, InlineData(false, true), InlineData(true, true), InlineData(false, false), InlineData(true, false)]
	public void StruckCreatureTurnsAway(bool large, bool moving) {
		dynamic c = large ? Creature<LargeAquaticCreature>(new Vector3(0, 0, 20)) : Creature<AquaticCreature>(new Vector3(0, 0, 20));
		if (!moving) { target = c.target = Add<Transform>("Plain target", new Vector3(0, 0, 20)); }
		// A solid 1-unit box spanning z 2.5 to 3.5 lies between the head and the target at z 20;
		// the head's entry into it is reported as OnCollisionEnter.
		Add<BoxCollider>("Rock", new Vector3(0, 0, 3));
		player.transform.position = new Vector3(0, -1, 10);
		c.playerIsTarget = true;
		c.swimAmplitudeMaxX = c.swimAmplitudeMaxY = 0;
		Vector3 was = target.position;
		// At most 500 frames, 10 seconds, are stepped until the target moves. Its new place must
		// be 5 away, straight behind the head or to its left.
		for (int frame = 0; frame < 500 && target.position == was; frame++) { Engine.Step(0.02f); }
		Vector3 away = target.position - head.position;
		Assert.True(Vector3.Angle(away, -head.forward) < 5 || Vector3.Angle(away, -head.right) < 5);
		Assert.InRange(away.magnitude, 4.9f, 5.1f);
		Assert.False(c.playerIsTarget);
		if (moving) { Assert.InRange((float)Private(target.GetComponent<MovingTarget>(), "timer"), 0, 0.03f); }
	}

	[Fact]
	public void TailBonesAimAndOnlyBonesAfterTheSecondSwing() {
		Tail(new GameObject("Fish").transform);
		// After 15 frames each bone's -right aims at its own target, and only bones 2 and 3 have
		// tipped their up more than half a degree off vertical.
		Run(0.3f);
		for (int i = 0; i < 4; i++) {
			Assert.InRange(Vector3.Angle(-tail.bones[i].right, tail.targets[i].position - tail.bones[i].position), 0, 0.1f);
			Assert.Equal(i > 1, Vector3.Angle(tail.bones[i].up, Vector3.up) > 0.5f);
		}
		Run(6.1f);
		// The 6.1-second waits clear the once-in-6-seconds limit, so each kickTail counts: a huge
		// force sets maxFrequency, and 0 sets defaultFrequency.
		tail.kickTail(10000);
		Assert.Equal(tail.maxFrequency, (float)Private(tail, "targetFrequency"));
		Run(6.1f);
		tail.kickTail(0);
		Assert.Equal(tail.defaultFrequency, (float)Private(tail, "targetFrequency"));
	}

	[Fact]
	public void UnfriendlyJawsOpenWideNearThePlayerAndBite() {
		Jaws(new GameObject("Shark"), new GameObject("Head").transform);
		Engine.Step(0.02f);
		jaws.friendly = false;
		player.transform.position = new Vector3(0, -1, 2.5f);
		Run(1);
		// An euler z of 334.5 is -25.5 wrapped into 0 to 360. After 50 frames with the player
		// close ahead and below, the jaws stand 25.5 degrees open each way.
		Assert.Equal(334.5f, jaws.upperJaw.localRotation.eulerAngles.z, 0.5f);
		Assert.Equal(25.5f, jaws.lowerJaw.localRotation.eulerAngles.z, 0.5f);
		jaws.setBiting(true);
		Run(0.02f);
		// One frame after setBiting, a clone of the bite prefab sits at the player. 0.6 seconds
		// later its 0.5-second timer has removed it, and the upper jaw is back near 4.5.
		Near(player.transform.position, GameObject.Find("Bite(Clone)").transform.position);
		Run(0.6f);
		Assert.Null(GameObject.Find("Bite(Clone)"));
		Assert.Equal(4.5f, jaws.upperJaw.localRotation.eulerAngles.z, 0.5f);
		Run(0.5f);
		Assert.True(jaws.getBiting());
		Run(0.3f);
		Assert.False(jaws.getBiting());
	}

	[Fact]
	public void FriendlyJawsOnlyOpenNowAndThen() {
		Jaws(new GameObject("Shark"), new GameObject("Head").transform);
		jaws.mouthOpenChance = 2;
		player.transform.position = new Vector3(0, -1, 2.5f);
		jaws.setBiting(true);
		// With mouthOpenChance at 2 and the same setBiting, 150 frames make no bite clone and
		// leave the upper jaw at -0.5, shown wrapped as 359.5.
		Run(3);
		Assert.Null(GameObject.Find("Bite(Clone)"));
		Assert.Equal(359.5f, jaws.upperJaw.localRotation.eulerAngles.z, 0.5f);
	}

	[Fact]
	public void TargetMovesIntoItsZoneAfterChangeTimeAndAtOnceOnChange() {
		MovingTarget moving = Add<MovingTarget>("Target", Vector3.zero);
		moving.movementZone = Add<BoxCollider>("Zone", new Vector3(0, 0, 30));
		moving.movementZone.size = new Vector3(10, 10, 10);
		moving.changeTime = 1;
		// 51 frames pass the changeTime of 1. After that, a changeTime of 1000 keeps the target at
		// the origin until change() moves it within one frame.
		Run(1.02f);
		Assert.True(moving.movementZone.bounds.Contains(moving.transform.position));
		moving.changeTime = 1000;
		moving.transform.position = Vector3.zero;
		Run(0.1f);
		Assert.Equal(Vector3.zero, moving.transform.position);
		moving.change();
		Run(0.02f);
		Assert.True(moving.movementZone.bounds.Contains(moving.transform.position));
	}
}
