// Stand-in for the Unity engine's own part for scripts, and for its Time, Screen, Input,
// Application, PlayerPrefs, Resources, Debug and Random. The host (examples/Play, the tests)
// sets Screen and Input and calls Engine.Frame for each frame; Engine calls Awake, Start, Update
// and OnDestroy by name, resumes coroutines and carries out Destroy. It draws and plays nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Engine
	{
		private static List<Coroutine> s_coroutines = new List<Coroutine>();
		private static List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
		private static int s_iFrame;

		// One frame of deltaTime seconds: Start for new scripts, Update, coroutines, sound time, Destroy.
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			s_iFrame++;
			Input.BeginFrame();

			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.s_liveObjects.ToArray())
				foreach (Component c in go.m_components)
					if (c is MonoBehaviour)
						scripts.Add((MonoBehaviour)c);
			foreach (MonoBehaviour mb in scripts)
				if (Runs(mb) && !mb.m_bStarted)
				{
					mb.m_bStarted = true;
					IEnumerator routine = mb.Call("Start") as IEnumerator;
					if (routine != null)
						StartCoroutine(mb, routine);
				}
			foreach (MonoBehaviour mb in scripts)
				if (Runs(mb) && mb.m_bStarted)
					mb.Call("Update");

			foreach (Coroutine co in s_coroutines.ToArray())
				if (co.m_owner.m_bDestroyed)
					s_coroutines.Remove(co);
				else if (co.m_iFrame < s_iFrame && co.m_fResumeTime <= Time.time)
					Resume(co);

			foreach (GameObject go in GameObject.s_liveObjects)
				foreach (Component c in go.m_components)
				{
					AudioSource source = c as AudioSource;
					if (source != null && source.isPlaying)
						source.time += deltaTime * source.pitch;
				}

			foreach (KeyValuePair<Object, float> d in s_destroys.ToArray())
				if (d.Value <= Time.time)
				{
					s_destroys.Remove(d);
					d.Key.DestroyNow();
				}
			Input.EndFrame();
		}

		// Unloads the scene (OnDestroy for every script) and starts input and requests anew.
		public static void Reset()
		{
			foreach (GameObject go in GameObject.s_liveObjects.ToArray())
				go.DestroyNow();
			s_coroutines.Clear();
			s_destroys.Clear();
			Input.Reset();
			Application.Reset();
		}

		public static IEnumerable<GameObject> LiveObjects()
		{
			return GameObject.s_liveObjects.ToArray();
		}

		internal static bool Runs(MonoBehaviour mb)
		{
			return !mb.m_bDestroyed && mb.enabled && mb.gameObject.active && mb.m_bAwake;
		}

		internal static void Wake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !mb.m_bAwake && !mb.m_bDestroyed)
			{
				mb.m_bAwake = true;
				mb.Call("Awake");
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.m_owner = owner;
			co.m_routine = routine;
			s_coroutines.Add(co);
			Resume(co);
			return co;
		}

		private static void Resume(Coroutine co)
		{
			if (!co.m_routine.MoveNext())
			{
				s_coroutines.Remove(co);
				return;
			}
			// resumed in a later frame, once a WaitForSeconds is over
			WaitForSeconds wait = co.m_routine.Current as WaitForSeconds;
			co.m_iFrame = s_iFrame;
			co.m_fResumeTime = Time.time + (wait != null ? wait.m_fSeconds : 0f);
		}
	}

	public class WaitForSeconds
	{
		internal float m_fSeconds;

		public WaitForSeconds(float seconds)
		{
			m_fSeconds = seconds;
		}
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1f;
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public enum KeyCode
	{
		None = 0,
		A = 97,
		D = 100,
		P = 112,
		RightArrow = 275,
		LeftArrow = 276
	}

	// The host says what is held for the coming frame; a button or key is "down" in the first
	// frame it is held and "up" in the first frame after.
	public static class Input
	{
		public static Vector3 mousePosition;

		private static HashSet<int> s_held = new HashSet<int>();
		private static HashSet<int> s_heldNow = new HashSet<int>();
		private static HashSet<int> s_heldBefore = new HashSet<int>();

		public static void SetMouseButton(int button, bool held)
		{
			Set(-1 - button, held);
		}

		public static void SetKey(KeyCode key, bool held)
		{
			Set((int)key, held);
		}

		public static bool GetMouseButton(int button)
		{
			return s_heldNow.Contains(-1 - button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return s_heldNow.Contains(-1 - button) && !s_heldBefore.Contains(-1 - button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return !s_heldNow.Contains(-1 - button) && s_heldBefore.Contains(-1 - button);
		}

		public static bool GetKey(KeyCode key)
		{
			return s_heldNow.Contains((int)key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return !s_heldNow.Contains((int)key) && s_heldBefore.Contains((int)key);
		}

		private static void Set(int code, bool held)
		{
			if (held)
				s_held.Add(code);
			else
				s_held.Remove(code);
		}

		internal static void BeginFrame()
		{
			s_heldNow = new HashSet<int>(s_held);
		}

		internal static void EndFrame()
		{
			s_heldBefore = s_heldNow;
		}

		internal static void Reset()
		{
			s_held.Clear();
			s_heldNow.Clear();
			s_heldBefore.Clear();
			mousePosition = new Vector3(0f, 0f, 0f);
		}
	}

	// Quit, LoadLevel and CaptureScreenshot are recorded for the host to act on.
	public static class Application
	{
		public static int levelCount = 1;
		public static bool quitRequested;
		public static int levelRequested = -1;
		public static string screenshotRequested;

		public static void Quit()
		{
			quitRequested = true;
		}

		public static void LoadLevel(int index)
		{
			levelRequested = index;
		}

		public static bool CanStreamedLevelBeLoaded(int levelIndex)
		{
			return levelIndex >= 0 && levelIndex < levelCount;
		}

		public static void CaptureScreenshot(string filename)
		{
			screenshotRequested = filename;
		}

		internal static void Reset()
		{
			quitRequested = false;
			levelRequested = -1;
			screenshotRequested = null;
		}
	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, int> s_ints = new Dictionary<string, int>();

		public static bool HasKey(string key)
		{
			return s_ints.ContainsKey(key);
		}

		public static int GetInt(string key)
		{
			int value;
			return s_ints.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			s_ints[key] = value;
		}
	}

	// Finds a file under the Resources folder that the build copies beside the program.
	public static class Resources
	{
		public static Object Load(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if (!Directory.Exists(dir))
				return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
			{
				Texture2D tex = new Texture2D(1, 1);
				tex.name = Path.GetFileName(path);
				return tex;
			}
			return null;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	public static class Random
	{
		private static System.Random s_random = new System.Random();

		// min .. max - 1
		public static int Range(int min, int max)
		{
			return max > min ? s_random.Next(min, max) : min;
		}

		// min .. max
		public static float Range(float min, float max)
		{
			return min + (float)s_random.NextDouble() * (max - min);
		}
	}
}
