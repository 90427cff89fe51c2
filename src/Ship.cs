/*
 * Moves a ship that carries science, industry, population and materials, and shows its cargo as
 * GUI labels beside it. The ship either flies an arc to its aimed planet or wanders when it has
 * none. Landing, entering the star, or losing all population while wandering calls Explode.
 * Explode only marks the ship destroyed and hides its renderer; later Updates run Fade until the
 * value drops below zero, and then the GameObject is destroyed. FlightStartPosition and
 * PerceivedVelocity set the starting pose in Start.
 */
using UnityEngine;

public class Ship : MonoBehaviour
{
	public float Science, Industry, Population, Materials;
	public Planet Aim;
	public Star Star;
	public float FlightSpeed = 0.1f;
	public float FlightProgress = 0;
	public AnimationCurve FlightHeightCurve = new AnimationCurve();
	public Vector3 FlightStartPosition;
	public Vector3 PerceivedVelocity = Vector3.up;
	public float PerceivedVelocityDamping;
	public bool Destroyed = false;
	public AnimationCurve LightFadeCurve = new AnimationCurve();
	public float FadeValue = 1.0f;
	public float FadeSpeed = 1.0f;
	public float PopulationBaseDecay = 1.0f, PopulationDecayMultiplier = 0.01f;
	public float WanderAttract = 1.0f, WanderEscape = 2.0f;
	public float ShineIntensitySpeed = 1.0f, BaseShineRadius = 10.0f, ShineRadiusMultiplier = 0.1f;
	
	void Start()
	{
		transform.position = FlightStartPosition;
		transform.rotation = Quaternion.LookRotation(PerceivedVelocity.magnitude > 0.01f ? PerceivedVelocity : Vector3.up);
		audio.Play();
	}
	
	void Update()
	{
		float Seconds = Time.deltaTime;
		
		if (Destroyed)
		{
			Fade(Seconds);
			return;
		}
		
		// Once its aim is destroyed, the ship wanders from then on.
		if (Aim != null && Aim.Destroyed)
		{
			Aim = null;
		}
		
		Shine();

		if (Aim != null)
		{
			Fly(Seconds);
		}
		else
		{
			Wander(Seconds);
		}
		
		if (Star != null)
		{
			// Entering the star's radius destroys the ship, whether it is flying or wandering.
			if ((transform.position - Star.transform.position).magnitude < Star.Radius)
			{
				Explode();
			}
		}
	}
	
	void Shine()
	{
		float Intensity = Mathf.Sin(Time.time * ShineIntensitySpeed * Mathf.PI * 2) * 0.5f + 0.5f;
		light.intensity = Intensity;
		if (Star != null)
		{
			// The light range grows with distance beyond the star's attract radius; with a base of
			// 10 and a multiplier of 0.1, being 100 units beyond gives 20, and being inside gives
			// the base.
			light.range = BaseShineRadius + Mathf.Max((transform.position - Star.transform.position).magnitude - Star.Radius * Star.AttractRadiusMultiplier, 0) * ShineRadiusMultiplier;
		}
	}
	
