/*
 * Drives a game to its end screen by evacuating, then checks the score formula, the best score
 * kept across games and in PlayerPrefs, and Submit keeping the higher result.
 */
using UnityEngine;
using Xunit;

public class EndScreenTests
{
	[Fact]
	public void TheEndScreenShowsTheScoreKeepsTheBestAndOffersResetCloseAndTryAgain()
	{
		Play.NewGame();
		Planet terra = Play.Planet("Terra");
		Play.Do("wait 30", "click EVACUATE", "wait 1.5");
		EndScreen endScreen = Object.FindObjectOfType<EndScreen>();
		Assert.Equal(endScreen.Science * 0.5f + endScreen.Population + endScreen.Materials * 0.25f, endScreen.Score, 3);
		Assert.True(endScreen.Score > 0);
		Assert.Equal(endScreen.Score, endScreen.BestScore);
		Assert.Contains("text field: " + endScreen.Score.ToString("0"), Play.Screen);
		float best = endScreen.BestScore;
		Play.Do("click Try again");
		Assert.True(terra == null);
		Assert.Contains("Tutorial (1/6)", Play.Screen);
		Play.Do("click Close", "click EVACUATE", "wait 1.5");
		endScreen = Object.FindObjectOfType<EndScreen>();
		Assert.True(endScreen.Score < best);
		Assert.Equal(best, endScreen.BestScore);
		// Setting the path to itself drops the cached values, so the next read comes from the file
		// Save wrote.
		PlayerPrefs.Path = PlayerPrefs.Path;
		Assert.Equal(best, PlayerPrefs.GetFloat("BestScore"));
		Play.Do("click Reset");
		Assert.Equal(0, endScreen.BestScore);
		PlayerPrefs.Path = PlayerPrefs.Path;
		Assert.Equal(0, PlayerPrefs.GetFloat("BestScore"));
		Play.Do("click Close");
		Assert.False(endScreen.ShowScores);
		Assert.DoesNotContain("Game Over", Play.Screen);
	}

	[Fact]
	public void SubmitKeepsTheHigherScoreAndTheBest()
	{
		Play.NewGame();
		EndScreen endScreen = Object.FindObjectOfType<EndScreen>();
		endScreen.Submit(100, 0, 0);
		endScreen.Clear();
		endScreen.Submit(10, 0, 0);
		// Submit(10, 0, 0) scoring 10 at Population 10 puts population first; (5, 4, 2) then
		// scores at most 5 + 4 × 0.5 + 2 × 0.25 = 7.5, so 10 stays, and Clear keeps the best of
		// 100.
		endScreen.Submit(5, 4, 2);
		Assert.Equal(10, endScreen.Score);
		Assert.Equal(10, endScreen.Population);
		Assert.Equal(100, endScreen.BestScore);
		Assert.Equal(100, endScreen.BestPopulation);
	}
}
