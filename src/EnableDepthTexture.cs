using UnityEngine;

/// <summary>
/// Runs in the editor too, so the depth texture shows in the Scene view unless EnableInEditor is off.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class EnableDepthTexture : MonoBehaviour {

	public bool EnableInEditor = true;


	void OnEnable() {
		// Requests a depth texture from the camera while enabled and turns it off on disable.
		if(EnableInEditor || Application.isPlaying)
			camera.depthTextureMode = UnityEngine.DepthTextureMode.Depth;
	}

	void OnDisable() {
		camera.depthTextureMode = UnityEngine.DepthTextureMode.None;
	}

	void Update() {
	}

}
