/*
 * Drives BubbleScene through Session commands and reads back the Screen it shows. Board turns each
 * screen into bubble positions, works out which aims land where, and predicts what they pop, what
 * falls and how much they score. Each test compares the screen after a shot or a wait with those
 * predictions, the clock text or the scene name.
 */
using System.Numerics;
using Xunit;

// Jobs 13-18: the bubble shooter of BubbleScene, shots aimed from the board on screen.
public class BubbleTests
{
	// A player who has seen the tutorial: the round starts at once.
	static Session Start(out Screen screen)
	{
		var session = new Session("BubbleScene", prefs: "FirstPlaying=0\n");
		// Half a second lets the scene start before the board is read.
		session.Do("wait 0.5");
		screen = session.Show();
		return session;
	}

	/// <summary>
	/// Presses at the aim, releases, then waits the given seconds so that the flight, any pops and
	/// any falls can settle before the screen is read.
	/// </summary>
	static Screen Shoot(Session session, Board.Shot shot, float wait)
	{
		session.Do(shot.Press, "release", "wait " + wait);
		return session.Show();
	}

	/// <summary>
	/// Five units counts as the same cell, because bubbles sit Board.Row (47) apart, so a neighbour
	/// never matches.
	/// </summary>
	static bool Near(Vector2 a, float x, float y) => Vector2.Distance(a, new Vector2(x, y)) < 5;

	[Fact]
	public void RoundShowsTheTutorialOnceThenRunsThreeMinutesWithNotices()
	{
		// The second session gets the same folder, so it starts from what the first one left
		// behind after the tutorial.
		string folder = Directory.CreateTempSubdirectory("example").FullName;
		using (var session = new Session("BubbleScene", folder: folder))
		{
			Assert.Equal("HOW TO PLAY", session.Show()["txtTutorial"]);
			session.Do("click GameManager OnClickPlay", "wait 0.5");
			Screen start = session.Show();
			// A null text means that field is not shown, so the tutorial has gone once Play is
			// clicked.
			Assert.Equal(("3 MINUTES LEFT", "3:00", null), (start["txtLeftTime"], start["txtTime"], start["txtTutorial"]));
			Assert.Single(start.Images("tip"));
			var board = new Board(start, false);
			Assert.Equal(88, board.Bubbles.Count);
			Assert.True(board.Bubbles.Select(b => b.Sprite).Distinct().Count() > 2);
			// The waits add up to 60+60+30+20+10 = 180 seconds, the three minutes of the round.
			foreach (var (wait, notice, clock) in new[] { (60, "2 MINUTES LEFT", "2:00"), (60, "1 MINUTE LEFT", "1:00"), (30, "30 SECONDS LEFT", ":30"), (20, "10 SECONDS LEFT", ":10"), (10, "TIME IS UP!", ":00") })
			{
				session.Do("wait " + wait);
				Screen screen = session.Show();
				Assert.Equal((notice, clock), (screen["txtLeftTime"], screen["txtTime"]));
			}
			Assert.Single(session.Show().Images("time_red"));
			session.Do("wait 3");
			Assert.Equal("GameOverScene", session.Show().Scene);
			// Quit returns the session's log, which must record the board shake sound.
			Assert.Contains("PlayClipAtPoint: SFX_BOARD_SHAKE", session.Quit());
		}
		using (var again = new Session("BubbleScene", folder: folder))
		{
			again.Do("wait 0.5");
			Screen screen = again.Show();
			Assert.Equal(("3 MINUTES LEFT", null), (screen["txtLeftTime"], screen["txtTutorial"]));
		}
		Directory.Delete(folder, true);
	}

	[Fact]
	public void PointerAimsTheShotWhichSnapsIntoTheGridAndBouncesOffWalls()
	{
		using var session = Start(out Screen screen);
		var board = new Board(screen, false);
		// A shot that pops nothing keeps the landed bubble on the board, where it can be found in
		// its cell.
		var shot = board.Shots().First(s => s.Popped.Count == 0);
		session.Do("press 320 300", $"move {shot.Aim.X + 320} {shot.Aim.Y + 468}", "wait 0.05", "release", "wait 2");
		// The landed bubble carries the sprite that was current and sits within 5 units of the
		// predicted landing.
		Assert.Contains(session.Show().Images(board.Current), b => Near(shot.Landing, b.X, b.Y));

		// In board terms this is x 52-320 = -268 and y 368-568 = -200. That lies past the 247.5
		// bound Board keeps landings within, so the shot heads for the left wall.
		session.Do("press 52 368", "release", "wait 2");
		string[] collisions = session.Quit().Split('\n').Where(l => l.StartsWith("Log: Collision") || l.Contains("Replacing")).ToArray();
		// Expected: the first shot's hit on a bubble, then an untagged collider for the wall shot,
		// then a bubble or the top wall.
		Assert.Equal(new[] { "Log: Collision: Bubble", "Log: Collision: Untagged" }, collisions.Take(2));
		Assert.Matches("Log: Collision: (Bubble|TopWall)", collisions[2]);
	}

