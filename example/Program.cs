// The start: plays a small level frame by frame with a scripted input and prints what happens.
using System;
using UnityEngine;

/// <summary>
/// The static fields hold the level and the two enemies, so Play and Describe can report them after
/// each step.
/// </summary>
public static class Program
{
	static Level level;
	static EnemyBeeScript bee;
	static EnemyBeetleScript beetle;

	public static int Main()
	{
		// A fixed seed makes every Random call repeat the same sequence, so each run plays out
		// alike.
		UnityEngine.Random.InitState(7);
		level = Level.Build(new Vector3(0f, 1f, 0f));
		bee = Level.Bee(new Vector3(0f, 1f, 12f));
		beetle = Level.Beetle(new Vector3(16f, 1f, 16f));
		Play("The level starts", 0.5f);

		Host.SetAxis("Vertical", 1f);
		Play("The player walks toward the bee", 0.3f);
		Host.SetAxis("Vertical", 0f);
		Play("The bee comes to the player and bops it", 2f);

		// Each attack is one frame turning toward the bee, one frame with the button held, the
		// release, then 0.55 s, just over the length of the light attack clips.
		foreach (string button in new[] { "LightAttack", "LightAttack", "HeavyAttack", "LightAttack", "LightAttack" })
		{
			Face(bee);
			Host.Press(button);
			Host.Frame();
			Host.Release(button);
			Play(button, 0.55f);
		}

		Host.SetAxis("Horizontal", 1f);
		Play("The player runs toward the beetle", 0.5f);
		Host.SetAxis("Horizontal", 0f);
		Host.SetAxis("RightTrigger", 1f);
		Play("Dash", 0.6f);
		Host.SetAxis("RightTrigger", 0f);
		Host.Press("Dodge");
		Play("Dodge", 0.5f);
		Host.Release("Dodge");
		Play("The beetle shoots and keeps its distance", 3f);

		StatsManager stats = level.stats;
		Console.WriteLine("Stats: enemies killed " + stats.enemiesKilled + " (bees " + stats.beesKilled + ", beetles " + stats.beetlesKilled
			+ "), combos " + stats.combosPerformed + " (radial " + stats.radialPerformed + "), clones summoned " + stats.clonesSummoned);
		return 0;
	}

	// One frame of stick toward the enemy, so the next swing faces it.
	static void Face(EnemyBaseScript enemy)
	{
		// When the enemy is null, no stick input is given and no frame runs.
		if (enemy == null) return;
		// Only x and z reach the stick. A bee straight ahead along +z gives Horizontal 0 and
		// Vertical 1. Any y difference is dropped, so the stick can be shorter than 1.
		Vector3 to = (enemy.transform.position - level.player.transform.position).normalized;
		Host.SetAxis("Horizontal", to.x);
		Host.SetAxis("Vertical", to.z);
		Host.Frame();
		Host.SetAxis("Horizontal", 0f);
		Host.SetAxis("Vertical", 0f);
	}

	static void Play(string what, float seconds)
	{
		Host.Run(seconds);
		// {0,-42} pads the step name to 42 characters so that the columns line up.
		Console.WriteLine(string.Format("{0,-42} player at {1} health {2,3} | bee {3} | beetle {4} | clones {5}", what,
			level.player.transform.position, level.player.currentHealth, Describe(bee), Describe(beetle), CloneManager.instance.clones.Count));
	}

	static string Describe(EnemyBaseScript enemy)
	{
		return enemy == null ? "dead" : "at " + enemy.transform.position + " health " + enemy.health;
	}
}
