/*
 * Scales a force by 1.2/TimeScale − 0.2, for example 0.4 at scale 2.
 */
using UnityEngine;

static internal class PhysicsUtils
{
	public static Vector3 CorrectForceSize (Vector3 force)
	{
		var correction = 1.2f / TimeManager.TimeScale - 0.2f;
		force *= correction;
		return force;
	}
}
