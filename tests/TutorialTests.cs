/*
 * Checks the tutorial panel shown at the start of a game, which slows time to 0.001 while open and
 * restores it to 1 when closed. It also checks its six pages and the Next, Previous, Close and ?
 * buttons, all through Play commands and the Play.Screen text.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
	[Fact]
	public void StartOpensTheTutorialSlowsTimeAndSelectsTheDefaultPlanet()
	{
		Play.NewGame(closeTutorial: false);
		string screen = Play.Screen;
		Assert.Equal(0.001f, Time.timeScale);
		Assert.Same(Play.Planet("Terra"), Planet.ActivePlanet);
		Assert.Contains("Tutorial (1/6)", screen);
		Assert.Contains("text field: Terra", screen);
		Assert.Contains("toggle [off]: EVACUATE", screen);
	}

	[Fact]
	public void NextPreviousAndCloseTurnItsPagesAndTheQuestionMarkOpensItAgain()
	{
		Play.NewGame(closeTutorial: false);
		Play.Do("click Next", "click Next");
		Assert.Contains("Objective (3/6)", Play.Screen);
		Play.Do("click Previous");
		Assert.Contains("Controls (2/6)", Play.Screen);
		Play.Do("click Close");
		Assert.DoesNotContain("(2/6)", Play.Screen);
		Assert.Equal(1, Time.timeScale);
		Play.Do("click ?");
		Assert.Contains("Tutorial (1/6)", Play.Screen);
		Assert.Equal(0.001f, Time.timeScale);
	}

	[Fact]
	public void ItsPagesStopAtTheFirstAndTheLast()
	{
		Play.NewGame(closeTutorial: false);
		Assert.Contains("button: Previous (disabled)", Play.Screen);
		Play.Do("click Previous");
		// Previous on the first page leaves the page at 1.
		Assert.Equal(1, Object.FindObjectOfType<Tutorial>().CurrentPage);
		// Six clicks from page 1 go one past the last page, showing that Next stops at 6.
		Play.Do("click Next", "click Next", "click Next", "click Next", "click Next", "click Next");
		Assert.Contains("About (6/6)", Play.Screen);
		Assert.Contains("button: Next (disabled)", Play.Screen);
		Assert.Equal(6, Object.FindObjectOfType<Tutorial>().CurrentPage);
	}
}
