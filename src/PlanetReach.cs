/*
 * Each late frame, draws a rotating ring around the active planet with a LineRenderer. When the
 * planet is populated, the ring shows its ship range in its ship colour. When the population is
 * zero, the ring is a dim white circle 20 units out from the radius.
 */
using UnityEngine;

public class PlanetReach : MonoBehaviour
{
	public Planet Planet;
	public int Segments = 32;
	public float RotationSpeed = 2.0f;
		
	void Start()
	{
		
	}
	
	void LateUpdate()
	{
		Planet = Planet.ActivePlanet;
		LineRenderer Line = GetComponent<LineRenderer>();
		if (Planet == null || Planet.Destroyed)
		{
			Line.enabled = false;
		}
		else
		{
			bool Deserted = Planet.Population <= 0;
			Line.enabled = true;
			Line.SetVertexCount(Segments);
			Color Color = !Deserted ? Planet.ShipColor : Color.white * 0.25f;
			Color StartColor = Color, EndColor = Color;
			// Zero start alpha fades the ring along its length.
			StartColor.a = 0;
			Line.SetColors(StartColor, EndColor);
			float Radius = !Deserted ? Planet.ShipRange : Planet.Radius + 20;
			Vector3 Position = Planet.transform.position;
			for (int i = 0; i < Segments; i++)
			{
				// Each point sits at i/(Segments-1) of a full turn, so the first and last points
				// meet and close the ring; Time.time spins the whole ring RotationSpeed turns per
				// second.
				Line.SetPosition(i, Position + Quaternion.Euler(0, (float)i / (Segments - 1) * 360 + Time.time * 360 * RotationSpeed, 0) * Vector3.forward * Radius);
			}
		}
	}
}
