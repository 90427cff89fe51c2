/*
 * Grows the star's radius each frame at a speed that itself rises linearly. Scale, light range and
 * audio distances are kept in step with the radius, and the burn, freeze and attract multipliers
 * are exposed for other components.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
	public GUISkin GUISkin;
	public AudioSource Music, Murmur;
	public float Radius;
	public float StartRadius = 140, ExpansionSpeed = 0.01f, ExpansionAcceleration = 0.001f, BurnRadiusMultiplier = 1.5f, FreezeRadiusMultiplier = 3.5f, AttractRadiusMultiplier = 5;

	void Start()
	{
		Radius = StartRadius;
		// Scale is the diameter, twice the radius.
		transform.localScale = Vector3.one * Radius * 2;
	}
	
	void Update()
	{
		float Seconds = Time.deltaTime;
		// With a speed of 0.01 and an acceleration of 0.001, the speed reaches about 0.02 after 10
		// seconds.
		ExpansionSpeed += ExpansionAcceleration * Seconds;
		Radius += ExpansionSpeed * Seconds;
		transform.localScale = Vector3.one * Radius * 2;
		light.range = Radius * FreezeRadiusMultiplier * 3;
		if (Music != null)
		{
			Music.maxDistance = Radius * FreezeRadiusMultiplier * 2;
		}
		if (Murmur != null)
		{
			Murmur.maxDistance = Radius * BurnRadiusMultiplier * 2;
		}
	}
	
	string DisplaySpeed(float Speed)
	{
		// Formats the sign and two decimals, so -0.5 gives "-0.50/s".
		return string.Format("{0}{1:F2}/s", Speed >= 0 ? "+" : "-", Mathf.Abs(Speed));
	}
}
