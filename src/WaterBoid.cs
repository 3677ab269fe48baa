/*
 * Adds nothing to Boid; water members use its behaviour unchanged.
 */
using UnityEngine;

public class WaterBoid : Boid
{
}
