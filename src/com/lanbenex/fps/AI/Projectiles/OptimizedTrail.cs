/*
 * Compares the angle between m_TrailAPos and the last point with the angle to the new point, both
 * as vectors from the world origin. A change beyond the limit adds a point; otherwise the last
 * point moves.
 */
using com.lanbenex.fps.AI.Projectiles;
using UnityEngine;

namespace com.lanbenex.fps.AI.Projectiles
{
public class OptimizedTrail : BaseTrail
{
	public float m_AngleLimitForNewSegment = 6f;

	public override void UpdateAddTrailPos(Vector3 inPos)
	{
		if (m_LineRenderer != null)
		{
			float lastAngle = Vector3.Angle(m_TrailAPos, m_TrailBPos);
			float newAngle = Vector3.Angle(m_TrailAPos, inPos);
			if (Mathf.Abs(lastAngle - newAngle) > m_AngleLimitForNewSegment)
			{
				AddTrailPos(inPos);
			}
			else
			{
				UpdateTrailPos(inPos);
			}
		}
	}
}
}
