/*
 * Each frame, when an Animation exists, every state gets a random speed from 15 to 25 before the
 * default clip plays.
 */
using UnityEngine;
 
public class CockroachScript : MonoBehaviour {
	void Update () {
		if (animation != null) {
            foreach (AnimationState state in animation) {
                float randomVariance = Random.Range (15f, 25f);
                state.speed = randomVariance;
            }
			animation.Play(animation.clip.name);
		}
	}
}
