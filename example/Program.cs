// The start: plays the game's scenes as the Unity player would, with typed commands on standard
// input (see README.md). Logs, sounds and Skillz calls go to standard error.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.Register();
		string scene = args.Length > 0 ? args[0] : "SplashScene";
		if (!Player.HasScene(scene))
		{
			Console.Error.WriteLine("Unknown scene " + scene + "; try SplashScene, MainScene, GameScene, BubbleScene or GameOverScene.");
			return 2;
		}
		Player.Load(scene);
		string line;
		while ((line = Console.ReadLine()) != null && Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries))) { }
		PlayerPrefs.Save();
		return 0;
	}

	static bool Run(string[] words)
	{
		if (words.Length == 0) return true;
		try
		{
			switch (words[0])
			{
				case "wait":
					for (int i = (int)Math.Round(Number(words[1]) / Player.FrameTime); i > 0; i--) Player.Step();
					break;
				case "click":
					Click(words[1], words[2], words.Skip(3).Select(int.Parse).Cast<object>().ToArray());
					break;
				case "press":
				case "move":
					Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
					if (words[0] == "press") foreach (IPointerDownHandler h in Player.Components().OfType<IPointerDownHandler>().ToList()) h.OnPointerDown(new PointerEventData());
					break;
				case "release":
					foreach (IPointerUpHandler h in Player.Components().OfType<IPointerUpHandler>().ToList()) h.OnPointerUp(new PointerEventData());
					break;
				case "background":
				case "foreground":
					Player.SendAll("OnApplicationPause", words[0] == "background");
					break;
				case "show":
					Show();
					break;
				case "quit":
					return false;
				default:
					Console.WriteLine("Commands: wait S, click TYPE METHOD [N], press X Y, move X Y, release, background, foreground, show, quit");
					break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
		{
			Console.WriteLine("Bad command: " + string.Join(" ", words));
		}
		catch (TargetInvocationException e)
		{
			Debug.LogError("Exception in " + words[1] + "." + words[2] + ": " + e.InnerException);
		}
		Player.EndOfFrame();
		return true;
	}

	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	// What a button's OnClick does: calls the method on the active component of that class.
	static void Click(string type, string method, object[] args)
	{
		MonoBehaviour target = Player.Components().OfType<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == type && c.enabled);
		MethodInfo m = target == null ? null : target.GetType().GetMethod(method, args.Select(a => a.GetType()).ToArray());
		if (m == null) Console.WriteLine("No active " + type + " with " + method + " here");
		else m.Invoke(target, args);
	}

	static void Show()
	{
		Console.WriteLine("Scene " + Player.scene);
		foreach (Text t in Player.Components().OfType<Text>().Where(t => t.enabled)) Console.WriteLine(t.name + ": " + t.text);
		foreach (Image i in Player.Components().OfType<Image>().Where(i => i.enabled && i.sprite != null))
		{
			Vector3 p = i.transform.position;
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.##}, {2:0.##})", i.sprite.name, p.x, p.y));
		}
		Console.Out.Flush();
	}
}
