using System.Numerics;

// The bubble board as the screen shows it, and the shots that can be aimed at it: a shot flies
// straight from the shooter, stops at the first bubble it touches (shot radius 10 plus bubble
// radius 23.5) and takes the cell beside that bubble on the side it came from.
public sealed class Board
{
	public const float Reach = 33.5f, Row = 47, Top = 341.5f;
	static readonly Vector2 Shooter = new Vector2(0, -400);

	public readonly List<(string Sprite, Vector2 At)> Bubbles;
	public readonly string Current, Next;

	public Board(Screen screen, bool shotYet)
	{
		var all = screen.Images("bubble").Select(b => (b.Sprite, At: new Vector2(b.X, b.Y))).ToList();
		// The next bubble waits under the current one; the one made first is the current one
		// once a shot has been made, and the one made last before that.
		var waiting = all.Where(b => b.At == Shooter).Select(b => b.Sprite).ToList();
		(Current, Next) = shotYet ? (waiting[0], waiting[1]) : (waiting[1], waiting[0]);
		Bubbles = all.Where(b => b.At.Y > Shooter.Y + 1).ToList();
	}

	Board(List<(string, Vector2)> bubbles, string current)
	{
		Bubbles = bubbles;
		Current = current;
	}

	// The board once the shot has popped or stayed, with the next bubble to shoot.
	public Board After(Shot shot) => new Board(shot.Popped.Count > 0
		? Bubbles.Where(b => !shot.Popped.Contains(b.At) && !shot.Fallen.Contains(b.At)).ToList()
		: Bubbles.Append((Current, shot.Landing)).ToList(), Next);

	public sealed record Shot(Vector2 Aim, Vector2 Landing, List<Vector2> Popped, List<Vector2> Fallen)
	{
		public string Press => $"press {Aim.X + 320} {Aim.Y + 568}";

		public int Score => Enumerable.Range(0, Popped.Count).Sum(k => 10 + Math.Max(0, k - 2) * 10) + 100 * Fallen.Count;
	}

	bool Taken(Vector2 at) => Bubbles.Any(b => Vector2.Distance(b.At, at) < 5);

	static IEnumerable<Vector2> Around(Vector2 at) =>
		new[] { (-Row, 0f), (Row, 0f), (-Row / 2, -Row), (Row / 2, -Row), (-Row / 2, Row), (Row / 2, Row) }.Select(d => at + new Vector2(d.Item1, d.Item2));

	// Every bubble joined to the start through bubbles that pass the test.
	List<Vector2> Joined(IEnumerable<Vector2> start, List<Vector2> among)
	{
		var seen = start.ToList();
		for (int i = 0; i < seen.Count; i++)
		{
			seen.AddRange(among.Where(b => !seen.Contains(b) && Vector2.Distance(b, seen[i]) < 55));
		}
		return seen;
	}

	// The shots whose flight is clear of other bubbles and whose landing cell is free and certain.
	public IEnumerable<Shot> Shots()
	{
		foreach (var target in Bubbles)
		{
			foreach (float offset in new[] { -6f, 6f })
			{
				Vector2 aim = target.At + new Vector2(offset, 0);
				Vector2 direction = Vector2.Normalize(aim - Shooter);
				float along = Vector2.Dot(target.At - Shooter, direction);
				float aside = (Shooter + direction * along - target.At).Length();
				Vector2 contact = Shooter + direction * (along - MathF.Sqrt(Reach * Reach - aside * aside));
				if (Bubbles.Any(b => b.At != target.At && Distance(b.At, Shooter, contact) < Reach + 1)) continue;
				float gap = target.At.Y - contact.Y, side = contact.X < target.At.X ? -1 : 1;
				if (Math.Abs(gap - Row / 2) < 2 || Math.Abs(contact.X - target.At.X) < 2) continue;
				Vector2 landing = target.At + (gap > Row / 2 ? new Vector2(side * Row / 2, -Row) : new Vector2(side * Row, 0));
				if (Taken(landing) || Math.Abs(landing.X) > 247.5f) continue;

				var same = Bubbles.Where(b => b.Sprite == Current).Select(b => b.At).ToList();
				var group = Joined(new[] { landing }, same);
				var popped = group.Count >= 3 ? group : new List<Vector2>();
				var left = Bubbles.Select(b => b.At).Except(popped).ToList();
				var fallen = popped.Count == 0 ? popped : left.Except(Joined(left.Where(b => b.Y > Top - 1), left)).ToList();
				yield return new Shot(aim, landing, popped, fallen);
			}
		}
	}

	static float Distance(Vector2 point, Vector2 from, Vector2 to)
	{
		Vector2 line = to - from;
		float t = Math.Clamp(Vector2.Dot(point - from, line) / line.LengthSquared(), 0, 1);
		return Vector2.Distance(point, from + line * t);
	}
}
