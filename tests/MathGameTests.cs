/*
 * Plays the timed math round of GameScene through Session commands and checks the text fields on
 * the Screen. It covers the ready and start prompts, the questions, the draining score meter,
 * penalties and missed questions, and game over with its saved scores. It also covers limited
 * pauses and time spent backgrounded. The last test calls Util's random helpers directly.
 */
using TalroDor.MathGame;
using Xunit;

// Jobs 7-11, 19 and 20: the timed math round of GameScene.
public class MathGameTests
{
	[Fact]
	public void RoundGetsReadyStartsAndAsksAQuestion()
	{
		using var session = new Session("GameScene");
		session.Do("wait 0.5");
		// READY? shows at 0.5 s, START! at 1.5 s, and the question with the full minute at 3.5 s.
		Assert.Equal("READY?", session.Show()["AnswerResult"]);
		session.Do("wait 1");
		Assert.Equal("START!", session.Show()["AnswerResult"]);
		session.Do("wait 2");
		Screen screen = session.Show();
		Assert.Equal("SOLVE THE PROBLEM", screen["AnswerResult"]);
		Assert.Equal("1:00", screen["txtGlobalTime"]);
		// Exactly one of the four pieces is hidden.
		Assert.Single(new[] { "questionNumber1", "questionOperator", "questionNumber2", "questionResult" }, q => screen[q] == "?");
		// All four answer buttons show different values.
		Assert.Equal(4, Enumerable.Range(1, 4).Select(i => screen["reponse" + i]).Distinct().Count());
		screen.RightAnswer();
	}

	[Fact]
	public void EveryQuestionHasOneMissingPieceThatAnAnswerFitsAndNumbersGrow()
	{
		using var session = new Session("GameScene");
		session.Do("wait 3");
		var numbers = new List<int>();
		for (int question = 0; question < 40; question++)
		{
			Screen screen = session.Show();
			Assert.Single(new[] { "questionNumber1", "questionOperator", "questionNumber2", "questionResult" }, q => screen[q] == "?");
			// Each question's largest shown number is kept; the hidden piece and any non-number
			// count as 0.
			numbers.Add(new[] { "questionNumber1", "questionNumber2", "questionResult" }.Max(q => int.TryParse(screen[q], out int n) ? n : 0));
			session.Do("click GameManager AnswerQuestion " + screen.RightAnswer(), "wait 0.5");
		}
		// Forty right answers give 40 points.
		Assert.Equal("40", session.Show()["pointsText"]);
		// Numbers from question 31 on exceed those of the first five.
		Assert.True(numbers.Skip(30).Max() > numbers.Take(5).Max());
	}

	[Fact]
	public void RightAnswerScoresTheMeterWrongOneCostsAndAnEmptyMeterIsMissed()
	{
		using var session = new Session("GameScene");
		session.Do("wait 3");
		Screen screen = session.Show();
		// The meter is read before answering, since it drains over time.
		int meter = int.Parse(screen["txtMiniScore"]);
		string answer = "click GameManager AnswerQuestion " + screen.RightAnswer();
		// The same answer goes twice, but pointsText of 1 below shows that only one is counted.
		session.Do(answer, "wait 0.15", answer, "wait 0.15");
		Screen right = session.Show();
		int total = int.Parse(right["txtTotalScore"]);
		// The award is the meter's value, allowing a drop of up to 3 before the answer arrives.
		Assert.InRange(total, meter - 3, meter);
		Assert.Equal("+" + total, right["PopupScore"]);
		Assert.Equal("1", right["pointsText"]);
		// The meter refills to 100 for the next question.
		Assert.Equal("100", right["txtMiniScore"]);

		session.Do("click GameManager AnswerQuestion " + right.WrongAnswer(), "wait 0.5");
		Screen wrong = session.Show();
		// A wrong answer costs 25 points.
		Assert.Equal((total - 25).ToString(), wrong["txtTotalScore"]);
		Assert.Equal("-25", wrong["PopupScore"]);
		Assert.InRange(int.Parse(wrong["txtMiniScore"]), 60, 75);

		Screen missed = wrong;
		// Polls every 0.1 s for up to 3 s until the meter runs out.
		for (int i = 0; i < 30 && missed["AnswerResult"] != "MISSED"; i++)
		{
			session.Do("wait 0.1");
			missed = session.Show();
		}
		Assert.Equal("MISSED", missed["AnswerResult"]);
		// A missed question costs nothing more.
		Assert.Equal((total - 25).ToString(), missed["txtTotalScore"]);
	}

