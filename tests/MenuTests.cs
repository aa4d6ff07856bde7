/*
 * Drives the example game as a separate process per test and checks its screen, saved PlayerPrefs
 * file and error log after scripted clicks and waits. Each Session starts in a named scene and can
 * be seeded with prefs, match rules, a culture or a shared folder. Quit ends the process.
 */
using Xunit;

// Jobs 1-6 and 12: the splash, the menu, sound, the Skillz match and the game-over scene.
public class MenuTests
{
	[Fact]
	public void SplashMovesToTheMenuAfterThreeSeconds()
	{
		using var session = new Session("SplashScene");
		// Just short of three seconds; the next 0.2 seconds brings the total to 3.1, past the
		// switch.
		session.Do("wait 2.9");
		Assert.Equal("TAP TO PLAY", session.Show()["btnPlay"]);
		session.Do("wait 0.2");
		Assert.Equal("MainScene", session.Show().Scene);
	}

	[Fact]
	public void MenuShowsTheSavedHighScoreAndSoundState()
	{
		// Sound=0 in the seeded prefs must show the off icon at (250, 500) and no on icon there.
		using var session = new Session("MainScene", prefs: "Score=42\nSound=0\n");
		Screen screen = session.Show();
		Assert.Equal("42", screen["txtHighScore"]);
		Assert.Contains("effect_off (250, 500)", screen.Lines);
		Assert.DoesNotContain("effect_on (250, 500)", screen.Lines);
	}

	[Fact]
	public void SoundToggleSwapsIconsIsSavedAndSilencesClips()
	{
		using (var session = new Session("MainScene"))
		{
			// Two clicks but exactly one PlayClipAtPoint line is allowed in the log, so muting
			// must keep one of them silent.
			session.Do("click HomeManager OnClickAudio", "click HomeManager OnClickFacebookInvite");
			Assert.Contains("effect_off (250, 500)", session.Show().Lines);
			string log = session.Quit();
			Assert.Single(log.Split('\n'), l => l.StartsWith("PlayClipAtPoint"));
			Assert.Contains("Sound=0", session.PrefsFile);
		}
		// A fresh folder with default prefs; the pause and game toggles must flip one shared sound
		// state, off and then on again.
		using (var session = new Session("GameScene"))
		{
			session.Do("click PauseManager OnClickAudio");
			Assert.Contains("effect_off (250, 500)", session.Show().Lines);
			session.Do("click GameManager OnClickAudio");
			Assert.Contains("effect_on (250, 500)", session.Show().Lines);
		}
	}

	[Fact]
	public void PlayStartsAMatchWhoseRulesSetTheRound()
	{
		// Only multiplication is enabled, and the German culture writes decimals with a comma, so
		// the dot-written rates must still be read.
		using var session = new Session("MainScene", rules: "TimeLimit=30\nAddition=0\nMultiple=1\nDivision=0\nSubtraction=0\nNegativePoints=5\nDecayRate=0.01\nMeterDrain=0.5\n", culture: "de_DE.UTF-8");
		session.Do("click HomeManager OnClickMultiplayer", "wait 3.5");
		Screen screen = session.Show();
		Assert.Equal("GameScene", screen.Scene);
		Assert.Equal("0:30", screen["txtGlobalTime"]);
		// The total must become -5, the negative of NegativePoints.
		session.Do("click GameManager AnswerQuestion " + screen.WrongAnswer(), "wait 0.5");
		Screen wrong = session.Show();
		Assert.Equal("-5", wrong["txtTotalScore"]);
		Assert.InRange(int.Parse(wrong["txtMiniScore"]), 25, 40);
		string[] questions = session.Quit().Split('\n').Where(l => l.Contains("QUESTION:")).ToArray();
		Assert.NotEmpty(questions);
		Assert.All(questions, q => Assert.Contains("×", q));
	}

	[Fact]
	public void MatchRulesAndAbortReachSkillz()
	{
		using var session = new Session("MainScene");
		session.Do("click HomeManager GetSkillzMatchParams", "click HomeManager AbortSkillzMatch");
		Assert.Equal("MainScene", session.Show().Scene);
		string log = session.Quit();
		Assert.Contains("Skillz: match rules none, no match in progress", log);
		Assert.Contains("Skillz: match aborted", log);
	}

	[Fact]
	public void RateUsAndOtherGameOpenTheirAddresses()
	{
		using var session = new Session("MainScene");
		session.Do("click HomeManager OnClickRateUs", "click OtherGameLink OnClickButton");
		string log = session.Quit();
		Assert.Contains("OpenURL: http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=APP_STORE_ID", log);
		Assert.Contains("OpenURL: https://store.example/other-game", log);
	}

	[Fact]
	public void WholeMatchReportsTheScoreAndKeepsTheHighScore()
	{
		// Both sessions share this folder and its prefs file; Session leaves a passed-in folder in
		// place, so the test deletes it at the end.
		string folder = Directory.CreateTempSubdirectory("example").FullName;
		string log;
		int total;
		using (var session = new Session("MainScene", rules: "TimeLimit=5\nAddition=1\nMultiple=0\nDivision=0\nSubtraction=0\n", folder: folder))
		{
			session.Do("click HomeManager OnClickMultiplayer", "wait 3");
			session.Do("click GameManager AnswerQuestion " + session.Show().RightAnswer(), "wait 0.2");
			total = int.Parse(session.Show()["txtTotalScore"]);
			// Waits far past the five-second TimeLimit so the round ends and the menu shows the
			// score as the high score.
			session.Do("wait 15");
			Screen menu = session.Show();
			Assert.Equal("MainScene", menu.Scene);
			Assert.Equal(total.ToString(), menu["txtHighScore"]);
			log = session.Quit();
		}
		Assert.True(total > 0);
		Assert.Contains("Skillz: final score " + total, log);
		using (var again = new Session("MainScene", folder: folder))
		{
			Assert.Equal(total.ToString(), again.Show()["txtHighScore"]);
		}
		Directory.Delete(folder, true);
	}

	[Fact]
	public void GameOverOutsideAMatchKeepsTheHigherScoreAndReportsNothing()
	{
		// Outside a match, a total of 20 below the saved 500 must keep Score at 500 and report
		// nothing.
		using var session = new Session("GameOverScene", prefs: "Score=500\nTotalScore=20\n");
		session.Do("wait 1");
		Screen screen = session.Show();
		Assert.Equal(("GameOverScene", "LOADING..."), (screen.Scene, screen["txtLoading"]));
		Assert.DoesNotContain("Skillz", session.Quit());
		Assert.Contains("Score=500\n", session.PrefsFile);
	}
}
