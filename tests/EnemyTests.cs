using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EnemyTests
{
	// Plays frames until done() holds, failing after the given seconds.
	static void Until(Func<bool> done, float seconds = 10f)
	{
		for (float t = 0f; !done(); t += 1f / 60f)
		{
			Assert.True(t < seconds, "timed out");
			Host.Frame();
		}
	}

	static T[] All<T>() where T : Object { return Object.FindObjectsOfType<T>(); }

	static T Named<T>(string name) where T : Component { return All<T>().Single(c => c.name == name); }

	static bool Is(Component c, string state) { return c.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state); }

	static TargetPoint[] Slots(Level level) { return level.player.GetComponentsInChildren<TargetPoint>(); }

	static Color Tint(Component c) { return c.GetComponentInChildren<MeshRenderer>().materials[0].GetColor("_Tint"); }

	static void Clips(Component c, params AnimationClip[] clips) { c.GetComponentInChildren<Animator>().runtimeAnimatorController.animationClips = clips; }

	static CloneController Clone(Level level, Vector3 at)
	{
		return Object.Instantiate(level.gameManager.cloneNoCombo, at, Quaternion.identity).GetComponent<CloneController>();
	}

	[Fact]
	public void E1_BaseAndManager()
	{
		Level level = Level.Build(Vector3.up);
		EnemyBaseScript near = Level.Enemy<EnemyBaseScript>("Near", new Vector3(0f, 1f, 3f));
		EnemyBaseScript far = Level.Enemy<EnemyBaseScript>("Far", new Vector3(0f, 1f, 20f));
		Host.Frame();
		EnemyManager manager = EnemyManager.instance;
		Assert.Equal(new[] { near, far }, manager.levelEnemies);
		Assert.Same(far, manager.GetNearestEnemy(new Vector3(0f, 1f, 15f)));

		near.TakeDamage(10);
		Assert.Equal(Color.red, Tint(near));
		Assert.Equal(near.emissionPoint.transform.position, Named<ParticleSystem>("HitSparks(Clone)").transform.position);
		AudioSource playerAudio = level.player.GetComponent<AudioSource>();
		Assert.Contains(playerAudio.clip, level.audioManager.axeHitSounds);
		Assert.True(playerAudio.isPlaying);
		Host.Run(0.2f);
		Assert.Equal(Color.white, Tint(near));
		near.Targeted();
		Assert.True(near.targetGlow.isPlaying);
		near.Untarget();
		Assert.False(near.targetGlow.isPlaying);
		Assert.Equal(near.transform.position, near.GetReferencePoint());
		near.playerReferencePoint = near.emissionPoint.transform;
		Assert.Equal(near.emissionPoint.transform.position, near.GetReferencePoint());

		// The player's slots: the free one nearest the enemy, held and released.
		EnemyTargets targets = level.player.GetComponentInChildren<EnemyTargets>();
		TargetPoint front = targets.GetClosestAvailableTarget(near);
		Assert.Equal(new Vector3(0f, 1f, 1.5f), front.transform.position);
		front.SetTarget(near);
		Assert.NotSame(front, targets.GetClosestAvailableTarget(near));
		foreach (TargetPoint slot in Slots(level)) slot.SetTarget(far);
		Assert.Null(targets.GetClosestAvailableTarget(near));
		front.ReleaseTarget();
		Assert.Same(front, targets.GetClosestAvailableTarget(near));

		manager.RemoveEnemy(far);
		Assert.Same(near, manager.GetNearestEnemy(new Vector3(0f, 1f, 15f)));
		manager.ClearAllEnemies();
		Host.Frame();
		Assert.Empty(manager.levelEnemies);
		Assert.True(near == null && far != null);
		Assert.Equal(1, level.stats.enemiesKilled);
	}

	[Fact]
	public void E2_Bee()
	{
		Level level = Level.Build(Vector3.up);
		EnemyBeeScript bee = Level.Bee(new Vector3(0f, 1f, 20f));
		NavMeshAgent agent = bee.GetComponent<NavMeshAgent>();
		AudioSource sound = bee.GetComponent<AudioSource>();
		Host.Run(0.5f);
		Assert.Equal(new Vector3(0f, 1f, 20f), bee.transform.position);
		Assert.True(sound.isPlaying && sound.loop && sound.clip == bee.idleClip);

		bee.transform.position = new Vector3(0f, 1f, 16f);
		Host.Run(0.2f);
		Assert.Equal(new Vector3(0f, 1f, 1.5f), agent.destination);
		Until(() => level.player.currentHealth < 100);
		TargetPoint slot = Slots(level).Single(t => t.enemy == bee);
		Assert.True(Vector3.Distance(slot.transform.position, bee.transform.position) <= bee.attackAcceptanceRange);
		Assert.True(Is(bee, "Hurt") && sound.clip == bee.attackClip);
		Assert.Equal(95, level.player.currentHealth);
		Host.Run(bee.attackCooldown + 0.05f);
		Assert.Equal(90, level.player.currentHealth);

		// A hit knocks it back, frees the slot and stuns it for 0.7 s; the flash ends.
		bee.GetComponentInChildren<WeakPoint>().TakeDamage(10);
		Host.Run(0.3f);
		Assert.True(bee.transform.position.z > 3f && !agent.enabled && slot.enemy == null);
		Assert.Equal(Color.white, Tint(bee));
		Host.Run(0.45f);
		Assert.True(agent.enabled);
		Until(() => slot.enemy == bee);

		bee.GetComponentInChildren<WeakPoint>().TakeDamage(40);
		Host.Frame();
		Assert.True(bee == null && slot.enemy == null);
		Assert.Empty(EnemyManager.instance.levelEnemies);
		Assert.True(Named<Rigidbody>("DeadBee(Clone)").velocity.z > 20f);
		Assert.Equal(1, level.stats.beesKilled);
	}

	[Fact]
	public void E2_BeeTakesNearestClone()
	{
		Level level = Level.Build(Vector3.up);
		Host.Frame();
		CloneController clone = Clone(level, new Vector3(0f, 1f, 40f));
		EnemyBeeScript bee = Level.Bee(new Vector3(0f, 1f, 50f));
		Host.Run(0.5f);
		Assert.True(bee.transform.position.z < 48f);
		Assert.True(Vector3.Distance(bee.GetComponent<NavMeshAgent>().destination, clone.transform.position) < 2f);
	}

	[Fact]
	public void E3_BeetleProjectileFirePit()
	{
		Level level = Level.Build(Vector3.up);
		EnemyBeetleScript beetle = Level.Beetle(new Vector3(0f, 1f, 30f));
		NavMeshAgent agent = beetle.GetComponent<NavMeshAgent>();
		AudioSource sound = beetle.GetComponent<AudioSource>();
		Host.Run(0.5f);
		Assert.Equal(new Vector3(0f, 1f, 30f), beetle.transform.position);
		Assert.Same(beetle.idleClip, sound.clip);

		// In range and facing away, it turns to within 5 degrees before it fires.
		beetle.transform.position = new Vector3(0f, 1f, 14f);
		Host.Run(0.2f);
		Assert.Null(Object.FindObjectOfType<EnemyProjectileScript>());
		Assert.Equal(new Vector3(0f, 1f, 14f), beetle.transform.position);
		Assert.True(sound.isPlaying && sound.clip == beetle.projectileLaunchClip);
		Until(() => Object.FindObjectOfType<EnemyProjectileScript>() != null);
		Assert.True(Vector3.Angle(beetle.transform.forward, Vector3.back) < 5f);
		float top = 0f;
		Until(() =>
		{
			EnemyProjectileScript shot = Object.FindObjectOfType<EnemyProjectileScript>();
			if (shot != null) top = Mathf.Max(top, shot.transform.position.y);
			return Object.FindObjectOfType<FirePitScript>() != null;
		});
		Assert.True(top > 3f);
		FirePitScript pit = Object.FindObjectOfType<FirePitScript>();
		Assert.True(Vector3.Distance(pit.transform.position, new Vector3(0f, 0.1f, 0f)) < 1f);
		Host.Frame();
		Assert.True(pit.GetComponent<AudioSource>().isPlaying);
		Assert.NotEqual(new Vector3(0f, 11f, -12f), level.cameraController.transform.position);
		Host.Run(1.05f);
		Assert.Equal(94, level.player.currentHealth);

		// Cooldown, then it follows a player out of range.
		level.player.transform.position = new Vector3(0f, 1f, -10f);
		Host.Run(3f);
		Assert.Equal(new Vector3(0f, 1f, -10f), agent.destination);
		Assert.True(beetle.transform.position.z < 13f);
		Host.Run(2f);
		Assert.True(pit == null);
	}

	[Fact]
	public void E3_BeetleRunsAwayAndDies()
	{
		Level level = Level.Build(Vector3.up);
		EnemyBeetleScript beetle = Level.Beetle(new Vector3(0f, 1f, 3f));
		NavMeshAgent agent = beetle.GetComponent<NavMeshAgent>();
		Host.Run(0.3f);
		Assert.Equal(7f, agent.speed);
		Assert.True(beetle.transform.position.z > 4f && agent.destination.z > 7f);
		Until(() => agent.speed == 3.5f);

		level.player.transform.position = beetle.transform.position + Vector3.back * 8f;
		beetle.TakeDamage(10);
		Host.Run(0.3f);
		Assert.True(!agent.enabled && beetle.transform.position.z > level.player.transform.position.z + 8.5f);
		Host.Run(0.45f);
		Assert.True(agent.enabled);
		beetle.TakeDamage(40);
		Host.Frame();
		Assert.True(beetle == null);
		Assert.True(Named<Rigidbody>("DeadBeetle(Clone)").velocity.z > 5f);
		Assert.Equal(1, level.stats.beetlesKilled);
	}

	[Fact]
	public void E4_HiveAndMiniBees()
	{
		Level level = Level.Build(new Vector3(0f, 1f, -10f));
		EnemyMiniBeeScript bug = Level.Enemy<EnemyMiniBeeScript>("MiniBee", Vector3.zero);
		bug.transform.SetParent(Host.Prefab("Prefabs").transform);
		bug.damage = 3;
		bug.deadPrefab = Level.DeadPrefab("DeadMiniBee");
		bug.lightningTrail = level.gameManager.lightningTrail;
		bug.attackClip = Level.Clip("Zap");
		bug.propellers = Level.Child(bug.gameObject, "Propellers", Vector3.up);
		bug.propellers.AddComponent<MeshRenderer>();
		EnemyHiveScript hive = Level.Enemy<EnemyHiveScript>("Hive", new Vector3(0f, 1f, 14f));
		hive.bugPrefab = bug;
		hive.maxBugs = 2;
		hive.deadPrefab = Level.DeadPrefab("DeadHive");
		Transform spawn = Level.Child(hive.gameObject, "Spawn", new Vector3(3f, 0f, -3f)).transform;
		hive.spawnPoints = new[] { spawn };
		Host.Run(1f);
		Assert.Empty(All<EnemyMiniBeeScript>());

		level.player.transform.position = Vector3.up;
		Host.Run(0.1f);
		EnemyMiniBeeScript first = hive.GetComponentInChildren<EnemyMiniBeeScript>();
		Collider body = first.GetComponent<Collider>();
		float top = 0f;
		Until(() => { top = Mathf.Max(top, first.transform.position.y); return body.enabled; });
		Assert.InRange(top, 6.8f, 7.1f);
		Assert.True(Vector3.Distance(first.transform.position, spawn.position) <= 0.1f);
		Until(() => level.player.currentHealth < 100);
		Assert.Equal(97, level.player.currentHealth);
		Assert.NotEmpty(All<LightningTrailScript>());
		Assert.Same(bug.attackClip, first.GetComponent<AudioSource>().clip);
		Assert.Contains(Slots(level), t => t.enemy == first);
		Host.Run(3f);
		Assert.Equal(2, hive.GetComponentsInChildren<EnemyMiniBeeScript>().Length);

		hive.TakeDamage(50);
		Host.Frame();
		Assert.True(hive == null && first == null);
		Assert.Empty(EnemyManager.instance.levelEnemies);
		Assert.Equal(2, All<Rigidbody>().Count(b => b.name == "DeadMiniBee(Clone)"));
		Assert.True(All<Animator>().Single(a => a.transform.root.name == "DeadHive(Clone)").GetBool("Dead"));
		Assert.Equal(1, level.stats.hivesKilled);
		Assert.Equal(2, level.stats.lightningbugsKilled);
	}

	static EnemyMosquitoScript Mosquito(Vector3 at)
	{
		EnemyMosquitoScript mosquito = Level.Enemy<EnemyMosquitoScript>("Mosquito", at);
		mosquito.deadPrefab = Level.DeadPrefab("DeadMosquito");
		mosquito.fireParticle = Level.Particle("Fire").gameObject;
		mosquito.hitOffset = 0.1f;
		Clips(mosquito, Level.Anim("idle", 1f, true), Level.Anim("run", 0.5f, true), Level.Anim("Hurt", 0.3f, false));
		return mosquito;
	}

	[Fact]
	public void E5_Mosquito()
	{
		Level level = Level.Build(new Vector3(0f, 1f, -10f));
		Transform near = new GameObject("Near").AddComponent<EnemyMosquitoEscapePoint>().transform;
		near.position = new Vector3(5f, 1f, 16f);
		Transform far = new GameObject("Far").AddComponent<EnemyMosquitoEscapePoint>().transform;
		far.position = new Vector3(30f, 1f, 30f);
		EnemyMosquitoScript runner = Mosquito(new Vector3(0f, 1f, 12f));
		EnemyMosquitoScript prey = Mosquito(new Vector3(-8f, 1f, 12f));
		prey.mosquitoGoal = far;
		Host.Run(0.5f);
		Assert.Same(near, runner.mosquitoGoal);
		Assert.Same(far, prey.mosquitoGoal);
		Assert.Equal(new Vector3(0f, 1f, 12f), runner.transform.position);

		level.player.transform.position = Vector3.up;
		Host.Run(0.2f);
		Assert.True(Is(runner, "run") && runner.GetComponent<NavMeshAgent>().destination == near.position);

		// Killed before it escapes: the player powers up, the body is thrown.
		prey.TakeDamage(50);
		Host.Frame();
		Assert.True(prey == null);
		Assert.NotNull(level.player.axeObject.transform.Find("PowerUpParticle(Clone)"));
		Assert.True(Named<Rigidbody>("DeadMosquito(Clone)").velocity.x < -5f);

		Until(() => !runner.GetComponent<NavMeshAgent>().enabled);
		Vector3 arrived = runner.transform.position;
		Assert.True(Vector3.Distance(arrived, near.position) <= 0.1f);
		Host.Run(1f);
		Assert.NotEqual(arrived, runner.transform.position);
		Until(() => runner.GetComponent<Rigidbody>().velocity.y > 50f, 1.5f);
		Assert.Same(runner.transform, Named<ParticleSystem>("Fire(Clone)").transform.parent);
		Until(() => runner == null, 0.5f);
		Assert.Null(Named<ParticleSystem>("Fire(Clone)").transform.parent);
		Assert.Empty(EnemyManager.instance.levelEnemies);
		Assert.Equal(2, level.stats.mosquitosKilled);
	}
}
