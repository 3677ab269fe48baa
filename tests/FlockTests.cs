/*
 * Spawns flocks from an inactive prefab that holds a gravity-free Rigidbody and one Boid type,
 * then checks where WaterBoid, AirBoid and GroundBoid flocks go over many 0.02-second frames. The
 * boids exist only after the first engine step that follows MakeFlock, so each test steps once
 * before it reads flock.boids.
 */
using UnityEngine;
using Xunit;

public class FlockTests : Scene {
	static Flock MakeFlock<T>(Vector3 position, Transform leader, int count, Vector3 area) where T : Boid {
		GameObject prefab = new GameObject("Boid");
		prefab.AddComponent<Rigidbody>().useGravity = false;
		prefab.AddComponent<T>();
		// Inactive, the prefab is skipped by the engine's physics and never moves itself.
		prefab.SetActive(false);
		Flock flock = Add<Flock>("Flock", position);
		flock.boidPrefab = prefab;
		flock.boidCount = count;
		flock.area = new Bounds(Vector3.zero, area);
		flock.leader = leader;
		return flock;
	}

	/// <summary>
	/// Angle between two directions with y dropped, so only turning about the vertical counts.
	/// </summary>
	static float Yaw(Vector3 a, Vector3 b) { return Vector3.Angle(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z)); }

	[Fact]
	public void WaterFlockClosesOnItsLeaderWithinItsSpeedLimits() {
		Transform leader = new GameObject("Leader").transform;
		leader.position = new Vector3(30, 0, 0);
		Flock flock = MakeFlock<WaterBoid>(Vector3.zero, leader, 8, new Vector3(10, 10, 10));
		Engine.Step(0.02f);
		Assert.Equal(8, flock.boids.Count);
		foreach (Boid b in flock.boids) { Assert.True(new Bounds(Vector3.zero, new Vector3(10, 10, 10)).Contains(b.transform.position)); }
		// 400 frames: the leader starts 30 away, and the flock's centre must end within 3 of it,
		// with every boid within 6 and moving at 1 to 5.
		Run(8);
		Assert.InRange((flock.centre - leader.position).magnitude, 0, 3);
		foreach (Boid b in flock.boids) {
			Assert.InRange((b.transform.position - leader.position).magnitude, 0, 6);
			Assert.InRange(b.rigidbody.velocity.magnitude, 0.999f, 5.001f);
		}
	}

	[Fact]
	public void AirBoidRisesOffWhatItHitsUnlessABoidOwnsIt() {
		Boid[] boids = new Boid[3];
		for (int i = 0; i < 3; i++) {
			Transform leader = new GameObject("Leader").transform;
			leader.position = new Vector3(i * 50, 0, 30);
			Flock flock = MakeFlock<AirBoid>(new Vector3(i * 50, 0, 0), leader, 1, Vector3.zero);
			BoxCollider rock = Add<BoxCollider>("Rock", new Vector3(i * 50, 0, 3));
			rock.isTrigger = i == 1;
			// Rock 0 is solid, rock 1 a trigger, and rock 2 solid but a child of the flock. Each
			// flock is stepped once as it is built, so earlier flocks run a few frames ahead.
			if (i == 2) { rock.transform.parent = flock.transform; }
			Engine.Step(0.02f);
			boids[i] = flock.boids[0];
		}
		float[] rise = new float[3];
		for (int frame = 0; frame < 50; frame++) {
			Engine.Step(0.02f);
			for (int i = 0; i < 3; i++) { rise[i] = System.Math.Max(rise[i], boids[i].rigidbody.velocity.y); }
		}
		// Speed 5 plus 5 upward, limited to 5: 45 degrees up.
		Assert.Equal(3.54f, rise[0], 2);
		Assert.Equal(3.54f, rise[1], 2);
		// Rising off a solid rock and off a trigger gives the same 3.54, while the flock's own
		// rock gives no upward speed at all.
		Assert.Equal(0, rise[2]);
		foreach (Boid b in boids) { Assert.InRange(b.rigidbody.velocity.magnitude, 0.999f, 5.001f); }
	}

	[Fact]
	public void GroundFlockIsPlacedOnTheGroundStaysThereAndTurnsAboutTheVerticalOnly() {
		BoxCollider ground = Add<BoxCollider>("Ground", new Vector3(0, -0.5f, 0));
		ground.size = new Vector3(100, 1, 100);
		Transform leader = Add<CockroachLeaderScript>("Leader", new Vector3(1, 1, 1)).transform;
		// Both flocks sit at y = 10 with an area 4 high: 10 - 4 / 2 = 8 is the height that the
		// placement check below and the no-ground test start from.
		Flock facing = MakeFlock<GroundBoid>(new Vector3(0, 10, 0), leader, 5, new Vector3(10, 4, 10));
		facing.lookAtLeader = true;
		Flock moving = MakeFlock<GroundBoid>(new Vector3(10, 10, 0), leader, 5, new Vector3(10, 4, 10));
		facing.boidRotationDamping = moving.boidRotationDamping = 20;
		Engine.Step(0.02f);
		foreach (Boid b in facing.boids) {
			// Placed 8 above the ground, then lowered to 1% of that height.
			Assert.InRange(b.transform.position.y, 0.0799f, 0.0801f);
			Assert.InRange(b.transform.position.x, -5, 5);
		}
		Run(3);
		Near(Vector3.zero, leader.position);
		foreach (Boid b in facing.boids) {
			Assert.InRange(b.transform.position.y, -0.01f, 0.05f);
			Near(Vector3.up, b.transform.up);
			// The leader is pinned at the origin by now. The facing flock must point within 10
			// degrees of it and the other flock along its velocity, both upright.
			Assert.InRange(Yaw(b.transform.forward, leader.position - b.transform.position), 0, 10);
		}
		foreach (Boid b in moving.boids) {
			Near(Vector3.up, b.transform.up);
			Assert.InRange(Yaw(b.transform.forward, b.rigidbody.velocity), 0, 10);
		}
	}

	[Fact]
	public void GroundBoidWithNoGroundUnderItDrops1000() {
		Flock flock = MakeFlock<GroundBoid>(new Vector3(0, 10, 0), new GameObject("Leader").transform, 1, new Vector3(10, 4, 10));
		Engine.Step(0.02f);
		// With no box below, the boid ends at 10 - 2 - 1000 = -992.
		Assert.Equal(10 - 2 - 1000, flock.boids[0].transform.position.y, 3);
	}
}
