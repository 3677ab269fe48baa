// Stand-in of the Unity 4 engine's parts whose work is the renderer's, the sound card's or the
// animation system's: each keeps the plain state that the calls of src/ change, so a run shows it.
// Art and sound are blank placeholders.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum DepthTextureMode { None, Depth }

	public class Camera : Behaviour {
		public DepthTextureMode depthTextureMode;
	}

	public class AnimationClip : Object { }

	public class AnimationState {
		public string name;
		public float speed = 1;
	}

	public class Animation : Behaviour, IEnumerable {
		List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public bool isPlaying;

		public void AddClip(AnimationClip clip, string newName) {
			AnimationState state = new AnimationState();
			state.name = newName;
			states.Add(state);
		}

		public bool Play(string animation) {
			isPlaying = states.Exists(s => s.name == animation);
			return isPlaying;
		}

		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
	}

	public class Animator : Behaviour {
		Dictionary<string, float> floats = new Dictionary<string, float>();
		public float speed = 1;

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats[name]; }
	}

	public class ParticleSystem : Component {
		public bool enableEmission = true;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public float time;
		// How many one-shot sounds were played: the stand-in's record of what was heard.
		public int oneShotsPlayed;

		public void PlayOneShot(AudioClip clip) { oneShotsPlayed++; }
	}

	public class Texture : Object { }

	public class MovieTexture : Texture {
		public bool loop;
		public bool isPlaying;

		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
	}

	public class Material : Object {
		public Texture mainTexture;
	}

	public class Renderer : Component {
		public Material material = new Material();
	}
}
