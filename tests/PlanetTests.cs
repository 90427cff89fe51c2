/*
 * Plays the planets through Play's commands and the GUI records, checking the economy, the focus
 * sliders, orbits around the growing star, freezing and burning, desertion, evacuation, the game
 * panel's buttons, the labels and the number and time formats. Most tests read a value, wait some
 * seconds of game time and compare; screen checks read the last frame stepped.
 */
using Math = System.Math;
using UnityEngine;
using Xunit;

public class PlanetTests
{
	[Fact]
	public void TheEconomyExtractsResourcesIntoMaterialsAndGrowsScienceIndustryAndPopulation()
	{
		Play.NewGame();
		Planet terra = Play.Planet("Terra");
		float resources = terra.Resources, science = terra.Science, industry = terra.Industry, population = terra.Population;
		Play.Do("wait 30");
		Assert.True(terra.Resources < resources);
		Assert.True(terra.Science > science && terra.Industry > industry && terra.Population > population);
		Assert.NotEqual(20, terra.Materials);
		// Play.Toggle clicks only when the toggle is in the other state, so these open both detail
		// sections whatever they showed before.
		Play.Toggle("Resources", true);
		Play.Toggle("Materials", true);
		string screen = Play.Screen;
		Assert.Contains("Efficiency", screen);
		Assert.Contains("Produced", screen);
		Assert.Contains("Upkeep", screen);
		// Play.Control gives the number of the first control drawn after the Time left label; the
		// slide sets that slider, clamped to its range.
		Play.Do("slide " + Play.Control("Time left") + " 0.25");
		Assert.Equal(0.25f, terra.ExtractResourceFactor);
		Play.Toggle("Resources", false);
		Play.Toggle("Materials", false);
		Assert.DoesNotContain("Efficiency", Play.Screen);
	}

	[Fact]
	public void EverythingIsLostWhenMaterialsRunShort()
	{
		Play.NewGame();
		Planet terra = Play.Planet("Terra");
		terra.ExtractResourceFactor = 0;
		terra.Materials = 0;
		float science = terra.Science, industry = terra.Industry, population = terra.Population;
		// With no extraction and no materials, five seconds must take each amount below its start
		// by more than four seconds of base decay.
		Play.Do("wait 5");
		Assert.True(terra.Science < science - terra.BaseScienceDecay * 4);
		Assert.True(terra.Industry < industry - terra.BaseIndustryDecay * 4);
		Assert.True(terra.Population < population - terra.BasePopulationDecay * 4);
	}

	[Fact]
	public void MovingAFocusSliderRebalancesTheOtherTwo()
	{
		Play.NewGame();
		Planet terra = Play.Planet("Terra");
		// The moved slider keeps its value and the other two share the rest in their earlier
		// ratio: from equal shares, Science 0.6 leaves 0.2 and 0.2; Industry 0.6 leaves 0.4 split
		// 0.6 : 0.2, giving 0.3 and 0.1; Population 0.5 leaves 0.5 split 0.3 : 0.6, giving 1/6 and
		// 1/3.
		Play.Do("slide " + Play.Control("Science") + " 0.6");
		Assert.Equal(0.2f, terra.IndustryFocus, 3);
		Assert.Equal(0.2f, terra.PopulationFocus, 3);
		Play.Do("slide " + Play.Control("Industry") + " 0.6");
		Assert.Equal(0.3f, terra.ScienceFocus, 3);
		Assert.Equal(0.1f, terra.PopulationFocus, 3);
		Play.Do("slide " + Play.Control("Population") + " 0.5");
		Assert.Equal(1 / 3f, terra.IndustryFocus, 3);
		Assert.Equal(1 / 6f, terra.ScienceFocus, 3);
		// the rest is shared evenly when the other two are at zero
		Play.Do("slide " + Play.Control("Science") + " 1", "slide " + Play.Control("Science") + " 0.4");
		Assert.Equal(0.3f, terra.IndustryFocus, 3);
		Assert.Equal(0.3f, terra.PopulationFocus, 3);
		// Industry 1 zeroes the other two, so 0.2 gives each 0.4; Population 1 then 0 gives the
		// other two 0.5 each.
		Play.Do("slide " + Play.Control("Industry") + " 1", "slide " + Play.Control("Industry") + " 0.2");
		Assert.Equal(0.4f, terra.ScienceFocus, 3);
		Play.Do("slide " + Play.Control("Population") + " 1", "slide " + Play.Control("Population") + " 0");
		Assert.Equal(0.5f, terra.ScienceFocus, 3);
		Assert.Equal(0.5f, terra.IndustryFocus, 3);
	}

