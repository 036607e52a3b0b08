// Stand-in only, not an engine API: what the engine's player does, for example/ and tests/.
using System;

namespace UnityEngine
{
	public static class Host
	{
		public static bool QuitRequested { get; internal set; }

		// Empty world: no objects, Time.time 0, timeScale 1, no input, no scenes, layer matrix
		// cleared, quit flag off.
		public static void Reset()
		{
			World.Reset();
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.unscaledDeltaTime = 0f;
			Time.timeScale = 1f;
			Time.frameCount = 0;
			Input.Reset();
			Physics.ResetLayers();
			Gizmos.lines.Clear();
			Application.loadedLevel = 0;
			Application.loadedLevelName = "";
			QuitRequested = false;
		}

		public static void Frame(float deltaTime = 1f / 60f)
		{
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			World.Frame();
			Input.EndFrame();
		}

		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			for (float passed = 0f; passed < seconds - 1e-5f; passed += deltaTime) Frame(deltaTime);
		}

		// A GameObject that stands for a prefab asset: not in the scene until instantiated.
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			go.isPrefabAsset = true;
			return go;
		}

		public static void SetAxis(string name, float value) { Input.axes[name] = value; }

		public static void Press(string button)
		{
			Input.buttons.Add(button);
			Input.buttonsDown.Add(button);
		}

		public static void Release(string button)
		{
			Input.buttons.Remove(button);
			Input.buttonsUp.Add(button);
		}

		public static void Press(KeyCode key)
		{
			Input.keys.Add(key);
			Input.keysDown.Add(key);
		}

		public static void Release(KeyCode key)
		{
			Input.keys.Remove(key);
			Input.keysUp.Add(key);
		}

		public static void AddScene(string name, Action build) { World.scenes.Add(new System.Collections.Generic.KeyValuePair<string, Action>(name, build)); }
	}
}
