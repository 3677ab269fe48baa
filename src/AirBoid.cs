/*
 * An air boid ignores contact with any other boid's hierarchy; any other touch adds upward
 * velocity equal to its current speed, then calls the inherited LimitVelocity.
 */
using UnityEngine;

public class AirBoid : Boid
{
    void OnTriggerEnter (Collider c)
    {
        // The check looks from the root down, so hits on any part of a boid are skipped.
        if (c.gameObject.transform.root.GetComponentInChildren<Boid>() != null) { return; }

        rigidbody.velocity += Vector3.up * rigidbody.velocity.magnitude;
		LimitVelocity();
    }
    
    void OnCollisionEnter (Collision c)
    {
        if (c.gameObject.transform.root.GetComponentInChildren<Boid>() != null) { return; }

        rigidbody.velocity += Vector3.up * rigidbody.velocity.magnitude;
    	LimitVelocity();
    }
}