	[Fact]
	public void PlanetsOrbitTheGrowingStarWhichSwallowsTheClosest()
	{
		Play.NewGame();
		Planet terra = Play.Planet("Terra"), cinder = Play.Planet("Cinder"), rime = Play.Planet("Rime");
		Assert.Contains("SAFE", Play.Screen);
		Planet.ActivePlanet = rime;
		Play.Do("wait 1");
		Assert.Contains("FROZEN\n  " + Planet.DisplayTime(rime.UnfreezeETA), Play.Screen);
		float terraAngle = terra.OrbitAngle, rimeAngle = rime.OrbitAngle;
		// At five times speed one second moves Terra forward 15 to 30 degrees while Rime's angle
		// falls by 5 to 15.
		Play.Do("click x5", "wait 1");
		Assert.InRange(Mathf.DeltaAngle(terraAngle, terra.OrbitAngle), 15, 30);
		Assert.InRange(Mathf.DeltaAngle(rimeAngle, rime.OrbitAngle), -15, -5);
		Play.Do("wait 48");
		Planet.ActivePlanet = cinder;
		Play.Do("wait 0.1");
		Assert.Contains("BURNING!", Play.Screen);
		int areas = GUI.LastFrame.FindAll(r => r.Kind == "area").Count;
		Star star = Object.FindObjectOfType<Star>();
		// Steps of 0.03 seconds, at most 2000, run until Cinder is destroyed; by then the star's
		// edge has passed its near side by no more than 0.5.
		for (int frames = 0; !cinder.Destroyed && frames < 2000; frames++)
		{
			Play.Do("wait 0.03");
		}
		Assert.InRange(star.Radius + cinder.Radius - cinder.OrbitRadius, 0, 0.5f);
		Assert.Null(Planet.ActivePlanet);
		// its label and the two panels are gone; it fades out
		Play.Do("wait 0.1");
		Assert.Equal(areas - 3, GUI.LastFrame.FindAll(r => r.Kind == "area").Count);
		Assert.InRange(cinder.light.intensity, 0.5f, 1);
		Play.Do("wait 3");
		Assert.Null(GameObject.Find("Cinder"));
	}