	[Fact]
	public void GameOverSavesScoresShowsThePanelAndCountsUp()
	{
		// A 5-second round with addition only, started from MainScene through the multiplayer
		// button.
		using var session = new Session("MainScene", rules: "TimeLimit=5\nAddition=1\nMultiple=0\nDivision=0\nSubtraction=0\n");
		session.Do("click HomeManager OnClickMultiplayer", "wait 3");
		session.Do("click GameManager AnswerQuestion " + session.Show().RightAnswer(), "wait 0.3");
		int total = int.Parse(session.Show()["txtTotalScore"]);
		session.Do("wait 3.8");
		Screen over = session.Show();
		Assert.Equal("0:00", over["txtGlobalTime"]);
		// Level 2, a score of 1 and a new best of 1 after the single right answer.
		Assert.Equal(("2", "1", "1", "NEW BEST!"), (over["level"], over["score"], over["bestScore"], over["newBestScoreLabel"]));
		Assert.Null(over["BestToday"]);
		session.Do("wait 7");
		Screen counted = session.Show();
		// After 7 s, the now, today and all-time counters have all counted up to the total.
		Assert.Equal((total, total, total), (int.Parse(counted["NowScore"]), int.Parse(counted["BestToday"]), int.Parse(counted["BestAllTime"])));
		session.Do("wait 1");
		Assert.Equal("MainScene", session.Show().Scene);
		session.Quit();
		// Quitting writes the prefs file with the last and total scores.
		Assert.Contains("LastScore=1\n", session.PrefsFile);
		Assert.Contains("TotalScore=" + total + "\n", session.PrefsFile);
	}

	[Fact]
	public void PausesAreLimitedAndFreezeTheRound()
	{
		using var session = new Session("GameScene");
		session.Do("wait 4", "click PauseManager PauseGame");
		Screen paused = session.Show();
		Assert.Equal("PAUSE: 1 OF 2", paused["PauseText"]);
		session.Do("wait 5");
		Assert.Equal(paused["txtGlobalTime"], session.Show()["txtGlobalTime"]);
		session.Do("click PauseManager ResumeGame", "wait 1", "click PauseManager PauseGame");
		Assert.Equal("PAUSE: 2 OF 2", session.Show()["PauseText"]);
		// A third pause straight after resuming is refused.
		session.Do("click PauseManager ResumeGame", "click PauseManager PauseGame");
		Assert.Equal("NO MORE PAUSES", session.Show()["PauseText"]);
		session.Do("click PauseManager EndGame", "wait 0.1");
		// Ending from the pause panel shows the score panel.
		Assert.NotNull(session.Show()["NowScore"]);
	}

	[Fact]
	public void BackgroundingCountsTheTimeAwayAndShowsThePausePanel()
	{
		using var session = new Session("GameScene");
		session.Do("wait 3", "background");
		Screen away = session.Show();
		Assert.Equal("PAUSE", away["PauseText"]);
		// A real sleep, because the time away is counted from the clock rather than from game
		// time.
		Thread.Sleep(2500);
		session.Do("foreground", "wait 1");
		Screen back = session.Show();
		Assert.Null(back["PauseText"]);
		// The clock counts the time spent away as well as the seconds waited.
		Assert.Equal("0:56", back["txtGlobalTime"]);
	}

	[Fact]
	public void SliderFillSnapsBackOnEnable()
	{
		using var session = new Session("GameScene");
		Assert.Contains("slider_fill (0, 0)", session.Show().Lines);
	}

	[Fact]
	public void RandomHelpersStayInTheirRanges()
	{
		// The upper bound is exclusive, and 300 draws almost surely hit all three values.
		var ints = Enumerable.Range(0, 300).Select(_ => Util.RandomRange(0, 3)).ToHashSet();
		Assert.Equal(new HashSet<int> { 0, 1, 2 }, ints);
		// Float draws stay inside both bounds.
		Assert.All(Enumerable.Range(0, 300), _ => Assert.InRange(Util.RandomRange(2f, 4f), 2f, 4f));
		Assert.All(Enumerable.Range(0, 300), _ => Assert.InRange(Util.RandomValue(), 0f, 1f));
	}
}
