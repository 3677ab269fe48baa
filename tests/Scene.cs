using UnityEngine;
using Xunit;

// The scene is shared, so the tests run one at a time, each on a new scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Scene {
	protected Scene() {
		Engine.Reset();
		Random.seed = 1;
	}

	protected static void Run(float seconds) {
		for (float t = 0; t < seconds - 1e-4f; t += 0.02f) { Engine.Step(0.02f); }
	}

	protected static void Near(Vector3 expected, Vector3 actual, float within = 1e-3f) {
		Assert.True((expected - actual).magnitude <= within, "expected " + expected + ", was " + actual);
	}

	protected static T Add<T>(string name, Vector3 position) where T : Component {
		GameObject o = new GameObject(name);
		o.transform.position = position;
		return o.AddComponent<T>();
	}
}
