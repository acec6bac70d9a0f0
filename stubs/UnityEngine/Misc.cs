// Stand-in for the Unity engine, which cannot run here: only what this project calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Every frame lasts 1/30 s.</summary>
	public static class Time
	{
		public static float deltaTime => 1f / 30;

		public static float time { get; internal set; }
	}

	/// <summary>Seeded, so a run repeats.</summary>
	public static class Random
	{
		static System.Random generator = new System.Random(0);

		public static void InitState(int seed) => generator = new System.Random(seed);

		/// <summary>From min up to max, max excluded.</summary>
		public static int Range(int min, int max) => max > min ? generator.Next(min, max) : min;

		public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application
	{
		public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game")).FullName;
	}

	public enum KeyCode
	{
		A, D, LeftShift, R, S, W, Y,
	}

	public enum TouchPhase
	{
		Began,
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>The names that the host holds in this frame: keys, buttons, and axes as Name=value. No touches.</summary>
	public static class Input
	{
		static HashSet<string> held = new HashSet<string>(), heldBefore = new HashSet<string>();
		static readonly Touch[] touches = new Touch[0];

		internal static void Hold(IEnumerable<string> names) => held = new HashSet<string>(names);

		internal static void EndFrame() => heldBefore = held;

		public static bool GetKey(KeyCode key) => GetButton(key.ToString());

		public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());

		public static bool GetButton(string buttonName) => held.Contains(buttonName);

		public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !heldBefore.Contains(buttonName);

		public static float GetAxis(string axisName)
		{
			string token = held.FirstOrDefault(n => n.StartsWith(axisName + "="));
			return token == null ? 0 : float.Parse(token.Substring(axisName.Length + 1), CultureInfo.InvariantCulture);
		}

		public static int touchCount => touches.Length;

		public static Touch GetTouch(int index) => touches[index];
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class Camera : Behaviour
	{
		const float fieldOfView = 60;

		public static Camera main => Engine.All<Camera>().FirstOrDefault(c => c.isActiveAndEnabled);

		public Ray ScreenPointToRay(Vector2 position)
		{
			float height = 2 * MathF.Tan(fieldOfView * MathF.PI / 360);
			float x = (position.x / Screen.width - 0.5f) * height * Screen.width / Screen.height;
			float y = (position.y / Screen.height - 0.5f) * height;
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
		}
	}

	/// <summary>
	/// 1280 x 720. At the end of each frame it prints "screen: OBJECTNAME: TEXT" for each Text whose
	/// shown text changed, and "screen: OBJECTNAME shown|hidden" for each Image that appears or goes.
	/// </summary>
	public static class Screen
	{
		public static int width => 1280;
		public static int height => 720;

		internal static Dictionary<Behaviour, string> showing = new Dictionary<Behaviour, string>();

		internal static void Show()
		{
			Dictionary<Behaviour, string> now = new Dictionary<Behaviour, string>();
			foreach (UI.Text text in Engine.All<UI.Text>().Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)))
			{
				now[text] = text.text;
			}
			foreach (UI.Image image in Engine.All<UI.Image>().Where(i => i.isActiveAndEnabled && i.color.a > 0))
			{
				now[image] = " shown";
			}
			foreach (Behaviour item in showing.Keys.Union(now.Keys).Where(i => showing.GetValueOrDefault(i) != now.GetValueOrDefault(i)))
			{
				string shown = now.GetValueOrDefault(item);
				Console.WriteLine("screen: " + item.gameObject.name + (item is UI.Image ? shown ?? " hidden" : ": " + shown));
			}
			showing = now;
		}
	}

	namespace UI
	{
		public class Text : Behaviour
		{
			public string text;
		}

		public class Image : Behaviour
		{
			public Color color = new Color(1, 1, 1, 1);
		}
	}

	namespace SceneManagement
	{
		/// <summary>The scene loads at the end of the frame: every object not kept by DontDestroyOnLoad goes, then the host builds the scene.</summary>
		public static class SceneManager
		{
			public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
		}
	}
}
