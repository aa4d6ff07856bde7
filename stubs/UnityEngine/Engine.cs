// Stand-in for Unity's engine services (not Unity): time, screen, pointer, camera, player prefs in a
// text file, and the sound, browser and log calls, each written as one line to standard error since
// there is no sound device or browser here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public static class Time
	{
		public static float time { get { return (float)Player.time; } }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static bool runInBackground;

		public static void OpenURL(string url) { Console.Error.WriteLine("OpenURL: " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine("Log: " + OneLine(message)); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + OneLine(message)); }

		static string OneLine(object message) { return (message ?? "Null").ToString().Replace('\n', ' '); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> prefs;

		static string FilePath { get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "playerprefs.txt"; } }

		static Dictionary<string, int> Prefs
		{
			get
			{
				if (prefs == null)
				{
					prefs = new Dictionary<string, int>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath).Where(l => l.Contains('=')))
						{
							int i = line.LastIndexOf('=');
							prefs[line.Substring(0, i)] = int.Parse(line.Substring(i + 1));
						}
					}
				}
				return prefs;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void Save() { File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "=" + p.Value)); }
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip) { Console.Error.WriteLine("PlayOneShot: " + clip); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1)
		{
			Console.Error.WriteLine("PlayClipAtPoint: " + clip);
		}
	}

	// Only notes the state it was asked to play.
	public class Animator : Behaviour
	{
		public string playing;

		public void Play(string stateName) { playing = stateName; }
	}

	// Only counts the particles it was asked to emit.
	public class ParticleEmitter : Component
	{
		public int emitted;

		public void Emit(int count) { emitted += count; }
	}

	// A plain orthographic camera: one world unit is one screen pixel, centred on the camera.
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get { return Player.Components().OfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); }
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = position - transform.position;
			return new Vector3(p.x / Screen.width + 0.5f, p.y / Screen.height + 0.5f, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return new Vector3(position.x - Screen.width / 2f + transform.position.x, position.y - Screen.height / 2f + transform.position.y, position.z);
		}
	}
}
