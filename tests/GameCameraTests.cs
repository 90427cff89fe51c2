/*
 * Feeds keys, pointer moves, presses and the wheel through Play, then reads GameCamera's target
 * rotation, zoom and distance and the selected planet.
 */
using UnityEngine;
using Xunit;

public class GameCameraTests
{
	[Fact]
	public void KeysAndDragTurnTheViewAClickSelectsTheWheelZoomsAndTheViewFollows()
	{
		Play.NewGame();
		GameCamera gameCamera = Object.FindObjectOfType<GameCamera>();
		Planet verdant = Play.Planet("Verdant");
		Vector3 forward = gameCamera.TargetRotation * Vector3.forward;
		Play.Do("key D 0.5");
		Assert.Equal(90, Vector3.Angle(forward, gameCamera.TargetRotation * Vector3.forward), 0);
		Play.Do("wait 2");
		Play.Point(verdant.transform.position);
		forward = gameCamera.TargetRotation * Vector3.forward;
		// A drag of 2 turns the view 20 degrees and its release leaves Terra selected; a press and
		// release without a drag then selects the planet under the pointer.
		Play.Do("press 0", "drag 2 0", "release 0");
		Assert.Equal(20, Vector3.Angle(forward, gameCamera.TargetRotation * Vector3.forward), 0);
		Assert.Same(Play.Planet("Terra"), Planet.ActivePlanet);
		Play.Point(verdant.transform.position);
		Play.Do("press 0", "release 0");
		Assert.Same(verdant, Planet.ActivePlanet);
		Play.Do("scroll 0.2");
		Assert.Equal(0.4f, gameCamera.TargetZoom, 3);
		Play.Do("wait 3");
		// the zoom adds no distance at 0: zoomed all the way in, the view stands MinOffset off the surface
		float distance = verdant.Radius + gameCamera.MinOffset + Mathf.Exp(gameCamera.Zoom * gameCamera.ZoomExp) - 1;
		Assert.Equal(distance, (gameCamera.transform.position - verdant.transform.position).magnitude, 0);
	}

	[Fact]
	public void AClickInsideAWindowSelectsNoPlanet()
	{
		Play.NewGame();
		// 512, 384 is the middle of the 1024 by 768 screen; with the window opened by ? showing, a
		// press there selects nothing, and after Close the same press selects a planet.
		Play.Do("click ?", "click Hide", "mouse 512 384", "press 0", "release 0");
		Assert.Null(Planet.ActivePlanet);
		Play.Do("click Close", "press 0", "release 0");
		Assert.NotNull(Planet.ActivePlanet);
	}
}
