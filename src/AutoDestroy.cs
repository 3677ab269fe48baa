using UnityEngine;

public class AutoDestroy : MonoBehaviour {
	public float timer;

	// Use this for initialization
	void Start () {

		// A timer of zero or less destroys the object at the end of this frame.
		Destroy(gameObject,timer);
		
	}
	
	// Update is called once per frame
	void Update () {

		
	}
}
