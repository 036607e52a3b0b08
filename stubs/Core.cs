// Stand-in for the game engine (not the engine): time, input, application, debug output, cursor
// and screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// fixedDeltaTime has no setter here and follows timeScale. In Unity it is a settable value
	/// that timeScale does not change.
	/// </summary>
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }

		// One fixed step of 0.02 seconds, scaled as deltaTime is.
		public static float fixedDeltaTime { get { return 0.02f * timeScale; } }
	}

	public enum KeyCode
	{
		None, A, I, J, N, P, R, U, Alpha1, Alpha2, Alpha3, Escape, LeftShift, JoystickButton0
	}

	public static class Input
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly HashSet<string> buttons = new HashSet<string>(), buttonsDown = new HashSet<string>(), buttonsUp = new HashSet<string>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

		/// <summary>
		/// An axis that was never set reads 0 here. Unity instead throws an ArgumentException for
		/// an axis that is not set up in its input settings.
		/// </summary>
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }

		public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }

		public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }

		public static bool GetButtonUp(string buttonName) { return buttonsUp.Contains(buttonName); }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		internal static void EndFrame()
		{
			buttonsDown.Clear();
			buttonsUp.Clear();
			keysDown.Clear();
			keysUp.Clear();
		}

		internal static void Reset()
		{
			axes.Clear();
			buttons.Clear();
			keys.Clear();
			EndFrame();
		}
	}

	public static class Application
	{
		public static bool isPlaying { get { return true; } }

		public static int loadedLevel { get; internal set; }

		public static string loadedLevelName { get; internal set; } = "";

		public static void Quit() { Host.QuitRequested = true; }

		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= World.scenes.Count) Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings");
			else World.RequestLoad(index, null);
		}

		public static void LoadLevel(string name)
		{
			int index = World.SceneIndex(name);
			if (index < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			else World.RequestLoad(index, null);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			int index = World.SceneIndex(name);
			if (index < 0)
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			World.RequestLoad(index, op);
			return op;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }

		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public enum CursorLockMode { None, Locked }

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}

	public static class Screen
	{
		/// <summary>
		/// Always 1080 here, unlike Unity, which returns the current screen height.
		/// </summary>
		public static int height { get { return 1080; } }
	}
}
