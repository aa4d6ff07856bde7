/*
 * Runs Example.dll under dotnet in its own working folder, with the prefs path, and optionally a
 * rules file and culture, passed through environment variables. Commands go to standard input,
 * Show parses standard output into a Screen, and standard error is collected in the background as
 * the log that Quit returns. Dispose kills a still-running process and deletes the folder only if
 * Session created it.
 */
using System.Diagnostics;
using System.Globalization;
using System.Text;

// Runs the example as a user would, in a folder of its own with its own PlayerPrefs file, and reads
// the screen that `show` prints.
public sealed class Session : IDisposable
{
	readonly Process process;
	readonly StringBuilder errors = new StringBuilder();
	public readonly string Folder;
	readonly bool ownFolder;

	public Session(string scene, string rules = null, string prefs = null, string folder = null, string culture = null)
	{
		// A caller-supplied folder is kept on Dispose so a later session can reuse its prefs.
		ownFolder = folder == null;
		Folder = folder ?? Directory.CreateTempSubdirectory("example").FullName;
		var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Folder };
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
		info.ArgumentList.Add(scene);
		info.Environment["UNITY_PLAYERPREFS"] = Path.Combine(Folder, "prefs.txt");
		if (culture != null) info.Environment["LC_ALL"] = culture;
		if (prefs != null) File.WriteAllText(Path.Combine(Folder, "prefs.txt"), prefs);
		if (rules != null)
		{
			File.WriteAllText(Path.Combine(Folder, "rules.txt"), rules);
			info.Environment["SKILLZ_MATCH_RULES"] = Path.Combine(Folder, "rules.txt");
		}
		process = Process.Start(info);
		// Error lines arrive on another thread, so appends and the read in Quit share this lock.
		process.ErrorDataReceived += (_, e) => { lock (errors) errors.AppendLine(e.Data); };
		process.BeginErrorReadLine();
	}

	public void Do(params string[] commands)
	{
		foreach (string command in commands) process.StandardInput.WriteLine(command);
	}

	// The screen: the lines of `show`, read up to the help line that an unknown command prints.
	public Screen Show()
	{
		// The unknown command "?" prints a help line starting "Commands:", which marks where this
		// screen's output ends.
		Do("show", "?");
		var lines = new List<string>();
		string line;
		while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("Commands:")) lines.Add(line);
		// Keeps only the last block starting with "Scene ", dropping leftover output from earlier
		// commands.
		return new Screen(lines.Skip(lines.FindLastIndex(l => l.StartsWith("Scene "))).ToList());
	}

	public string PrefsFile => File.ReadAllText(Path.Combine(Folder, "prefs.txt"));

	// Quits and returns all that the example wrote to standard error.
	public string Quit()
	{
		Do("quit");
		// Waiting with no timeout also lets the asynchronous error reader finish before the log is
		// read.
		process.WaitForExit();
		lock (errors) return errors.ToString();
	}

	public void Dispose()
	{
		if (!process.HasExited) process.Kill();
		process.WaitForExit();
		if (ownFolder) Directory.Delete(Folder, true);
	}
}

public sealed class Screen
{
	public readonly List<string> Lines;

	public Screen(List<string> lines) { Lines = lines; }

	public string Scene => Lines[0].Substring("Scene ".Length);

	/// <summary>
	/// Returns the text after "name: " on the first matching line, for example "42" from
	/// "txtHighScore: 42", or null when no line matches.
	/// </summary>
	public string this[string name] => Lines.Where(l => l.StartsWith(name + ": ")).Select(l => l.Substring(name.Length + 2)).FirstOrDefault();

	public bool Has(string line) => Lines.Contains(line);

	public List<(string Sprite, float X, float Y)> Images(string prefix)
	{
		return Lines.Where(l => l.StartsWith(prefix) && l.EndsWith(")")).Select(l =>
		{
			// Splitting "effect_off (250, 500)" gives "effect_off", "250" and "500", parsed with
			// invariant culture.
			string[] parts = l.Split(new[] { ' ', '(', ',', ')' }, StringSplitOptions.RemoveEmptyEntries);
			return (parts[0], float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
		}).ToList();
	}

	// The 1-based answer buttons that complete the math question on screen, or that do not.
	public int RightAnswer() => Enumerable.Range(1, 4).First(Fits);

	public int WrongAnswer() => Enumerable.Range(1, 4).First(i => !Fits(i));

	bool Fits(int i)
	{
		string[] pieces = { this["questionNumber1"], this["questionOperator"], this["questionNumber2"], this["questionResult"] };
		// Puts answer button i's text in place of the "?" piece, whichever of the three numbers it
		// is.
		string[] p = pieces.Select(s => s == "?" ? this["reponse" + i] : s).ToArray();
		int x = int.Parse(p[0]), y = int.Parse(p[2]), z = int.Parse(p[3]);
		// Any other operator is treated as division, which must be exact: 12 ÷ 3 = 4 fits, while
		// 13 ÷ 3 = 4 does not.
		return p[1] switch { "+" => x + y == z, "-" => x - y == z, "×" => x * y == z, _ => y != 0 && x % y == 0 && x / y == z };
	}
}
