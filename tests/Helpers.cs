using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

// What several test classes use: the level, presses, animation states, clones, parts, scenes.
static class Helpers
{
	public static Level Start()
	{
		Level level = Level.Build(new Vector3(0f, 1f, 0f));
		Host.Run(0.1f);
		return level;
	}

	public static void Tap(string button) { Host.Press(button); Host.Frame(); Host.Release(button); Host.Frame(); }

	public static void Tap(KeyCode key) { Host.Press(key); Host.Frame(); Host.Release(key); Host.Frame(); }

	// The player reads the press in its state coroutine; a tutorial panel sees it the frame after.
	public static void Attack(char kind) { Tap(kind == 'L' ? "LightAttack" : "HeavyAttack"); }

	public static bool Is(Component c, string state) { return c.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state); }

	// The private currentState of a player or camera controller, by name.
	public static string CurrentState(object controller)
	{
		return controller.GetType().GetField("currentState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(controller).ToString();
	}

	public static CloneController Clone(Vector3 at)
	{
		return Object.Instantiate(GameManager.instance.cloneNoCombo, at, Quaternion.identity).GetComponent<CloneController>();
	}

	// A loose part of an enemy (armor, blades): a kinematic body without gravity and a trigger.
	public static GameObject Part(GameObject owner, string name, Vector3 at)
	{
		GameObject part = Level.Child(owner, name, at);
		part.AddComponent<Rigidbody>().isKinematic = true;
		part.GetComponent<Rigidbody>().useGravity = false;
		part.AddComponent<BoxCollider>().isTrigger = true;
		return part;
	}

	// The loading scene and the three levels, each made by build, and a SceneManager that names them.
	public static SceneManager Scenes(Action build)
	{
		foreach (string scene in new[] { "Loading", "Tutorial", "Main", "Final" }) Host.AddScene(scene, build);
		SceneManager scenes = new GameObject("SceneManager").AddComponent<SceneManager>();
		scenes.tutorial = "Tutorial"; scenes.mainLevel = "Main"; scenes.finalLevel = "Final"; scenes.loadingScreen = "Loading";
		return scenes;
	}
}
