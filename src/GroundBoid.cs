/*
 * Keeps a flock member on the ground. It is placed at a random spot in the flock bounds and
 * dropped onto what lies below. Each frame it turns toward the leader or its own motion, tilts
 * toward the surface normal, and gets a downward velocity set from its height.
 */
using UnityEngine;

public class GroundBoid : Boid
{
    public override void PlaceInFlock(Bounds bounds) 
    {
        // Subtracting extents centres the spot on the parent, e.g. size.x 10 gives x from -5 to 5;
        // y starts at -extents.y.
        transform.localPosition = new Vector3 (Random.value * bounds.size.x, 0, Random.value * bounds.size.z) - bounds.extents;
        
        RaycastHit hit = new RaycastHit();
        if(Physics.Raycast(transform.position, -Vector3.up,out hit, 1000))
        {
        	Vector3 pos = transform.localPosition;
	        // Lowers by 99% of the hit distance, e.g. 10 units gives 9.9, leaving it just above
	        // the surface.
	        pos.y -= hit.distance-hit.distance*0.01f;
	        transform.localPosition = pos;
        }
		else
		{
        	Vector3 pos = transform.localPosition;
	        pos.y -= 1000;
	        transform.localPosition = pos;
		}
    }
    
    internal RaycastHit hit = new RaycastHit();
    
    protected override void Update ()
    {
        Quaternion forwardRotation;

        if (flock.lookAtLeader)
        {
            forwardRotation = Quaternion.LookRotation (boidLeader.position - transform.position);
            forwardRotation.x = 0;
            forwardRotation.z = 0;
        }
        else if (rigidbody.velocity != Vector3.zero)
        {
            forwardRotation = Quaternion.LookRotation (rigidbody.velocity);
            forwardRotation.x = 0;
            forwardRotation.z = 0;
        }
        else
        {
            forwardRotation = new Quaternion (0, 0, 0, 0);
        }
        

        Vector3 newForward = rigidbody.velocity;
        
        float distanceFromGround = 0;
		Quaternion UphillRotation;

        if(Physics.Raycast(transform.position, -Vector3.up,out hit, 1000))
        {
	        distanceFromGround = hit.distance;
			
						
			UphillRotation = Quaternion.FromToRotation(transform.up, hit.normal);
			// Only the x and z parts of the tilt are kept, filling the slots the heading zeroed
			// before the two are summed below.
			UphillRotation.y = 0;
			UphillRotation.w = 0;
        }
        else
        {
			UphillRotation = new Quaternion(0, 0, 0, 0);
        }   

        Quaternion newRotation = new Quaternion(forwardRotation.x + UphillRotation.x, forwardRotation.y + UphillRotation.y, forwardRotation.z + UphillRotation.z, forwardRotation.w + UphillRotation.w);
        
		transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, Time.deltaTime * flock.boidRotationDamping);
		// Vertical speed is minus height times mass, e.g. 2 units up with mass 1.5 gives -3, so
		// higher boids fall faster.
		newForward.y = -distanceFromGround * rigidbody.mass;
		rigidbody.velocity = newForward;

		LimitVelocity();
    }
}
