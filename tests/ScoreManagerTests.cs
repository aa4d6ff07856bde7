/*
 * Checks ScoreManager against a fresh PlayerPrefs file: a first save sets the best, an equal score
 * is not a new best, and a lower score leaves the best at 7.
 */
using TalroDor.MathGame;
using Xunit;

public class ScoreManagerTests
{
	[Fact]
	public void OnlyAScoreAboveTheBestIsANewBest()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt"));

		ScoreManager.SaveScore(7, 3);
		Assert.Equal((7, 3, 7, true), (ScoreManager.GetLastScore(), ScoreManager.GetLastLevel(), ScoreManager.GetBestScore(), ScoreManager.GetLastScoreIsBest()));

		ScoreManager.SaveScore(7, 4);
		Assert.Equal((7, 4, 7, false), (ScoreManager.GetLastScore(), ScoreManager.GetLastLevel(), ScoreManager.GetBestScore(), ScoreManager.GetLastScoreIsBest()));

		ScoreManager.SaveScore(2, 1);
		Assert.Equal((2, 7, false), (ScoreManager.GetLastScore(), ScoreManager.GetBestScore(), ScoreManager.GetLastScoreIsBest()));
	}
}
