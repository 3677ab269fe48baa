/*
 * Each frame, a ray cast along the negative of the smoothed normal eases that normal toward the
 * surface hit, then rotates the object to stand on it, keeping its right axis.
 */
using UnityEngine;
 
public class SimpleAlignToTerrain : MonoBehaviour {
	private Vector3 myForward;
	public float groundAlignSpeed = 1;
	private Vector3 curNormal = Vector3.up;
	
    void Start () {
 
    }
   
    // Update is called once per frame
    void Update () {
       RaycastHit myHit;
		if( Physics.Raycast(transform.position,-curNormal,out myHit) ){
			curNormal = Vector3.Lerp(curNormal ,myHit.normal,4* Time.deltaTime);
			myForward = Vector3.Cross(transform.right,curNormal);
			Quaternion TargetRot =  Quaternion.LookRotation(myForward, curNormal);
			transform.rotation = Quaternion.Lerp(transform.rotation, TargetRot, groundAlignSpeed * Time.deltaTime);
		}
	}
}
