// Part of a headless stand-in of the Unity engine: time, input set by the host, screen, application, logging, prefs, resources, attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1;
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		static Touch? next, current;

		// The host sets one touch for the next frame only.
		public static void SetTouch(Vector2 screenPosition, TouchPhase phase)
		{
			next = new Touch { position = screenPosition, phase = phase };
		}
		internal static void BeginFrame() { current = next; next = null; }
		internal static void EndFrame() { current = null; }
		internal static void Clear() { next = current = null; }

		/// <summary>
		/// Reports at most one touch, the one the host set with SetTouch for this frame, whereas
		/// Unity reports one touch per finger on the screen.
		/// </summary>
		public static int touchCount { get { return current.HasValue ? 1 : 0; } }
		public static Touch GetTouch(int index) { if (index >= touchCount) throw new ArgumentException("Index out of bounds."); return current.Value; }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
	}

	public static class Application
	{
		static string dataPath = Path.Combine(Path.GetTempPath(), "UnityPersistentData");
		/// <summary>
		/// Unity's persistentDataPath is read-only and points at a per-application folder; here it
		/// can be set, defaults to the temp path, and its getter creates the directory.
		/// </summary>
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			set { dataPath = value; }
		}
		public static readonly List<string> openedURLs = new List<string>();
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
			openedURLs.Add(url);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> catalogue = new Dictionary<string, Object>();
		// Prefabs are kept inactive: templates, not in the scene.
		public static void Add(string path, Object asset)
		{
			GameObject go = asset as GameObject ?? (asset is Component c ? c.gameObject : null);
			if (!ReferenceEquals(go, null)) go.SetActive(false);
			catalogue[path] = asset;
		}
		public static Object Load(string path) { return catalogue.TryGetValue(path, out Object o) && o ? o : null; }
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
	}
}
