/*
 * Exercises a planet's ship aim, its range circle and the ships it sends, driving the game through
 * text commands given to Play.Do and checking the scene objects and the rendered Play.Screen text.
 * Every test starts with NewGame, which rebuilds the game and refetches the planets into shared
 * static fields. Each test then places planets with Ahead, advances time with "wait" commands and
 * asserts on the outcome.
 */
using UnityEngine;
using Xunit;

// Planet's aim and transfer, PlanetAim and PlanetReach, and the Ship they send.
public class ShipTests
{
	/// <summary>
	/// Shared by every test and only valid after NewGame has run in that test.
	/// </summary>
	static Planet terra, verdant, cinder;

	static void NewGame()
	{
		Play.NewGame();
		terra = Play.Planet("Terra");
		verdant = Play.Planet("Verdant");
		cinder = Play.Planet("Cinder");
	}

	// Puts the planet that many degrees of orbit ahead of Terra.
	static void Ahead(Planet planet, float degrees)
	{
		// Sets orbit time to that fraction of a full orbit, e.g. Terra at 30 degrees and 90 ahead
		// gives (30 + 90) / 360, a third of OrbitDuration.
		planet.OrbitTime = (terra.OrbitAngle + degrees) / 360 * planet.OrbitDuration;
	}

	[Fact]
	public void TheAimLineAndTheReachCircleShowRangeAndReadiness()
	{
		NewGame();
		LineRenderer aim = GameObject.Find("Planet Aim").GetComponent<LineRenderer>(), reach = GameObject.Find("Planet Reach").GetComponent<LineRenderer>();
		Assert.Same(verdant, terra.ShipAim);
		Assert.True(aim.enabled && reach.enabled);
		Assert.Equal(Color.yellow, aim.endColor);
		Assert.Equal(terra.transform.position, aim.positions[0]);
		// Any point of the reach circle, here the sixth, should lie ShipRange from Terra, to two
		// decimals.
		Assert.Equal(terra.ShipRange, (reach.positions[5] - terra.transform.position).magnitude, 2);
		Play.Do("wait 30");
		// After 30 seconds the aim line turns from yellow to green, so its colour tracks whether
		// the ship is ready.
		Assert.Equal(Color.green, aim.endColor);
		Ahead(verdant, 90);
		Play.Do("wait 0.1");
		// Moving Verdant a quarter orbit away turns the line half-transparent red.
		Assert.Equal(new Color(1, 0, 0, 0.5f), aim.endColor);
	}

	[Fact]
	public void TheAimIsTheNextOrbitOutUntilOneIsInRangeByOrbitThenTheClosestByAngleInRange()
	{
		NewGame();
		Planet rime = Play.Planet("Rime");
		Assert.Same(verdant, terra.ShipAim);
		Ahead(verdant, 90);
		Ahead(cinder, 40);
		Ahead(rime, 180);
		Play.Do("wait 0.1");
		terra.Science = 150;
		Play.Do("wait 0.1");
		// Cinder is beyond range yet still aimed at, which is the next-orbit-out case.
		Assert.True((cinder.transform.position - terra.transform.position).magnitude > terra.ShipRange);
		Assert.Same(cinder, terra.ShipAim);
		// in range: Verdant and Cinder (the closer), beyond it but not by orbit: Rime (the closest by angle)
		Ahead(rime, 25);
		Ahead(verdant, 30);
		Ahead(cinder, 32);
		Play.Do("wait 0.1");
		terra.Science = 400;
		Play.Do("wait 0.1");
		Assert.True((rime.transform.position - terra.transform.position).magnitude > terra.ShipRange);
		Assert.True((verdant.transform.position - terra.transform.position).magnitude > (cinder.transform.position - terra.transform.position).magnitude);
		Assert.Same(verdant, terra.ShipAim);
	}

