/*
 * Follows the active planet with a light sized to it and hides the light when no planet is active.
 * It plays its audio whenever a different, non-null planet becomes active.
 */
using UnityEngine;

public class PlanetOutline : MonoBehaviour
{
	public Planet LastActivePlanet;
	public float Size = 5;

	void Start()
	{
		
	}
	
	void LateUpdate()
	{
		Planet ActivePlanet = Planet.ActivePlanet;
		if (ActivePlanet != null)
		{
			transform.position = ActivePlanet.transform.position;
			transform.localScale = ActivePlanet.transform.localScale + Vector3.one * Size;
			light.range = ActivePlanet.Radius * 8.0f;
			light.enabled = true;
		}
		else
		{
			light.enabled = false;
		}
		// LastActivePlanet keeps the sound to one play per change rather than one per frame;
		// clearing the selection plays nothing.
		if (ActivePlanet != LastActivePlanet)
		{
			LastActivePlanet = ActivePlanet;
			if (ActivePlanet != null)
			{
				audio.Play();
			}
		}
	}
}
