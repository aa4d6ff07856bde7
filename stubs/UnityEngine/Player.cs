// Stand-in for the Unity player's loop (not Unity): the example registers scene builders, loads a
// scene and steps frames of game time; each frame runs Start, FixedUpdate with the 2D physics step,
// Update, coroutines, end-of-frame coroutines, destroys and a pending scene load, in Unity's order.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Player
	{
		public const float FrameTime = 1f / 60;
		public const double FixedTime = 0.02;

		internal static bool loading;
		internal static List<MonoBehaviour> wakeQueue = new List<MonoBehaviour>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static int frame;
		internal static double time, fixedTime;
		internal static string pendingScene;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		public static string scene { get; private set; }

		public static void Register(string name, Action build) { scenes[name] = build; }

		public static bool HasScene(string name) { return scenes.ContainsKey(name); }

		// Destroys every object not kept with DontDestroyOnLoad, builds the scene, then wakes its
		// active behaviours in the order the builder added them.
		public static void Load(string name)
		{
			foreach (GameObject g in GameObject.all.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) g.DestroyNow();
			coroutines.RemoveAll(c => c.owner == null);
			scene = name;
			loading = true;
			try { scenes[name](); }
			finally { loading = false; }
			List<MonoBehaviour> queue = wakeQueue.ToList();
			wakeQueue.Clear();
			foreach (MonoBehaviour b in queue.Where(b => !b.awoken && b.gameObject.activeInHierarchy)) b.Wake();
		}

		// Keeps an object out of the scene, to be copied by Instantiate.
		public static GameObject Prefab(GameObject go)
		{
			foreach (GameObject g in go.Tree())
			{
				g.prefab = true;
				GameObject.all.Remove(g);
			}
			return go;
		}

		public static void Step()
		{
			frame++;
			Time.deltaTime = FrameTime * Time.timeScale;
			time += Time.deltaTime;
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
			{
				b.started = true;
				b.Send("Start");
			}
			while (fixedTime + FixedTime <= time + 1e-9)
			{
				fixedTime += FixedTime;
				foreach (MonoBehaviour b in Behaviours()) b.Send("FixedUpdate");
				Physics2D.Step((float)FixedTime);
			}
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) b.Send("Update");
			RunCoroutines(false);
			RunCoroutines(true);
			EndOfFrame();
		}

		public static void EndOfFrame()
		{
			while (destroyQueue.Count > 0)
			{
				List<Object> queue = destroyQueue.ToList();
				destroyQueue.Clear();
				foreach (Object o in queue.Where(o => !o.destroyed))
				{
					if (o is GameObject g) g.DestroyNow();
					else if (o is Component c) c.DestroyNow();
					else o.destroyed = true;
				}
			}
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				Load(name);
			}
		}

		// Every component of the active objects, depth first from the roots in hierarchy order.
		public static IEnumerable<Component> Components()
		{
			return GameObject.all.Where(g => g.transform.parent == null).ToList()
				.SelectMany(g => g.Tree()).Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components.ToList()).Where(c => c != null);
		}

		// Sends a message such as OnApplicationPause to every active behaviour that has it.
		public static void SendAll(string message, params object[] args)
		{
			foreach (MonoBehaviour b in Behaviours()) b.Send(message, args);
		}

		internal static List<MonoBehaviour> Behaviours()
		{
			return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
				.Where(b => b.awoken && b.enabled && b != null).ToList();
		}

		internal static Coroutine Start(Coroutine c)
		{
			coroutines.Add(c);
			c.firstRun = true;
			Advance(c);
			c.firstRun = false;
			return c;
		}

		static void Advance(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogError("Exception in coroutine " + c.owner.GetType().Name + "." + c.name + ": " + e);
				more = false;
			}
			if (!more)
			{
				c.stopped = true;
				return;
			}
			c.wait = c.routine.Current;
			c.frame = frame;
			if (c.wait is WaitForSeconds w) c.until = time + w.seconds;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.stopped || c.owner == null || (c.wait is WaitForEndOfFrame) != endOfFrame) continue;
				if (c.wait is WaitForSeconds ? time < c.until - 1e-6 : !endOfFrame && c.frame >= frame) continue;
				Advance(c);
			}
			coroutines.RemoveAll(c => c.stopped || c.owner == null);
		}
	}
}