	[Fact]
	public void FreezeAndBurnTimesAndQualityFollowTheStarsGrowth()
	{
		Play.NewGame();
		Star star = Object.FindObjectOfType<Star>();
		Planet terra = Play.Planet("Terra"), cinder = Play.Planet("Cinder"), rime = Play.Planet("Rime");
		float t = rime.UnfreezeETA;
		// UnfreezeETA is the time t at which FreezeRadiusMultiplier times the star radius, growing
		// as R + v·t + a·t²/2, reaches Rime's orbit, checked to whole units.
		Assert.Equal(rime.OrbitRadius, (star.Radius + star.ExpansionSpeed * t + star.ExpansionAcceleration * t * t / 2) * star.FreezeRadiusMultiplier, 0);
		// Past the freeze radius quality falls exponentially with the distance beyond it, scaled
		// by FreezeExp; Terra is not frozen and has quality 1.
		Assert.Equal(Mathf.Exp(-(rime.OrbitRadius - star.Radius * star.FreezeRadiusMultiplier) * rime.FreezeExp), rime.Quality, 3);
		Assert.Equal(1, terra.Quality);
		Assert.True(terra.UnfreezeETA < 0 && terra.BurnETA > 0);
		star.ExpansionAcceleration = 0;
		Play.Do("wait 0.1");
		// Without acceleration the burn radius grows at BurnRadiusMultiplier × ExpansionSpeed, so
		// the burn time is the gap to Terra's orbit divided by that rate.
		Assert.Equal((terra.OrbitRadius - star.BurnRadiusMultiplier * star.Radius) / (star.BurnRadiusMultiplier * star.ExpansionSpeed), terra.BurnETA, 0);
		star.Radius = 200;
		Play.Do("wait 0.1");
		Assert.Equal(float.NegativeInfinity, cinder.BurnETA);
		Assert.InRange(cinder.Quality, 0, 0.01f);
		// a single root: the amount reaches zero just as its fall stops
		Assert.Equal(2f, typeof(Planet).GetMethod("SolveFutureQuad", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(terra, new object[] { 0.5f, -2f, 2f }));
	}

	[Fact]
	public void ADesertedPlanetDecays()
	{
		Play.NewGame();
		Planet verdant = Play.Planet("Verdant");
		Planet.ActivePlanet = verdant;
		float science = verdant.Science, industry = verdant.Industry;
		Play.Do("wait 2");
		Assert.Contains("DESERTED", Play.Screen);
		Assert.True(verdant.Science < science && verdant.Industry < industry);
		Assert.Equal(0, verdant.ShipRange);
	}

	[Fact]
	public void AmountsAndTimesAreShownByTheirSize()
	{
		// Amounts under 10 keep two decimals and whole numbers run to 9999; from ten thousand they
		// are scaled and suffixed, k without decimals, mil, bil and tri with one.
		Assert.Equal("9.99", Planet.DisplayAmount(9.99f));
		Assert.Equal("10", Planet.DisplayAmount(10));
		Assert.Equal("9999", Planet.DisplayAmount(9999));
		Assert.Equal("-10k", Planet.DisplayAmount(-10000));
		Assert.Equal("1.5 mil", Planet.DisplayAmount(1.5E6f));
		Assert.Equal("2.0 bil", Planet.DisplayAmount(2E9f));
		Assert.Equal("3.0 tri", Planet.DisplayAmount(3E12f));
		Assert.Equal("+0.50/s", Planet.DisplaySpeed(0.5f));
		Assert.Equal("-12/s", Planet.DisplaySpeed(-12));
		// Seconds are cut down, not rounded: 59.9 gives 0:59 and 125 gives 2:05.
		Assert.Equal("0:59", Planet.DisplayTime(59.9f));
		Assert.Equal("2:05", Planet.DisplayTime(125));
	}

	[Fact]
	public void EvacuatingSendsEveryPeopledPlanetAwayAndShowsTheEndScreen()
	{
		Play.NewGame();
		Play.Do("wait 5", "click EVACUATE", "wait 1.5");
		Assert.True(Planet.Evacuated);
		Assert.Equal(0, Play.Planet("Terra").Population);
		Ship ship = Assert.Single(Object.FindObjectsOfType<Ship>());
		Assert.Null(ship.Aim);
		Assert.True(Object.FindObjectOfType<EndScreen>().ShowScores);
		Assert.Contains("toggle [on]: EVACUATING (disabled)", Play.Screen);
		Assert.Contains("Game Over", Play.Screen);
	}

	[Fact]
	public void TheGamePanelsButtonsAct()
	{
		Play.NewGame();
		Planet terra = Play.Planet("Terra");
		Star star = Object.FindObjectOfType<Star>();
		Play.Do("wait 1");
		Assert.Contains("Sun radius\n  " + star.Radius.ToString("F2"), Play.Screen);
		Assert.Contains("Time played\n  0:01", Play.Screen);
		foreach (string speed in new[] { "x.2", "x2", "x5", "x1" })
		{
			Play.Do("click " + speed);
			// The caption after its x is the speed: x.2 parses as .2, so the time scale becomes
			// 0.2.
			Assert.Equal(float.Parse(speed.Substring(1), System.Globalization.CultureInfo.InvariantCulture), Time.timeScale, 3);
		}
		Play.Do("click Mute");
		Assert.Equal(0, AudioListener.volume);
		Play.Do("click Mute");
		Assert.Equal(1, AudioListener.volume);
		int drawn = Graphics.drawn;
		Play.Do("click No decorations");
		Assert.False(PlanetDecorator.Decorate);
		Assert.True(Graphics.drawn < drawn);
		// Reset rebuilds the level: the old Terra compares equal to null and the new Terra is
		// selected.
		Play.Do("click Reset", "wait 0.1");
		Assert.True(terra == null);
		Assert.Same(Play.Planet("Terra"), Planet.ActivePlanet);
		Play.Do("click Close", "click Hide");
		Assert.Null(Planet.ActivePlanet);
		Assert.DoesNotContain("EVACUATE", Play.Screen);
	}

	[Fact]
	public void PlanetsAreLabelledUnlessBehindTheStarAndTheSelectedOneRenamed()
	{
		Play.NewGame();
		Planet verdant = Play.Planet("Verdant");
		Transform camera = Camera.main.transform;
		// The label area's corner is the screen point one radius right and down from the planet in
		// the view; GUI y runs from the top, so it is Screen.height minus that point's y, within 2
		// pixels.
		Vector3 edge = Camera.main.WorldToScreenPoint(verdant.transform.position + camera.rotation * new Vector3(1, -1, 0) * verdant.Radius);
		Assert.Contains(GUI.LastFrame, r => r.Kind == "area" && Math.Abs(r.Area.x - edge.x) < 2 && Math.Abs(r.Area.y - (Screen.height - edge.y)) < 2);
		Planet.ActivePlanet = verdant;
		Play.Do("wait 0.1", "type 1 Eden");
		Assert.Equal("Eden", verdant.name);
		Assert.Contains("text field: Eden", Play.Screen);
		// with no planet selected the view turns to the star, which hides the labels behind it
		Planet cinder = Play.Planet("Cinder");
		Play.Do("click Hide", "wait 3");
		cinder.OrbitTime = cinder.OrbitDuration / 4;
		Play.Do("wait 0.1");
		int areas = GUI.LastFrame.FindAll(r => r.Kind == "area").Count;
		cinder.OrbitTime = 0;
		Play.Do("wait 0.1");
		Assert.Equal(areas - 1, GUI.LastFrame.FindAll(r => r.Kind == "area").Count);
	}
}
