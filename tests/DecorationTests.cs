/*
 * Each test starts a fresh game through Play and drives it with commands, then checks the
 * decorations against Graphics.drawn, which Application.Step zeroes every frame so it counts only
 * the last frame's meshes, and against light ranges, sound distances and transforms.
 */
using UnityEngine;
using Xunit;

// PlanetDecorator, Sky, the outlines and the tracker: what shows around the planets and the star.
public class DecorationTests
{
	[Fact]
	public void BuildingsGrowWithTheEconomyAndArePastCombineMeshCountCombined()
	{
		Play.NewGame();
		Planet terra = Play.Planet("Terra");
		PlanetDecorator decorator = terra.GetComponent<PlanetDecorator>();
		// Two minutes of play grow the economy past two science buildings, and the built amounts
		// lag the planet's own by at most a factor of 1.5.
		Play.Do("wait 120");
		Assert.True(decorator.ScienceBuildings.Count > 2);
		Assert.InRange(decorator.BuiltScience, terra.Science / 1.5f, terra.Science);
		Assert.InRange(decorator.BuiltPopulation, terra.Population / 1.5f, terra.Population);
		Assert.Empty(decorator.ScienceMeshes);
		// With two buildings to a mesh, n buildings give (n − 1) / 2 meshes and n − (n − 1) / 2
		// draws: 7 buildings make 3 meshes holding 6, with 1 drawn alone, 4 draws in all.
		decorator.CombineMeshCount = 2;
		Play.Do("wait 0.03");
		Assert.Equal((decorator.ScienceBuildings.Count - 1) / 2, decorator.ScienceMeshes.Count);
		// the sky, then each combined mesh and each building not combined yet
		int drawn = 1;
		foreach (var buildings in new[] { decorator.ScienceBuildings, decorator.IndustryBuildings, decorator.PopulationBuildings, decorator.MaterialsBuildings })
		{
			drawn += buildings.Count - (buildings.Count - 1) / 2;
		}
		Assert.Equal(drawn, Graphics.drawn);
	}

	[Fact]
	public void TheSkyIsAStarfieldBetweenItsRadii()
	{
		Play.NewGame();
		Sky sky = Object.FindObjectOfType<Sky>();
		Play.Do("click No decorations");
		Assert.Equal(1, Graphics.drawn);
		// With every star a single point at the origin, the combined mesh has one vertex per star
		// at that star's place; 0.01 allows for float rounding.
		sky.StarMesh.vertices = new[] { Vector3.zero };
		sky.Rebuild();
		Assert.Equal(sky.StarCount, sky.CombinedMesh.vertices.Length);
		Assert.All(sky.CombinedMesh.vertices, v => Assert.InRange(v.magnitude, sky.StarMinRadius - 0.01f, sky.StarMaxRadius + 0.01f));
	}

	[Fact]
	public void TheOutlineFollowsTheSelectedPlanetAndSoundsOnAChange()
	{
		Play.NewGame();
		PlanetOutline outline = Object.FindObjectOfType<PlanetOutline>();
		Planet verdant = Play.Planet("Verdant");
		Assert.True(outline.light.enabled);
		Assert.Equal(Play.Planet("Terra").transform.position, outline.transform.position);
		// AudioSource.Play only sets isPlaying, so clearing it here lets the check below see a
		// Play caused by the change of selection.
		outline.audio.isPlaying = false;
		Planet.ActivePlanet = verdant;
		Play.Do("wait 0.1");
		Assert.Equal(verdant.transform.position, outline.transform.position);
		Assert.Equal(verdant.Radius * 8, outline.light.range);
		Assert.True(outline.audio.isPlaying);
		Play.Do("click Hide");
		Assert.False(outline.light.enabled);
	}

	[Fact]
	public void TheStarsOutlinesLightAndSoundsFollowItsRadius()
	{
		Play.NewGame();
		Play.Do("wait 2");
		Star star = Object.FindObjectOfType<Star>();
		Light burn = Object.FindObjectOfType<StarBurnOutline>().light, freeze = Object.FindObjectOfType<StarFreezeOutline>().light;
		// The third argument of these Assert.Equal calls is a count of decimal places, not a
		// tolerance.
		Assert.Equal(star.Radius * star.BurnRadiusMultiplier * 2, burn.range, 3);
		Assert.InRange(burn.color.a, 0.5f, 1);
		Assert.Equal(star.Radius * star.FreezeRadiusMultiplier * 2, freeze.range, 3);
		Assert.Equal(star.Radius * star.FreezeRadiusMultiplier * 3, star.light.range, 3);
		Assert.Equal(star.Radius * star.FreezeRadiusMultiplier * 2, star.Music.maxDistance, 3);
		Assert.Equal(star.Radius * star.BurnRadiusMultiplier * 2, star.Murmur.maxDistance, 3);
		Assert.Equal(star.Radius * 2, star.transform.localScale.x, 3);
	}

	[Fact]
	public void TheTrackerTurnsTowardItsTarget()
	{
		Play.NewGame();
		Tracker tracker = Object.FindObjectOfType<Tracker>();
		Play.Do("wait 1");
		Assert.Equal(0, Vector3.Angle(tracker.transform.forward, tracker.Target.position - tracker.transform.position), 0);
	}
}
