/*
 * Builds the whole level in code once Application.Step finds it pending: a tilted camera, two
 * window objects, the star with its outline lights and glow, an empty Ships holder, inactive ship
 * and building templates, four planets, and the outline, aim, reach and sky helpers. Build calls
 * Child, Template, Building and Planet as small factories. Planet wires each planet to the one
 * star, the shared ship template and the four building templates by array position. Creation order
 * matters: the live list keeps objects in the order they were made, and each frame sends Start,
 * Update, LateUpdate and OnGUI in that order.
 */
using UnityEngine;

// The "Game" level, as its scene would hold it: the objects, their components and their values.
// The art is missing: meshes are blank placeholders and materials are empty.
public static class GameLevel
{
	public static void Build()
	{
		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.AddComponent<Camera>();
		// Pitches the camera 35 degrees about the x axis; its position is left at the world
		// origin, where every new object starts.
		cameraObject.transform.rotation = Quaternion.Euler(35, 0, 0);
		GameCamera gameCamera = cameraObject.AddComponent<GameCamera>();
		gameCamera._GUISkin = new GUISkin();
		gameCamera.ZoomExp = 7;
		// The current and the target zoom both start at 0.8, so they begin equal.
		gameCamera.Zoom = gameCamera.TargetZoom = 0.8f;

		// the windows come first, so that they are drawn (and numbered) before the panels
		GameObject tutorial = new GameObject("Tutorial");
		tutorial.AddComponent<AudioSource>();
		tutorial.AddComponent<Tutorial>();
		new GameObject("End Screen").AddComponent<EndScreen>();

		GameObject starObject = new GameObject("Star");
		// Physics.Raycast tests this star's collider only when its mask has bit 1 << 8 = 256 set.
		starObject.layer = 8; // it hides the labels of the planets behind it
		starObject.AddComponent<SphereCollider>();
		starObject.AddComponent<Light>();
		Star star = starObject.AddComponent<Star>();
		star.Music = starObject.AddComponent<AudioSource>();
		star.Murmur = starObject.AddComponent<AudioSource>();
		// Both outlines are children of the star, and each carries its own Light next to its
		// outline behaviour.
		GameObject burnOutline = Child("Burn Outline", starObject), freezeOutline = Child("Freeze Outline", starObject);
		burnOutline.AddComponent<Light>();
		burnOutline.AddComponent<StarBurnOutline>();
		freezeOutline.AddComponent<Light>();
		freezeOutline.AddComponent<StarFreezeOutline>();
		// The glow is a child of the star and is handed the camera's transform as its Target.
		Child("Glow", starObject).AddComponent<Tracker>().Target = cameraObject.transform;

		// This object gets no component beyond its Transform; it is only a named, live object.
		new GameObject("Ships");

		// Template takes the ship off the live list, so its Ship behaviour is never started or
		// updated. Each planet gets it as ShipTemplate, and clones made by Object.Instantiate join
		// the live list.
		Ship ship = Template("Ship").AddComponent<Ship>();
		// Height rises straight from 0 to 20 at the midpoint and falls back to 0, so
		// Evaluate(0.25) gives 10.
		ship.FlightHeightCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 20), new Keyframe(1, 0));
		ship.LightFadeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		ship.PerceivedVelocityDamping = 0.1f;
		ship.gameObject.AddComponent<Light>();
		ship.gameObject.AddComponent<AudioSource>();
		ship.gameObject.AddComponent<Renderer>();
		ship.gameObject.AddComponent<TrailRenderer>().time = 2;

		// Planet depends on this order: index 0 is science, 1 industry, 2 population and 3
		// materials.
		Building[] buildings = { Building("Science Building"), Building("Industry Building"), Building("Population Building"), Building("Materials Building") };

		// Terra orbits at radius 350 with orbit duration 90; fields not set here keep whatever
		// Planet starts them with.
		Planet terra = Planet("Terra", star, ship, buildings, 350, 90);
		terra.DefaultPlanet = true;
		terra.Population = 10;
		terra.Industry = 5;
		terra.Science = 5;
		terra.Materials = 20;
		terra.Resources = 20000;
		terra.ExtractResourcesIndustryMultiplier = 0.2f;
		Planet verdant = Planet("Verdant", star, ship, buildings, 400, 90);
		verdant.Industry = 3;
		verdant.Science = 3;
		verdant.Resources = 2000;
		Planet("Cinder", star, ship, buildings, 250, 60).Resources = 1000;
		// Rime's orbit duration is negative, -150, and is passed on unchanged.
		Planet("Rime", star, ship, buildings, 600, -150).Resources = 4000;

		GameObject outline = new GameObject("Planet Outline");
		outline.AddComponent<Light>();
		outline.AddComponent<AudioSource>();
		outline.AddComponent<PlanetOutline>();
		GameObject aim = new GameObject("Planet Aim");
		aim.AddComponent<LineRenderer>();
		// The aim's height curve peaks at 10 halfway, half the ship's peak of 20.
		aim.AddComponent<PlanetAim>().HeightCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 10), new Keyframe(1, 0));
		GameObject reach = new GameObject("Planet Reach");
		reach.AddComponent<LineRenderer>();
		reach.AddComponent<PlanetReach>();
		Sky sky = new GameObject("Sky").AddComponent<Sky>();
		sky.StarMesh = new Mesh();
		sky.StarMaterial = new Material();
	}

	/// <summary>
	/// The child is made at the world origin, and the parent setter keeps that world position,
	/// turning it into a local position under the parent.
	/// </summary>
	static GameObject Child(string name, GameObject parent)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	// a prefab: not in the level, only its clones are
	static GameObject Template(string name)
	{
		GameObject template = new GameObject(name);
		// Taking the object off the live list keeps it out of FindObjectsOfType, GameObject.Find
		// and the per-frame messages.
		template.SetActive(false);
		return template;
	}

	/// <summary>
	/// Makes one inactive template per building kind, shared by every planet. Both distribution
	/// curves run straight from 0.5 at 0 to 1 at 1, so Evaluate(0.5) gives 0.75.
	/// </summary>
	static Building Building(string name)
	{
		Building building = Template(name).AddComponent<Building>();
		building.Mesh = new Mesh();
		building.ActiveMaterial = new Material();
		building.InactiveMaterial = new Material();
		building.RadiusDistribution = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(1, 1));
		building.HeightDistribution = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(1, 1));
		return building;
	}

	/// <summary>
	/// Makes one live planet with collider, light, audio and renderers, links it to the star and
	/// the ship template, and gives its decorator the four building templates by array position.
	/// </summary>
	static Planet Planet(string name, Star star, Ship shipTemplate, Building[] buildings, float orbitRadius, float orbitDuration)
	{
		GameObject planetObject = new GameObject(name);
		planetObject.AddComponent<SphereCollider>();
		planetObject.AddComponent<Light>();
		planetObject.AddComponent<AudioSource>();
		planetObject.AddComponent<Renderer>();
		planetObject.AddComponent<TrailRenderer>();
		Planet planet = planetObject.AddComponent<Planet>();
		planet.Star = star;
		planet.ShipTemplate = shipTemplate;
		planet.OrbitRadius = orbitRadius;
		planet.OrbitDuration = orbitDuration;
		PlanetDecorator decorator = planetObject.AddComponent<PlanetDecorator>();
		decorator.ScienceBuildingTemplate = buildings[0];
		decorator.IndustryBuildingTemplate = buildings[1];
		decorator.PopulationBuildingTemplate = buildings[2];
		decorator.MaterialsBuildingTemplate = buildings[3];
		return planet;
	}
}
