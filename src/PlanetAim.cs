/*
 * Each late frame, draws an arc from the active planet to the planet its ship is aimed at, using a
 * LineRenderer. The line is hidden when there is no active planet, its ship range is zero or less,
 * or it has no aim. Colour shows the state: translucent red when out of range, yellow while
 * cooling down, and green when ready. Width grows with the share of the planet's stock loaded onto
 * the ship.
 */
using UnityEngine;
using System;

public class PlanetAim : MonoBehaviour
{
	public Planet Planet;
	public int Segments = 32;
	public AnimationCurve HeightCurve = new AnimationCurve();
	public float MinWidth = 1;
		
	void Start()
	{
		
	}
	
	void LateUpdate()
	{
		Planet = Planet.ActivePlanet;
		Planet Target = Planet == null ? null : Planet.ShipAim;
		LineRenderer Line = GetComponent<LineRenderer>();
		if (Planet == null || Planet.ShipRange <= 0 || Target == null)
		{
			Line.enabled = false;
		}
		else
		{
			Line.enabled = true;
			Line.SetVertexCount(Segments);
			Vector3 StartPosition = Planet.transform.position, EndPosition = Target.transform.position;
			bool InRange = Planet.ShipAimDistance < Planet.ShipRange, Ready = Planet.ShipCooldown <= 0;
			Color Color = !InRange ? new Color(1, 0, 0, 0.5f) : !Ready ? Color.yellow : Color.green;
			Color StartColor = Color, EndColor = Color;
			// Zero alpha at the start fades the arc in from the source planet.
			StartColor.a = 0;
			// Strength is the fraction of the planet's science, industry and population committed
			// to the ship; for example, 5 of 20 gives 0.25, which puts the width a quarter of the
			// way from MinWidth to the planet radius.
			float Strength = (Planet.ShipScience + Planet.ShipIndustry + Planet.ShipPopulation) / (Planet.Science + Planet.Industry + Planet.Population);
			float Width = Mathf.Lerp(MinWidth, Planet.Radius, Strength);
			Line.SetWidth(Width, Width);
			Line.SetColors(StartColor, EndColor);
			for (int i = 0; i < Segments; i++)
			{
				// Progress runs from 0 to 1 inclusive across the points, and HeightCurve lifts
				// each point above the straight line between the two planets.
				float Progress = (float)i / (Segments - 1);
				Line.SetPosition(i, Vector3.Lerp(StartPosition, EndPosition, Progress) + Vector3.up * HeightCurve.Evaluate(Progress));
			}
		}
	}
}
