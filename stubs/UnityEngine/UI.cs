// Stand-in for Unity's UI, event system, scene manager and analytics (not Unity): the members the
// game's scripts use. Analytics events are written as one line each to standard error.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public struct ColorBlock
	{
		public Color normalColor;
	}

	public class Button : Behaviour
	{
		public ColorBlock colors = new ColorBlock { normalColor = Color.white };
	}

	public class Slider : Behaviour
	{
		float sliderValue, sliderMax = 1;

		public float maxValue { get { return sliderMax; } set { sliderMax = value; this.value = sliderValue; } }
		/// <summary>
		/// The lower bound is fixed at 0 here, where Unity's Slider clamps to a settable minValue.
		/// </summary>
		public float value { get { return sliderValue; } set { sliderValue = Math.Clamp(value, 0, sliderMax); } }
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// The scene is built at the end of the frame.
		public static void LoadScene(string sceneName) { Player.pendingScene = sceneName; }
	}
}

namespace UnityEngine.Analytics
{
	public static class AnalyticsEvent
	{
		static void Send(string name, IDictionary<string, object> data)
		{
			Console.Error.WriteLine("Analytics: " + name + " " + string.Join(", ", (data ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value)));
		}

		/// <summary>
		/// These return nothing here, where Unity's AnalyticsEvent methods return an
		/// AnalyticsResult.
		/// </summary>
		public static void GameStart(IDictionary<string, object> eventData = null) { Send("GameStart", eventData); }
		public static void GameOver(int levelIndex) { Send("GameOver " + levelIndex, null); }
		public static void LevelStart(int levelIndex, IDictionary<string, object> eventData = null) { Send("LevelStart " + levelIndex, eventData); }
		public static void LevelComplete(int levelIndex, IDictionary<string, object> eventData = null) { Send("LevelComplete " + levelIndex, eventData); }
		public static void LevelFail(int levelIndex, IDictionary<string, object> eventData = null) { Send("LevelFail " + levelIndex, eventData); }
	}
}