	[Fact]
	public void SendShipCarriesSciencePopulationAndMaterialsToTheTarget()
	{
		NewGame();
		Assert.Contains("BUILDING SHIP", Play.Screen);
		Assert.Contains("button: SEND SHIP (disabled)", Play.Screen);
		Play.Do("wait 30");
		terra.Materials = 40;
		float population = terra.Population;
		// the fill sliders: science and industry (fixed), population, materials
		Play.Do("slide " + (Play.Control("Size") + 2) + " 0.5", "click SEND SHIP");
		Ship ship = Assert.Single(Object.FindObjectsOfType<Ship>());
		Assert.Same(GameObject.Find("Ships").transform, ship.transform.parent);
		Assert.Same(verdant, ship.Aim);
		Assert.True(ship.Population > 0 && ship.Materials > 0 && ship.Science > 0);
		// Terra loses the carried population, within half a unit.
		Assert.InRange(terra.Population, population - ship.Population - 0.5f, population - ship.Population + 0.5f);
		// the materials take what the population leaves of the hold
		Assert.InRange(ship.Population * terra.ShipPopulationEncumbrance + ship.Materials * terra.ShipMaterialsEncumbrance, terra.ShipCapacity - 0.5f, terra.ShipCapacity);
		Assert.Contains("BUILDING SHIP", Play.Screen);
		// Keeps the largest change in light intensity between consecutive samples.
		float science = ship.Science, carried = ship.Population, shine = ship.light.intensity, step = 0;
		// Samples every 0.03 seconds for at most 400 frames, about 12 seconds, stopping once the
		// ship lands.
		for (int frames = 0; !ship.Destroyed && frames < 400; frames++)
		{
			Play.Do("wait 0.03");
			step = Mathf.Max(step, Mathf.Abs(ship.light.intensity - shine));
			shine = ship.light.intensity;
		}
		Assert.True(ship.Destroyed);
		// its light pulses once a second
		Assert.InRange(step, 0.01f, 0.15f);
		// Verdant ends with exactly what the ship carried, to one decimal.
		Assert.Equal(science, verdant.Science, 1);
		Assert.Equal(carried, verdant.Population, 1);
		// Destroyed is set on landing, but the object itself only goes away later.
		Play.Do("wait 3");
		Assert.Empty(Object.FindObjectsOfType<Ship>());
	}

	[Fact]
	public void ARightClickSendsAShipUnlessItIsBuildingOrOutOfRange()
	{
		NewGame();
		// Right after a new game the ship is still building, so nothing is sent.
		Play.Do("press 1");
		Assert.Empty(Object.FindObjectsOfType<Ship>());
		Play.Do("wait 30");
		Ahead(verdant, 90);
		Play.Do("wait 0.1", "press 1");
		Assert.Empty(Object.FindObjectsOfType<Ship>());
		// Zero degrees ahead puts Verdant at Terra's own angle, back in range.
		Ahead(verdant, 0);
		Play.Do("wait 0.1", "press 1");
		Assert.Single(Object.FindObjectsOfType<Ship>());
	}

	[Fact]
	public void ALandingShipKeepsTheHigherScience()
	{
		NewGame();
		Play.Do("wait 30", "click SEND SHIP");
		Ship ship = Object.FindObjectOfType<Ship>();
		verdant.Population = 1;
		verdant.Science = ship.Science + 5;
		// Close enough to arrival that it lands within the next 0.1 seconds.
		ship.FlightProgress = 0.99f;
		Play.Do("wait 0.1");
		Assert.True(ship.Destroyed);
		// Verdant keeps its own higher value rather than taking the ship's.
		Assert.True(verdant.Science > ship.Science + 4);
	}

	[Fact]
	public void AShipWithNoAimWandersUntilItsPopulationIsGone()
	{
		NewGame();
		Play.Do("click EVACUATE", "wait 1.5");
		Ship ship = Assert.Single(Object.FindObjectsOfType<Ship>());
		// Within one second this drops to between 1 and 2.5.
		ship.Population = 3;
		Vector3 position = ship.transform.position;
		Play.Do("wait 1");
		Assert.NotEqual(position, ship.transform.position);
		Assert.InRange(ship.Population, 1, 2.5f);
		Assert.False(ship.Destroyed);
		Play.Do("wait 2.5");
		Assert.True(ship.Destroyed);
		Play.Do("wait 2.5");
		// Unity's equality treats a destroyed object as null, so this passes only once the ship is
		// gone from the scene.
		Assert.True(ship == null);
	}
}
