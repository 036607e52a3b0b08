// The start: plays a small level frame by frame with a scripted input and prints what happens.
using System;
using UnityEngine;

public static class Program
{
	static Level level;
	static EnemyBeeScript bee;
	static EnemyBeetleScript beetle;

	public static int Main()
	{
		UnityEngine.Random.InitState(7);
		level = Level.Build(new Vector3(0f, 1f, 0f));
		bee = Level.Bee(new Vector3(0f, 1f, 10f));
		beetle = Level.Beetle(new Vector3(14f, 1f, 14f));
		Play("The level starts", 1f);

		Host.SetAxis("Vertical", 1f);
		Play("The player walks toward the bee", 0.4f);
		Host.SetAxis("Vertical", 0f);
		Play("The player stops; the bee comes", 1.5f);

		foreach (string button in new[] { "LightAttack", "LightAttack", "HeavyAttack", "LightAttack", "LightAttack" })
		{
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
		Play("The beetle keeps its distance", 3f);

		StatsManager stats = level.stats;
		Console.WriteLine("Stats: enemies killed " + stats.enemiesKilled + ", bees " + stats.beesKilled + ", beetles " + stats.beetlesKilled
			+ ", combos " + stats.combosPerformed + ", radial " + stats.radialPerformed + ", clones summoned " + stats.clonesSummoned);
		return 0;
	}

	static void Play(string what, float seconds)
	{
		Host.Run(seconds);
		Console.WriteLine(string.Format("{0,-40} player at {1} health {2} | bee {3} | beetle {4}", what,
			level.player.transform.position, level.player.currentHealth, Describe(bee), Describe(beetle)));
	}

	static string Describe(EnemyBaseScript enemy)
	{
		return enemy == null ? "dead" : "at " + enemy.transform.position + " health " + enemy.health;
	}
}
