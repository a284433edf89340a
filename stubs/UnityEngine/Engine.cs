// Plain stand-in for the Unity engine: the host's state (editor, play mode, screen), the console,
// the GUI calls and the frame that runs the scripts. Nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isEditor = true;
		public static bool isPlaying = false;
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
	}

	public static class GUI
	{
		public static Color color = new Color(1, 1, 1, 1);

		// What was asked to be drawn, in order: nothing is drawn.
		public static readonly List<(Rect screen, Texture texture, Rect texCoords, Color color)> drawn =
			new List<(Rect screen, Texture texture, Rect texCoords, Color color)>();

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) => drawn.Add((position, image, texCoords, color));
	}

	public static class Engine
	{
		// Every GameObject created and not destroyed.
		public static readonly List<GameObject> scene = new List<GameObject>();

		// One frame: Start once for each live script before its first Update (scripts added by a
		// Start included), then Update, then OnGUI, skipping what was destroyed meanwhile.
		public static void Frame()
		{
			List<MonoBehaviour> pending;
			while ((pending = Scripts().Where(s => !s.started).ToList()).Count > 0)
				foreach (MonoBehaviour script in pending)
					if (script)
					{
						script.started = true;
						Call(script, "Start");
					}
			foreach (string message in new[] { "Update", "OnGUI" })
				foreach (MonoBehaviour script in Scripts())
					if (script && script.started)
						Call(script, message);
		}

		static List<MonoBehaviour> Scripts() => scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

		internal static void Call(Component component, string method) =>
			component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
	}
}
