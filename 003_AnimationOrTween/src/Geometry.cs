using UnityEngine;

/// <summary>
/// Geometry helpers for projectiles.
/// </summary>
public static class Geometry
{
	/// <summary>
	/// Point at t (0..1) on the quadratic Bezier curve from start through control towards end: the arc
	/// a projectile flies along (t = 0 gives start, t = 1 gives end).
	/// </summary>
	public static Vector3 getParabolicPosition(ref Vector3 start, ref Vector3 control, ref Vector3 end, float t)
	{
		float u = 1f - t;
		return start * (u * u) + control * (2f * u * t) + end * (t * t);
	}
}
