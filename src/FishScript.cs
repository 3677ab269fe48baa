/*
 * Each frame, every animation state gets a random speed from 10 to 20, then the default clip is
 * played.
 */
using UnityEngine;
 
public class FishScript : MonoBehaviour {
	void Update () {
		if (animation != null) {
            foreach (AnimationState state in animation) {
                float randomVariance = Random.Range (10f, 20f);
                state.speed = randomVariance;
            }
			animation.Play(animation.clip.name);
		}
	}
}