	void OnGUI()
	{
		if (Destroyed)
		{
			return;
		}
		
		GUI.depth = 1;
		GUI.skin = GameCamera.GUISkin;
		
		Transform Cam = Camera.main.transform;
		
		Vector3 WorldPosition = transform.position + Cam.rotation * new Vector3(1, -1, 0) * 2;
		
		// Labels whose anchor is behind the camera are skipped.
		if (Vector3.Dot(WorldPosition - Cam.position, Cam.forward) < 0)
		{
			return;
		}
		
		Vector2 Position = GUIUtility.ScreenToGUIPoint(Camera.main.WorldToScreenPoint(WorldPosition));
		// Screen y counts up from the bottom, and GUI y counts down from the top.
		Position.y = Screen.height - Position.y;
		
		float MinAmountToDisplay = 0.0001f;
		GUILayout.BeginArea(new Rect(Position.x, Position.y, 100, 70));
		
		GUILayout.BeginHorizontal();
		
		GUILayout.BeginVertical();
		
		GUI.color = Planet.ScienceColor;
		if (Science > 0)
		{
			GUILayout.Label(Planet.DisplayAmount(Science), "gameLabel");
		}
		
		GUI.color = Planet.IndustryColor;
		if (Industry > 0)
		{
			GUILayout.Label(Planet.DisplayAmount(Industry), "gameLabel");
		}
		
		GUI.color = Planet.PopulationColor;
		if (Population > 0)
		{
			GUILayout.Label(Planet.DisplayAmount(Population), "gameLabel");
		}
		
		GUI.color = Planet.MaterialsColor;
		GUILayout.Label(Materials > MinAmountToDisplay ? Materials.ToString("F0") : "-", "gameLabel");

		GUILayout.EndVertical();
		
		GUILayout.FlexibleSpace();
		
		GUILayout.EndHorizontal();
		
		GUILayout.EndArea();
	}

	void Fly(float Seconds)
	{
		// FlightProgress is the fraction of the trip completed; a FlightSpeed of 0.1 takes ten
		// seconds.
		FlightProgress += Seconds * FlightSpeed;
		if (FlightProgress > 1)
		{
			Land();
		}
		Vector3 Direction = (Aim.transform.position - transform.position).normalized;
		// The goal is the aim's surface point facing the ship, recomputed each frame so a moving
		// planet is followed.
		Vector3 Goal = Aim.transform.position - Direction * Aim.Radius;
		Vector3 Position = Vector3.Lerp(FlightStartPosition, Goal, FlightProgress) + Vector3.up * FlightHeightCurve.Evaluate(FlightProgress);
		// Velocity is smoothed from this frame's step and is used only to orient the ship;
		// position comes from interpolation.
		PerceivedVelocity = Utils.Damp(PerceivedVelocity, (Position - transform.position) / Seconds, PerceivedVelocityDamping, Seconds, 1);
		transform.position = Position;
		if (PerceivedVelocity.magnitude > 0.01f)
		{
			transform.rotation = Quaternion.LookRotation(PerceivedVelocity);
		}
	}
	
	void Wander(float Seconds)
	{
		// Wandering pulls the ship toward the origin and pushes it along the perpendicular up axis
		// of a rotation that looks toward the origin.
		Vector3 Attract = -transform.position.normalized;
		Quaternion AttractRotation = Quaternion.LookRotation(Attract, PerceivedVelocity);
		PerceivedVelocity += (Attract * WanderAttract + AttractRotation * Vector3.up * WanderEscape) * Seconds;
		transform.position += PerceivedVelocity * Seconds;
		// Population decays by a fraction per second plus a fixed amount, floored at zero; 100
		// with 0.01 and 1.0 loses about 2 in one second.
		Population = Mathf.Max(0, Population * Mathf.Pow(1 - PopulationDecayMultiplier, Seconds) - PopulationBaseDecay * Seconds);
		if (Population <= 0)
		{
			Explode();
		}
	}
	
	void Land()
	{
		// Science only raises the planet to the ship's level, while materials and population are
		// added.
		Aim.Science = Mathf.Max(Aim.Science, Science);
		Aim.Materials += Materials;
		Aim.Population += Population;
		Aim.audio.Play();
		Explode();
	}
	
	void Explode()
	{
		Destroyed = true;
		FadeValue = 1;
		TrailRenderer TrailRenderer = GetComponent<TrailRenderer>();
		if (TrailRenderer != null)
		{
			// Matching the trail time lets the light fade out over the same span as the trail.
			FadeSpeed = 1.0f / TrailRenderer.time;
		}
		renderer.enabled = false;
	}
	
	void Fade(float Seconds)
	{
		FadeValue -= Seconds * FadeSpeed;
		if (light != null)
		{
			light.intensity = LightFadeCurve.Evaluate(FadeValue);
		}
		if (FadeValue < 0)
		{
			Destroy(gameObject);
		}
	}
}
