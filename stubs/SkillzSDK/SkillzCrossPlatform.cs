// Stand-in for the Skillz SDK (not the SDK itself): no tournament server, sign-in or money here.
// A match is started at once with the rules read from a key=value file: the one that
// SKILLZ_MATCH_RULES names, else match-rules.txt shipped beside this assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkillzSDK;

public static class SkillzCrossPlatform
{
	static SkillzMatchDelegate matchDelegate;
	static Match match;

	public static void LaunchSkillz(SkillzMatchDelegate skillzDelegate)
	{
		string path = Environment.GetEnvironmentVariable("SKILLZ_MATCH_RULES") ?? Path.Combine(AppContext.BaseDirectory, "match-rules.txt");
		matchDelegate = skillzDelegate;
		match = new Match
		{
			GameParams = File.ReadAllLines(path).Where(l => l.Contains('='))
				.ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).Trim())
		};
		Console.Error.WriteLine("Skillz: match begins " + match);
		skillzDelegate.OnMatchWillBegin(match);
	}

	public static bool IsMatchInProgress() { return match != null; }

	public static Dictionary<string, string> GetMatchRules()
	{
		Console.Error.WriteLine("Skillz: match rules " + (match == null ? "none, no match in progress" : match.ToString()));
		return match == null ? null : match.GameParams;
	}

	public static void ReportFinalScore(int score)
	{
		Console.Error.WriteLine("Skillz: final score " + score);
		EndMatch();
	}

	public static void AbortMatch()
	{
		Console.Error.WriteLine("Skillz: match aborted");
		EndMatch();
	}

	static void EndMatch()
	{
		if (match == null) return;
		match = null;
		matchDelegate.OnSkillzWillExit();
	}

	public static class Random
	{
		public static int Range(int min, int max) { return UnityEngine.Random.Range(min, max); }
	}
}

namespace SkillzSDK
{
	public interface SkillzMatchDelegate
	{
		void OnMatchWillBegin(Match matchInfo);
		void OnSkillzWillExit();
	}

	public class Match
	{
		public Dictionary<string, string> GameParams;

		public override string ToString() { return string.Join(", ", GameParams.Select(p => p.Key + "=" + p.Value)); }
	}
}