	[Fact]
	public void SameColoursPopAndScoreAndCutOffBubblesFallAsACombo()
	{
		using var session = Start(out Screen screen);
		bool shotYet = false, popped = false, fell = false;
		for (int turn = 0; turn < 40 && !fell; turn++)
		{
			// Falls now, else falls that the next bubble can make, else pops, else a miss kept high.
			var board = new Board(screen, shotYet);
			// DefaultIfEmpty gives 0 when the board after this shot offers no shots. Later keys
			// break ties by pops, then by the highest landing.
			var shot = board.Shots().OrderByDescending(s => s.Fallen.Count).ThenByDescending(s => board.After(s).Shots().Select(n => n.Fallen.Count).DefaultIfEmpty().Max())
				.ThenByDescending(s => s.Popped.Count).ThenByDescending(s => s.Landing.Y).First();
			int score = int.Parse(screen["txtScore"]);
			// The combo line is read one second after release, before the further 2-second wait.
			Screen during = Shoot(session, shot, 1);
			if (shot.Fallen.Count > 0) Assert.Contains("Score: Combo x " + shot.Fallen.Count, during.Lines);
			session.Do("wait 2");
			screen = session.Show();
			// After the first shot, Board takes the earlier of the two waiting bubbles as current.
			shotYet = true;
			// For example, 4 popped and 2 fallen give 10+10+10+20 = 50, plus 200, for 250 points.
			Assert.Equal(score + shot.Score, int.Parse(screen["txtScore"]));
			var now = new Board(screen, shotYet);
			Assert.All(shot.Popped.Concat(shot.Fallen), p => Assert.DoesNotContain(now.Bubbles, b => Near(b.At, p.X, p.Y)));
			popped |= shot.Popped.Count > 0;
			fell |= shot.Fallen.Count > 0;
		}
		Assert.True(popped && fell);
	}

	[Fact]
	public void MissesCountDownThenRowsComeInUntilTheFullBoardEndsTheGame()
	{
		using var session = Start(out Screen screen);
		// A non-popping shot with the lowest landing, so misses build downward.
		Board.Shot Miss(bool shotYet) => new Board(screen, shotYet).Shots().Where(s => s.Popped.Count == 0).OrderBy(s => s.Landing.Y).First();
		for (int miss = 1; miss <= 5; miss++)
		{
			screen = Shoot(session, Miss(miss > 1), 2);
			// After miss n, 5-n miss markers stay lit.
			Assert.Equal(5 - miss, screen.Images("miss_on").Count);
		}
		// The next miss brings a new row in at the top and moves the others down a row.
		int InRow(float y) => new Board(screen, true).Bubbles.Count(b => Math.Abs(b.At.Y - y) < 1);
		// 12.5 is 341.5 - 7×47, the eighth row down, which is full at 11. The row below it is
		// partly filled.
		Assert.Equal(11, InRow(12.5f));
		Assert.InRange(InRow(12.5f - Board.Row), 1, 10);
		screen = Shoot(session, Miss(true), 2);
		Assert.Equal(3, screen.Images("miss_on").Count);
		// Every row has shifted down 47, so the old full row at 12.5 now fills -34.5, and the new
		// top row is full too.
		Assert.Equal((11, 11, 11), (InRow(Board.Top), InRow(Board.Top - Board.Row), InRow(12.5f - Board.Row)));

		// Up to 30 more misses, 1.2 seconds apart, until the board is full.
		for (int turn = 0; turn < 30 && screen["txtLeftTime"] != "GAME OVER"; turn++) screen = Shoot(session, Miss(true), 1.2f);
		Assert.Equal("GAME OVER", screen["txtLeftTime"]);
		session.Do("wait 3");
		Assert.Equal("GameOverScene", session.Show().Scene);
	}

	[Fact]
	public void CongratulationsDoubleTheScoreThenEndTheRound()
	{
		using var session = Start(out Screen screen);
		screen = Shoot(session, new Board(screen, false).Shots().OrderByDescending(s => s.Popped.Count).First(), 3);
		int score = int.Parse(screen["txtScore"]);
		session.Do("click GameManager ShowCongrats");
		screen = session.Show();
		// The final score is twice the congratulated score.
		Assert.Equal((score.ToString(), "=" + 2 * score), (screen["txtCongratsScore"], screen["txtFinalScore"]));
		// The switch to GameOverScene comes between 5.9 and 6.1 seconds after the congratulations.
		session.Do("wait 5.9");
		Assert.Equal("BubbleScene", session.Show().Scene);
		session.Do("wait 0.2");
		Assert.Equal("GameOverScene", session.Show().Scene);
	}

	[Fact]
	public void PauseStopsTheClockContinueGoesOnAudioTogglesAndEndEnds()
	{
		using var session = Start(out Screen screen);
		session.Do("wait 2", "click GameManager OnClickPause", "wait 3");
		Screen paused = session.Show();
		// Only the 2 seconds before the pause have left the clock.
		Assert.Equal(("PAUSED", "2:58"), (paused["txtPaused"], paused["txtTime"]));
		session.Do("click GameManager OnClickContinue", "wait 2.5");
		Screen going = session.Show();
		// The clock has run 2 + 2.5 = 4.5 seconds, leaving 175.5, which shows as 2:56.
		Assert.Equal((null, "2:56"), (going["txtPaused"], going["txtTime"]));
		session.Do("click GameManager OnClickAudio");
		Assert.Single(session.Show().Images("effect_off"));
		session.Do("click GameManager OnClickEnd");
		Assert.Equal("GameOverScene", session.Show().Scene);
	}
}
