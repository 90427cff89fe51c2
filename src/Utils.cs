/*
 * Smoothing helpers that move a float, vector or rotation part of the way toward a target on each
 * call, scaled by elapsed time.
 */
using UnityEngine;

static public class Utils
{
	static public float
	Damp(float source, float target, float factor, float dt, float speed = 1)
	{
		// Weight is dt*speed/(dt*speed+factor). With dt 0.02 and factor 0.08, t is 0.2; a
		// near-zero dt*speed leaves source unchanged.
		float t	= dt * speed < float.Epsilon ? 0 : dt * speed / (dt * speed + factor);
		return Mathf.Lerp(source, target, t);
	}

	static public Vector3
	Damp(Vector3 source, Vector3 target, float factor, float dt, float speed = 1)
	{
		float t	= dt * speed < float.Epsilon ? 0 : dt * speed / (dt * speed + factor);
		return Vector3.Lerp(source, target, t);
	}

	static public Quaternion
	Damp(Quaternion source, Quaternion target, float factor, float dt, float speed = 1)
	{
		float t	= dt * speed < float.Epsilon ? 0 : dt * speed / (dt * speed + factor);
		return Quaternion.Slerp(source, target, t);
	}
}
