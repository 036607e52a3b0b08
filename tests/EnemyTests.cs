/*
 * Integration tests build a small level, place enemies, clones and hazards in it, and step the
 * game forward with Host.Frame, Host.Run or Until before checking positions, health, audio,
 * particles and the level's kill counters. Each test starts from Level.Build with the player at a
 * given point. The local Mosquito, Scorpion and Spider builders wire the extra fields and
 * animation clips those enemy types read. The shared EnemyManager.instance and
 * CloneManager.instance are checked only after at least one frame has run. Anything passed to
 * Object.Destroy or cleared by a manager is checked for null only after a further frame.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static Helpers;

public class EnemyTests
{
	// Plays frames until done() holds, failing after the given seconds.
	static void Until(Func<bool> done, float seconds = 10f)
	{
		// Each pass counts one Host.Frame as 1/60 s, so the default 10 s allows about 600 frames.
		// done() is checked before any frame runs, so a condition that already holds returns at
		// once without advancing time.
		for (float t = 0f; !done(); t += 1f / 60f)
		{
			Assert.True(t < seconds, "timed out");
			Host.Frame();
		}
	}

	/// <summary>
	/// Every test that searches the scene goes through this, including Named, which adds a filter
	/// on top.
	/// </summary>
	static T[] All<T>() where T : Object { return Object.FindObjectsOfType<T>(); }

	/// <summary>
	/// Single throws when there are zero matches or more than one, so each call also asserts that
	/// exactly one object has that name, such as one "HitSparks(Clone)".
	/// </summary>
	static T Named<T>(string name) where T : Component { return All<T>().Single(c => c.name == name); }

	/// <summary>
	/// Returns every TargetPoint under the player. The tests hold or free all of them at once to
	/// fill or empty the player's attack slots.
	/// </summary>
	static TargetPoint[] Slots(Level level) { return level.player.GetComponentsInChildren<TargetPoint>(); }

	/// <summary>
	/// Reads the "_Tint" colour of the first material on the first MeshRenderer under c. This is
	/// how the tests see the hit flash turn red and back to white.
	/// </summary>
	static Color Tint(Component c) { return c.GetComponentInChildren<MeshRenderer>().materials[0].GetColor("_Tint"); }

	/// <summary>
	/// Hands the clips built by Level.Anim to the first Animator under c, so the state names the
	/// tests poll with Is have clips behind them.
	/// </summary>
	static void Clips(Component c, params AnimationClip[] clips) { c.GetComponentInChildren<Animator>().runtimeAnimatorController.animationClips = clips; }

	/// <summary>
	/// Covers the base enemy and the manager together: registration order, nearest lookup, hit
	/// feedback, the target glow, the reference point, the player's slots, removal and clearing.
	/// </summary>
	[Fact]
	public void E1_BaseAndManager()
	{
		Level level = Level.Build(Vector3.up);
		EnemyBaseScript near = Level.Enemy<EnemyBaseScript>("Near", new Vector3(0f, 1f, 3f));
		EnemyBaseScript far = Level.Enemy<EnemyBaseScript>("Far", new Vector3(0f, 1f, 20f));
		// The frame lets both enemies register with the manager, and levelEnemies keeps creation
		// order.
		Host.Frame();
		EnemyManager manager = EnemyManager.instance;
		Assert.Equal(new[] { near, far }, manager.levelEnemies);
		// From (0,1,15), far at z = 20 is 5 away and near at z = 3 is 12 away, so far is returned.
		Assert.Same(far, manager.GetNearestEnemy(new Vector3(0f, 1f, 15f)));

		near.TakeDamage(10);
		Assert.Equal(Color.red, Tint(near));
		Assert.Equal(near.emissionPoint.transform.position, Named<ParticleSystem>("HitSparks(Clone)").transform.position);
		AudioSource playerAudio = level.player.GetComponent<AudioSource>();
		Assert.Contains(playerAudio.clip, level.audioManager.axeHitSounds);
		Assert.True(playerAudio.isPlaying);
		// After 0.2 s the red flash set by TakeDamage has faded back to white.
		Host.Run(0.2f);
		Assert.Equal(Color.white, Tint(near));
		// A swing takes near and plays its glow; a later pick of far stops it, glow and all.
		level.player.LightAttack();
		Assert.True(near.targetGlow.isPlaying);
		// Near now sits about 2.24 from the player at the origin and far sits 2.0 away, so the
		// next swing picks far.
		near.transform.position = new Vector3(1f, 1f, 2f);
		far.transform.position = new Vector3(0f, 1f, 2f);
		level.player.LightAttack();
		Assert.True(far.targetGlow.isPlaying && !near.targetGlow.IsAlive());
		// With no playerReferencePoint set, the reference point is the enemy's own position. Once
		// one is assigned, that transform's position is used.
		Assert.Equal(near.transform.position, near.GetReferencePoint());
		near.playerReferencePoint = near.emissionPoint.transform;
		Assert.Equal(near.emissionPoint.transform.position, near.GetReferencePoint());

		// The player's slots: the free one nearest the enemy, held and released.
		EnemyTargets targets = level.player.GetComponentInChildren<EnemyTargets>();
		TargetPoint front = targets.GetClosestAvailableTarget(near);
		// The free slot nearest near, which stands at (1,1,2), is the one 1.5 in front of the
		// player.
		Assert.Equal(new Vector3(0f, 1f, 1.5f), front.transform.position);
		front.SetTarget(near);
		// A held slot is skipped, so some other slot comes back.
		Assert.NotSame(front, targets.GetClosestAvailableTarget(near));
		foreach (TargetPoint slot in Slots(level)) slot.SetTarget(far);
		// With every slot held, the lookup returns null rather than a held slot.
		Assert.Null(targets.GetClosestAvailableTarget(near));
		front.ReleaseTarget();
		Assert.Same(front, targets.GetClosestAvailableTarget(near));

		// With far unregistered, near is the only candidate, even though far is still the closer
		// one to (0,1,15).
		manager.RemoveEnemy(far);
		Assert.Same(near, manager.GetNearestEnemy(new Vector3(0f, 1f, 15f)));
		manager.ClearAllEnemies();
		// Only near was still registered, so only it is destroyed and counted; far, removed
		// earlier, survives. enemiesKilled ends at 1.
		Host.Frame();
		Assert.Empty(manager.levelEnemies);
		Assert.True(near == null && far != null);
		Assert.Equal(1, level.stats.enemiesKilled);
	}

	/// <summary>
	/// Covers the bee from idle through slot waiting, attack, knockback and stun to death.
	/// </summary>
	[Fact]
	public void E2_Bee()
	{
		Level level = Level.Build(Vector3.up);
		EnemyBeeScript bee = Level.Bee(new Vector3(0f, 1f, 20f));
		NavMeshAgent agent = bee.GetComponent<NavMeshAgent>();
		AudioSource sound = bee.GetComponent<AudioSource>();
		// At 19 from the player the bee neither moves nor changes sound; it keeps looping its idle
		// clip.
		Host.Run(0.5f);
		Assert.Equal(new Vector3(0f, 1f, 20f), bee.transform.position);
		Assert.True(sound.isPlaying && sound.loop && sound.clip == bee.idleClip);

		// With every slot held it stays 5 away; a freed slot is taken.
		foreach (TargetPoint t in Slots(level)) t.SetTarget(bee);
		// Moved to 16 with all slots held, it closes in and then waits at z = 5.
		bee.transform.position = new Vector3(0f, 1f, 16f);
		Host.Run(2.5f);
		Assert.Equal(new Vector3(0f, 1f, 5f), bee.transform.position);
		foreach (TargetPoint t in Slots(level)) t.ReleaseTarget();
		Host.Run(0.2f);
		// Once the slots are freed, its agent heads for the front slot at (0,1,1.5).
		Assert.Equal(new Vector3(0f, 1f, 1.5f), agent.destination);
		Until(() => level.player.currentHealth < 100);
		TargetPoint slot = Slots(level).Single(t => t.enemy == bee);
		Assert.True(Vector3.Distance(slot.transform.position, bee.transform.position) <= bee.attackAcceptanceRange);
		Assert.True(Is(bee, "Hurt") && sound.clip == bee.attackClip);
		// One hit costs the player 5. A second one lands after attackCooldown plus 0.05 s, giving
		// 90.
		Assert.Equal(95, level.player.currentHealth);
		Host.Run(bee.attackCooldown + 0.05f);
		Assert.Equal(90, level.player.currentHealth);

		// A hit knocks it back, frees the slot and stuns it for 0.7 s; the flash ends.
		bee.GetComponentInChildren<WeakPoint>().TakeDamage(10);
		// 0.3 s after the hit it has been pushed past z = 3, its agent is off, its slot has been
		// released, and the tint is back to white.
		Host.Run(0.3f);
		Assert.True(bee.transform.position.z > 3f && !agent.enabled && slot.enemy == null);
		Assert.Equal(Color.white, Tint(bee));
		// At 0.3 + 0.45 = 0.75 s, past the 0.7 s stun, the agent is back on. The bee then reclaims
		// the same slot.
		Host.Run(0.45f);
		Assert.True(agent.enabled);
		Until(() => slot.enemy == bee);

		// 40 more damage kills it. On the next frame the bee is gone, its slot is freed and the
		// manager list is empty.
		bee.GetComponentInChildren<WeakPoint>().TakeDamage(40);
		Host.Frame();
		Assert.True(bee == null && slot.enemy == null);
		Assert.Empty(EnemyManager.instance.levelEnemies);
		// The dead body is thrown along +z, away from the player, faster than 20.
		Assert.True(Named<Rigidbody>("DeadBee(Clone)").velocity.z > 20f);
		Assert.Equal(1, level.stats.beesKilled);
	}

	/// <summary>
	/// The bee targets the nearest of the player and the clones. The clone at z = 40 is 10 from the
	/// bee, against 50 for the player.
	/// </summary>
	[Fact]
	public void E2_BeeTakesNearestClone()
	{
		Level level = Level.Build(Vector3.up);
		Host.Frame();
		CloneController clone = Clone(new Vector3(0f, 1f, 40f));
		EnemyBeeScript bee = Level.Bee(new Vector3(0f, 1f, 50f));
		Host.Run(0.5f);
		// Within 0.5 s it has moved toward z = 40, and its agent's destination lies within 2 of
		// the clone.
		Assert.True(bee.transform.position.z < 48f);
		Assert.True(Vector3.Distance(bee.GetComponent<NavMeshAgent>().destination, clone.transform.position) < 2f);
	}

	/// <summary>
	/// Covers the beetle's projectile attack, the fire pit it leaves, its cooldown and follow, and
	/// a shot at a raised target.
	/// </summary>
	[Fact]
	public void E3_BeetleProjectileFirePit()
	{
		Level level = Level.Build(Vector3.up);
		EnemyBeetleScript beetle = Level.Beetle(new Vector3(0f, 1f, 30f));
		NavMeshAgent agent = beetle.GetComponent<NavMeshAgent>();
		AudioSource sound = beetle.GetComponent<AudioSource>();
		// At 30 from the player it stays put with the idle clip set.
		Host.Run(0.5f);
		Assert.Equal(new Vector3(0f, 1f, 30f), beetle.transform.position);
		Assert.Same(beetle.idleClip, sound.clip);

		// In range and facing away, it turns to within 5 degrees before it fires.
		beetle.transform.position = new Vector3(0f, 1f, 14f);
		// Within 0.2 s of coming into range it has not moved and no shot exists yet, but the
		// launch clip is already playing.
		Host.Run(0.2f);
		Assert.Null(Object.FindObjectOfType<EnemyProjectileScript>());
		Assert.Equal(new Vector3(0f, 1f, 14f), beetle.transform.position);
		Assert.True(sound.isPlaying && sound.clip == beetle.projectileLaunchClip);
		Until(() => Object.FindObjectOfType<EnemyProjectileScript>() != null);
		Assert.True(Vector3.Angle(beetle.transform.forward, Vector3.back) < 5f);
		// top records the highest point the shot reaches before the pit appears. Being above 3
		// shows the shot travels in an arc.
		float top = 0f;
		Until(() =>
		{
			EnemyProjectileScript shot = Object.FindObjectOfType<EnemyProjectileScript>();
			if (shot != null) top = Mathf.Max(top, shot.transform.position.y);
			return Object.FindObjectOfType<FirePitScript>() != null;
		});
		Assert.True(top > 3f);
		FirePitScript pit = Object.FindObjectOfType<FirePitScript>();
		// The pit lands near the player's feet at (0,0.1,0).
		Assert.True(Vector3.Distance(pit.transform.position, new Vector3(0f, 0.1f, 0f)) < 1f);
		Host.Frame();
		Assert.True(pit.GetComponent<AudioSource>().isPlaying);
		// The camera has left (0,11,-12), the position C1 finds it in during clone attacks.
		Assert.NotEqual(new Vector3(0f, 11f, -12f), level.cameraController.transform.position);
		Host.Run(1.05f);
		Assert.Equal(94, level.player.currentHealth);
		// A destroyed entry before the player in the pit is dropped; the player still takes that tick.
		CloneController clone = Clone(new Vector3(1f, 1f, 0f));
		level.player.transform.position = new Vector3(0f, 1f, -10f);
		Host.Frame();
		level.player.transform.position = Vector3.up;
		Host.Frame();
		// The destroyed clone leaves a dead entry ahead of the player's. The player still loses 2
		// more, going from 94 to 92.
		Object.Destroy(clone.gameObject);
		Host.Run(0.45f);
		Assert.Equal(92, level.player.currentHealth);

		// Cooldown, then it follows a player out of range.
		level.player.transform.position = new Vector3(0f, 1f, -10f);
		Host.Run(3f);
		// After its cooldown the beetle sets its destination to the player's new spot and moves
		// past z = 13 toward it.
		Assert.Equal(new Vector3(0f, 1f, -10f), agent.destination);
		Assert.True(beetle.transform.position.z < 13f);
		Host.Run(2f);
		// By now the pit has expired and been destroyed.
		Assert.True(pit == null);

		// A player on a rise above it is shot all the same.
		Level.Ground(new Vector3(0f, 1f, 0f), new Vector3(4f, 4f, 4f));
		// The player now stands on top of a box 4 high centred on the origin.
		level.player.transform.position = new Vector3(0f, 4f, 0f);
		Until(() => Object.FindObjectOfType<EnemyProjectileScript>() != null);
	}

	/// <summary>
	/// A beetle too close to the player flees at speed 7 and returns to 3.5 once clear. It also
	/// holds still at the level edge, and is knocked back and then killed.
	/// </summary>
	[Fact]
	public void E3_BeetleRunsAwayAndDies()
	{
		Level level = Level.Build(Vector3.up);
		EnemyBeetleScript beetle = Level.Beetle(new Vector3(0f, 1f, 3f));
		NavMeshAgent agent = beetle.GetComponent<NavMeshAgent>();
		Host.Run(0.3f);
		Assert.Equal(7f, agent.speed);
		// Starting 3 from the player, within 0.3 s it is past z = 4 and heading beyond z = 7.
		Assert.True(beetle.transform.position.z > 4f && agent.destination.z > 7f);
		Until(() => agent.speed == 3.5f);

		// At the level's edge, with no point behind it, it stays where it is.
		beetle.transform.position = new Vector3(0f, 1f, 99f);
		level.player.transform.position = new Vector3(0f, 1f, 96f);
		Host.Run(1f);
		// With the player at z = 96 and the beetle at 99, near the edge, it stays above z = 98.9.
		Assert.True(beetle.transform.position.z > 98.9f);

		level.player.transform.position = beetle.transform.position + Vector3.back * 8f;
		beetle.TakeDamage(10);
		Host.Run(0.3f);
		// The knockback carries it more than 8.5 past the player, who stood 8 behind it. The agent
		// is off until the 0.7 s stun ends.
		Assert.True(!agent.enabled && beetle.transform.position.z > level.player.transform.position.z + 8.5f);
		Host.Run(0.45f);
		Assert.True(agent.enabled);
		beetle.TakeDamage(40);
		Host.Frame();
		Assert.True(beetle == null);
		// The dead body flies along +z faster than 5.
		Assert.True(Named<Rigidbody>("DeadBeetle(Clone)").velocity.z > 5f);
		Assert.Equal(1, level.stats.beetlesKilled);
	}

	/// <summary>
	/// A hive spawns mini-bees up to maxBugs, and replaces them when they die. Killing the hive
	/// also kills its bugs.
	/// </summary>
	[Fact]
	public void E4_HiveAndMiniBees()
	{
		Level level = Level.Build(new Vector3(0f, 1f, -10f));
		// The template bug is parented under the "Prefabs" object and given its damage, dead body,
		// trail, clip and propellers, for the hive to copy.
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
		// Spawned bugs land on this point, 3 to the side of the hive and 3 toward the player.
		Transform spawn = Level.Child(hive.gameObject, "Spawn", new Vector3(3f, 0f, -3f)).transform;
		hive.spawnPoints = new[] { spawn };
		Host.Run(1f);
		// With the player at z = -10, 24 from the hive, nothing spawns in a full second.
		Assert.Empty(All<EnemyMiniBeeScript>());

		level.player.transform.position = Vector3.up;
		Host.Run(0.1f);
		EnemyMiniBeeScript first = hive.GetComponentInChildren<EnemyMiniBeeScript>();
		Collider body = first.GetComponent<Collider>();
		float top = 0f;
		// While its collider is off, the bug's peak height is recorded. It arcs up to about 7 and
		// becomes solid within 0.1 of the spawn point.
		Until(() => { top = Mathf.Max(top, first.transform.position.y); return body.enabled; });
		Assert.InRange(top, 6.8f, 7.1f);
		Assert.True(Vector3.Distance(first.transform.position, spawn.position) <= 0.1f);
		Until(() => level.player.currentHealth < 100);
		// Its hit costs bug.damage, so health goes from 100 to 97, and a lightning trail is
		// created.
		Assert.Equal(97, level.player.currentHealth);
		Assert.NotEmpty(All<LightningTrailScript>());
		Assert.Same(bug.attackClip, first.GetComponent<AudioSource>().clip);
		Assert.Contains(Slots(level), t => t.enemy == first);
		Host.Run(3f);
		// After 3 s the hive has reached its maxBugs of 2 children.
		Assert.Equal(2, hive.GetComponentsInChildren<EnemyMiniBeeScript>().Length);

		first.TakeDamage(10);
		Host.Run(0.3f);
		Assert.False(first.GetComponent<NavMeshAgent>().enabled);
		Assert.DoesNotContain(Slots(level), t => t.enemy == first);
		Host.Run(0.45f);
		Assert.True(first.GetComponent<NavMeshAgent>().enabled);
		first.TakeDamage(40);
		Host.Frame();
		Assert.True(first == null);
		Assert.Equal(1, level.stats.lightningbugsKilled);
		Host.Run(0.1f);
		// Within 0.1 s of the first bug's death, a replacement brings the hive back to 2.
		Assert.Equal(2, hive.GetComponentsInChildren<EnemyMiniBeeScript>().Length);
		hive.TakeDamage(50);
		Host.Frame();
		Assert.True(hive == null);
		Assert.Empty(EnemyManager.instance.levelEnemies);
		// Three dead bug bodies exist: the one killed earlier plus the two children that died with
		// the hive. lightningbugsKilled ends at 3.
		Assert.Equal(3, All<Rigidbody>().Count(b => b.name == "DeadMiniBee(Clone)"));
		Assert.True(All<Animator>().Single(a => a.transform.root.name == "DeadHive(Clone)").GetBool("Dead"));
		Assert.Equal(1, level.stats.hivesKilled);
		Assert.Equal(3, level.stats.lightningbugsKilled);
	}

	/// <summary>
	/// Builds a mosquito with its dead body, fire particle and idle, run and Hurt clips.
	/// </summary>
	static EnemyMosquitoScript Mosquito(Vector3 at)
	{
		EnemyMosquitoScript mosquito = Level.Enemy<EnemyMosquitoScript>("Mosquito", at);
		mosquito.deadPrefab = Level.DeadPrefab("DeadMosquito");
		mosquito.fireParticle = Level.Particle("Fire").gameObject;
		Clips(mosquito, Level.Anim("idle", 1f, true), Level.Anim("run", 0.5f, true), Level.Anim("Hurt", 0.3f, false));
		return mosquito;
	}

	[Fact]
	public void E5_Mosquito()
	{
		Level level = Level.Build(new Vector3(0f, 1f, -10f));
		// Escape points stand at (5,1,16) and (30,1,30). Runner at (0,1,12) has near as its
		// closest, while prey and halting are given far in advance.
		Transform near = new GameObject("Near").AddComponent<EnemyMosquitoEscapePoint>().transform;
		near.position = new Vector3(5f, 1f, 16f);
		Transform far = new GameObject("Far").AddComponent<EnemyMosquitoEscapePoint>().transform;
		far.position = new Vector3(30f, 1f, 30f);
		EnemyMosquitoScript runner = Mosquito(new Vector3(0f, 1f, 12f));
		EnemyMosquitoScript prey = Mosquito(new Vector3(-8f, 1f, 12f));
		prey.mosquitoGoal = far;
		// An agent that halts short of the goal still counts as there.
		EnemyMosquitoScript halting = Mosquito(new Vector3(8f, 1f, 12f));
		halting.mosquitoGoal = far;
		halting.GetComponent<NavMeshAgent>().stoppingDistance = 1f;
		// With the player at z = -10 no mosquito moves, but runner has already chosen near as its
		// goal.
		Host.Run(0.5f);
		Assert.Same(near, runner.mosquitoGoal);
		Assert.Same(far, prey.mosquitoGoal);
		Assert.Equal(new Vector3(0f, 1f, 12f), runner.transform.position);

		level.player.transform.position = Vector3.up;
		Host.Run(0.2f);
		// Once the player is at the origin, runner plays "run" with its destination set to near.
		Assert.True(Is(runner, "run") && runner.GetComponent<NavMeshAgent>().destination == near.position);

		// Killed before it escapes: the player powers up, the body is thrown.
		prey.TakeDamage(50);
		Host.Frame();
		Assert.True(prey == null);
		Assert.NotNull(level.player.axeObject.transform.Find("PowerUpParticle(Clone)"));
		// Prey stood at x = -8, left of the player, so its body is thrown toward -x faster than 5.
		Assert.True(Named<Rigidbody>("DeadMosquito(Clone)").velocity.x < -5f);

		// On arrival, within 0.1 of near, its agent is switched off.
		Until(() => !runner.GetComponent<NavMeshAgent>().enabled);
		Vector3 arrived = runner.transform.position;
		Assert.True(Vector3.Distance(arrived, near.position) <= 0.1f);
		Host.Run(1f);
		Assert.NotEqual(arrived, runner.transform.position);
		// After landing at the point it rises. Within 1.5 s its upward speed passes 50, with the
		// fire particle attached to it.
		Until(() => runner.GetComponent<Rigidbody>().velocity.y > 50f, 1.5f);
		Assert.Same(runner.transform, Named<ParticleSystem>("Fire(Clone)").transform.parent);
		Until(() => runner == null, 0.5f);
		// When it is destroyed, the fire particle is detached and left in the scene.
		Assert.Null(Named<ParticleSystem>("Fire(Clone)").transform.parent);
		Until(() => halting == null);
		Assert.Empty(EnemyManager.instance.levelEnemies);
		// The total is 3: prey was killed by the player and the other two escaped, so escapes also
		// count as kills.
		Assert.Equal(3, level.stats.mosquitosKilled);
	}

	/// <summary>
	/// Gives owner one new child carrying a ParticleSystem, returned as a one-element array for the
	/// scorpion and spider particle sets.
	/// </summary>
	static ParticleSystem[] Set(GameObject owner, string name) { return new[] { Level.Child(owner, name, Vector3.zero).AddComponent<ParticleSystem>() }; }

	/// <summary>
	/// Builds a scorpion with 500 health, a claw 5 up and 2 ahead, a trigger grab box 1.5 ahead,
	/// and particle sets. Its grab and ground-pound clips carry animation events.
	/// </summary>
	static EnemyScorpionScript Scorpion(Vector3 at)
	{
		EnemyScorpionScript scorpion = Level.Enemy<EnemyScorpionScript>("Scorpion", at);
		scorpion.health = 500;
		scorpion.deadPrefab = Level.DeadPrefab("DeadScorpion");
		scorpion.groundPoundParticle = Level.Particle("Pound").gameObject;
		scorpion.grabClip = Level.Clip("Grab");
		scorpion.groundPoundClip = Level.Clip("Pound");
		scorpion.basicParticles = Set(scorpion.gameObject, "Basic");
		scorpion.hurtParticles = Set(scorpion.gameObject, "Hurt");
		scorpion.darkSmokeParticles = Set(scorpion.gameObject, "Smoke");
		scorpion.fireHurtParticles = Set(scorpion.gameObject, "Fire");
		scorpion.claw = Level.Child(scorpion.gameObject, "Claw", new Vector3(0f, 5f, 2f));
		BoxCollider box = Level.Child(scorpion.gameObject, "GrabBox", new Vector3(0f, 0f, 1.5f)).AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(2f, 2f, 2f);
		box.gameObject.AddComponent<EnemyScorpionTriggerBox>();
		// Grab raises its events at 0.3 s and 0.8 s. GroundPound raises its event at 0.2 s.
		Clips(scorpion, Level.Anim("Idle", 1f, true), Level.Anim("Run", 1f, true),
			Level.Anim("Grab", 1f, false, Level.Event(0.3f, "BeginGrab"), Level.Event(0.8f, "EndGrab")),
			Level.Anim("GroundPound", 0.5f, false, Level.Event(0.2f, "GroundPount")));
		scorpion.GetComponentInChildren<Animator>().gameObject.AddComponent<EnemyScorpionAnimatorWrapper>();
		return scorpion;
	}

	/// <summary>
	/// The scorpion closes in, grabs the player by the claw, throws them, and then resumes the
	/// chase.
	/// </summary>
	[Fact]
	public void E6_ScorpionGrab()
	{
		Level level = Level.Build(Vector3.up);
		EnemyScorpionScript scorpion = Scorpion(new Vector3(0f, 1f, 30f));
		scorpion.throwForce = 500;
		NavMeshAgent agent = scorpion.GetComponent<NavMeshAgent>();
		Host.Run(0.5f);
		Assert.Equal(new Vector3(0f, 1f, 30f), scorpion.transform.position);

		scorpion.transform.position = new Vector3(0f, 1f, 16f);
		Host.Run(0.5f);
		// Moved to 16, it runs with the player at (0,1,0) as its destination.
		Assert.True(Is(scorpion, "Run") && agent.destination == Vector3.up && scorpion.transform.position.z < 16f);
		Until(() => Is(scorpion, "Grab"));
		Vector3 stopped = scorpion.transform.position;
		Collider body = level.player.GetComponent<Collider>();
		Until(() => !body.enabled);
		Assert.Same(scorpion.grabClip, scorpion.GetComponent<AudioSource>().clip);
		Host.Frame();
		// While grabbed, the player's collider is off and they hang 1.5 below the claw.
		Assert.Equal(scorpion.claw.transform.position + Vector3.down * 1.5f, level.player.transform.position);
		Until(() => level.player.currentHealth < 100);
		// The grab costs 10, and then the throw sends the player upward and toward -z.
		Assert.Equal(90, level.player.currentHealth);
		Vector3 thrown = level.player.GetComponent<Rigidbody>().velocity;
		Assert.True(thrown.y > 0f && thrown.z < -5f);
		// Thrown clear of the grab box: airborne in FlyingState moving forward and up, then on the ground Landing and Idle.
		Host.Run(0.3f);
		Vector3 flying = level.player.GetComponent<Rigidbody>().velocity;
		Assert.True(CurrentState(level.player) == "FlyingState" && Is(level.player, "Flying") && level.player.transform.position.y > 5f && flying.y > 0f && flying.z < -5f);
		Host.Run(1.6f);
		Assert.True(Is(level.player, "Landing") && CurrentState(level.player) == "IdleState" && level.player.transform.position.y < 1.01f);
		Assert.True(body.enabled);
		// The scorpion has not moved from where the grab began, and 0.3 s later it is running
		// again.
		Assert.Equal(stopped, scorpion.transform.position);
		Host.Run(0.3f);
		Assert.True(Is(scorpion, "Run") && scorpion.transform.position.z < stopped.z);
	}

	/// <summary>
	/// A scorpion that stops short of the player pounds the ground, hitting the player and both
	/// clones. Damage steps its particle sets down until it dies.
	/// </summary>
	[Fact]
	public void E6_ScorpionGroundPoundAndDeath()
	{
		Level level = Level.Build(Vector3.up);
		Host.Frame();
		// The clones flank the player at x = ±1.5, inside the pound's reach.
		CloneController[] clones = { Clone(new Vector3(1.5f, 1f, 0f)), Clone(new Vector3(-1.5f, 1f, 0f)) };
		EnemyScorpionScript scorpion = Scorpion(new Vector3(0f, 1f, 16f));
		Until(() => Is(scorpion, "Idle"));
		Vector3 stopped = scorpion.transform.position;
		Assert.True(stopped.z > 4f);
		Until(() => level.player.currentHealth < 100);
		Assert.Equal(stopped, scorpion.transform.position);
		Assert.True(Is(scorpion, "GroundPound") && scorpion.GetComponent<AudioSource>().clip == scorpion.groundPoundClip);
		// The pound costs 10 to each of the three targets.
		Assert.Equal(new[] { 90, 90, 90 }, new[] { level.player.currentHealth, clones[0].currentHealth, clones[1].currentHealth });
		Assert.NotNull(Named<ParticleSystem>("Pound(Clone)"));

		// The particle sets follow the health thresholds; at 0 a dead prefab plays Death.
		ParticleSystem basic = scorpion.basicParticles[0], hurt = scorpion.hurtParticles[0], smoke = scorpion.darkSmokeParticles[0], fire = scorpion.fireHurtParticles[0];
		// Health goes 500, 400, 300, 200: basic gives way to hurt, then dark smoke, then fire.
		// Only one set emits at a time.
		scorpion.TakeDamage(100);
		Assert.True(!basic.enableEmission && hurt.enableEmission && !smoke.enableEmission);
		scorpion.TakeDamage(100);
		Assert.True(!hurt.enableEmission && smoke.enableEmission && !fire.enableEmission);
		scorpion.TakeDamage(100);
		Assert.True(!smoke.enableEmission && fire.enableEmission);
		// 200 more damage takes it from 200 to 0.
		scorpion.TakeDamage(200);
		Host.Frame();
		Assert.True(scorpion == null);
		Assert.True(Is(Named<Rigidbody>("DeadScorpion(Clone)"), "Death"));
		Assert.Equal(1, level.stats.scorpionsKilled);
		Assert.Empty(EnemyManager.instance.levelEnemies);
	}

	/// <summary>
	/// Builds a spider with 100 health, 20 sting damage, armor lost at 60 and blades lost at 30.
	/// Its lunge accelerates at 40, and its detachable parts hang under its own object.
	/// </summary>
	static EnemySpiderScript Spider(Vector3 at)
	{
		EnemySpiderScript spider = Level.Enemy<EnemySpiderScript>("Spider", at);
		spider.health = 100;
		spider.damage = 20;
		spider.loseArmorThreshold = 60f;
		spider.loseBladesThreshold = 30f;
		spider.attackAccel = 40f;
		spider.turnTime = 0.5f;
		spider.cooldownTime = 1f;
		spider.chargeClip = Level.Clip("Charge");
		spider.bombClip = Level.Clip("Bomb");
		spider.explosionClip = Level.Clip("Boom", 2f);
		spider.explosion = Level.Particle("Explosion").gameObject;
		ParticleSystem dust = Set(spider.gameObject, "Dust")[0];
		spider.dustParticles = new[] { dust };
		spider.rightArmor = Part(spider.gameObject, "RightArmor", Vector3.right);
		spider.leftArmor = Part(spider.gameObject, "LeftArmor", Vector3.left);
		spider.blades = Part(spider.gameObject, "Blades", Vector3.forward);
		spider.damageCollider = Part(spider.gameObject, "Sting", Vector3.zero).GetComponent<Collider>();
		spider.damageCollider.gameObject.AddComponent<DamagePoint>();
		spider.bladeHolder = Part(spider.gameObject, "BladeHolder", Vector3.forward * 0.5f);
		return spider;
	}

	/// <summary>
	/// The spider walks in, turns and charges a lunge, then stings. It sheds armor and blades as
	/// damage falls, and finally explodes as a bomb.
	/// </summary>
	[Fact]
	public void E7_Spider()
	{
		Level level = Level.Build(Vector3.up);
		EnemySpiderScript spider = Spider(new Vector3(0f, 1f, 30f));
		ParticleSystem dust = spider.dustParticles[0];
		NavMeshAgent agent = spider.GetComponent<NavMeshAgent>();
		AudioSource sound = spider.GetComponent<AudioSource>();
		Animator animator = spider.GetComponentInChildren<Animator>();
		int enemies = LayerMask.NameToLayer("Enemies"), players = LayerMask.NameToLayer("Player"), trash = LayerMask.NameToLayer("Trash");
		Host.Run(0.5f);
		// At 30 away it is idle, with the agent off and no dust.
		Assert.True(spider.transform.position.z == 30f && !agent.enabled && !dust.enableEmission);

		spider.transform.position = new Vector3(0f, 1f, 16f);
		Host.Run(0.3f);
		Assert.True(agent.enabled && spider.transform.position.z < 16f);
		Until(() => !agent.enabled);
		// It walks in and stops between z = 9.9 and 10, then starts the Turn Lift state with dust.
		Assert.InRange(spider.transform.position.z, 9.9f, 10f);
		Assert.True(dust.enableEmission && Is(spider, "Turn Lift"));
		Until(() => sound.clip == spider.chargeClip);
		Host.Run(0.3f);
		// While charging, its animator runs faster than 3 but the body has not moved.
		Assert.True(animator.speed > 3f && spider.transform.position.z > 9.9f);
		Until(() => spider.gameObject.layer == players);
		// During the lunge the body is on the Player layer while the sting stays on Enemies and
		// the weak point on Weakpoint.
		Assert.True(spider.damageCollider.gameObject.layer == enemies && spider.GetComponentInChildren<WeakPoint>().gameObject.layer == LayerMask.NameToLayer("Weakpoint"));
		Until(() => level.player.currentHealth < 100, 2f);
		// The sting costs its damage of 20, leaving 80. The lunge moves toward -z faster than 10.
		Assert.Equal(80, level.player.currentHealth);
		Assert.True(spider.GetComponent<Rigidbody>().velocity.z < -10f);
		Until(() => spider.gameObject.layer == enemies);
		Until(() => agent.enabled, 1.5f);

		// Armor falls off at loseArmorThreshold; blades at loseBladesThreshold, and the bomb starts.
		spider.TakeDamage(45);
		Rigidbody plate = spider.rightArmor.GetComponent<Rigidbody>();
		Assert.True(plate.transform.parent == null && spider.rightArmor.layer == trash && !plate.isKinematic && plate.velocity.y > 5f);
		Assert.True(spider.leftArmor.transform.parent == null && spider.leftArmor.layer == trash);
		Assert.True(spider.blades.transform.parent != null);
		// 55 - 30 = 25 is below 30, so the blades and their holder come off, and a looping bomb
		// clip starts.
		spider.TakeDamage(30);
		Assert.True(spider.blades.transform.parent == null && spider.blades.layer == trash && spider.bladeHolder.transform.parent == null);
		Assert.True(sound.isPlaying && sound.loop && sound.clip == spider.bombClip);
		// Just before bombLifetime it is still alive and has closed to within 2 of the player. The
		// explosion then costs bombDamage.
		Host.Run(spider.bombLifetime - 0.2f);
		Assert.True(spider != null && agent.enabled);
		Assert.True(Vector3.Distance(spider.transform.position, level.player.transform.position) < 2f);
		int health = level.player.currentHealth;
		Until(() => spider == null, 2f);
		Assert.Equal(health - spider.bombDamage, level.player.currentHealth);
		Assert.NotNull(Named<ParticleSystem>("Explosion(Clone)"));
		// The explosion sound plays on Unity's temporary "One shot audio" object.
		Assert.Same(spider.explosionClip, Named<AudioSource>("One shot audio").clip);
		Assert.Equal(1, level.stats.spidersKilled);
		Assert.Empty(EnemyManager.instance.levelEnemies);
	}

	/// <summary>
	/// With speedMultiplier 2, losing the armor doubles the lunge acceleration, and this happens
	/// only once.
	/// </summary>
	[Fact]
	public void E7_LosingArmorSpeedsUpTheLunge()
	{
		Level.Build(Vector3.up);
		EnemySpiderScript spider = Spider(new Vector3(0f, 1f, 12f));
		spider.speedMultiplier = 2f;
		Host.Frame();
		// A second hit below loseArmorThreshold neither speeds it up again nor pushes the armor again.
		spider.TakeDamage(45);
		spider.TakeDamage(5);
		// The 5 extra damage keeps it below 60, yet the plate's upward speed stays under 7, so the
		// push was not applied twice.
		Assert.True(spider.rightArmor.GetComponent<Rigidbody>().velocity.y < 7f);
		Until(() => spider.gameObject.layer == LayerMask.NameToLayer("Player"));
		Host.Run(0.25f);
		// 0.25 s into the lunge at 40 × 2 = 80 per second squared, the speed should be near 20.
		// The allowed range is 18.4 to 21.6.
		Assert.InRange(spider.GetComponent<Rigidbody>().velocity.magnitude, 2f * 40f * 0.23f, 2f * 40f * 0.27f);
	}

	/// <summary>
	/// A log and a breakable piece of wood each die after two hits. DamagePoint is checked both on
	/// an enemy and alone.
	/// </summary>
	[Fact]
	public void E8_BreakablesAndHazards()
	{
		Level level = Level.Build(Vector3.up);
		FallenLogScript log = Level.Enemy<FallenLogScript>("FallenLog", new Vector3(0f, 1f, 5f));
		log.health = 20;
		log.axeHits = new[] { Level.Clip("Chop1"), Level.Clip("Chop2") };
		log.emissionPoints = new[] { Level.Child(log.gameObject, "End1", Vector3.left * 2f).transform, Level.Child(log.gameObject, "End2", Vector3.right * 2f).transform };
		LogBreakScript wood = Level.Enemy<LogBreakScript>("Wood", new Vector3(0f, 1f, 10f));
		wood.health = 20;
		wood.woodHitsClips = new[] { Level.Clip("Knock") };
		AudioClip breakClip = wood.logBreakClip = Level.Clip("Break", 1f);
		wood.splintersParticle = Level.Particle("Splinters").gameObject;
		wood.logBreakParticle = Level.Particle("LogBreak").gameObject;
		Host.Frame();

		log.TakeDamage(10);
		// One spark system appears at each emission point, at x = -2 and x = 2.
		Assert.Equal(new[] { -2f, 2f }, All<ParticleSystem>().Where(p => p.name == "HitSparks(Clone)").Select(p => p.transform.position.x).OrderBy(x => x));
		AudioSource logAudio = log.GetComponent<AudioSource>();
		Assert.True(logAudio.isPlaying && log.axeHits.Contains(logAudio.clip));
		log.TakeDamage(10);
		Host.Frame();
		Assert.True(log == null);
		// The log's 20 health ran out after two hits of 10, leaving the wood as the only
		// registered enemy.
		Assert.Same(wood, EnemyManager.instance.levelEnemies.Single());

		wood.TakeDamage(10);
		Assert.Same(wood.woodHitsClips[0], wood.GetComponent<AudioSource>().clip);
		Assert.Equal(wood.emissionPoint.transform.position, Named<ParticleSystem>("Splinters(Clone)").transform.position);
		wood.TakeDamage(10);
		Host.Frame();
		Assert.True(wood == null);
		Assert.Empty(EnemyManager.instance.levelEnemies);
		// The break clip plays on a separate "TempAudio" object after the wood is gone. Both
		// deaths count, giving 2.
		Assert.Same(breakClip, Named<AudioSource>("TempAudio").clip);
		Assert.NotNull(Named<ParticleSystem>("LogBreak(Clone)"));
		Assert.Equal(2, level.stats.enemiesKilled);

		// DamagePoint: on an enemy, the enemy's damage at each entry; alone, fireDamage once per stay.
		EnemyBaseScript stinger = Level.Enemy<EnemyBaseScript>("Stinger", new Vector3(20f, 1f, 0f));
		stinger.damage = 7;
		BoxCollider sting = Level.Child(stinger.gameObject, "Sting", Vector3.zero).AddComponent<BoxCollider>();
		sting.isTrigger = true;
		sting.gameObject.AddComponent<DamagePoint>();
		Level.Trigger<DamagePoint>("Fire", new Vector3(-20f, 1f, 0f), new Vector3(3f, 2f, 3f));
		Host.Frame();
		int[] health = new int[4];
		// Even passes send the player into the stinger at x = 20 and odd passes into the fire at x
		// = -20, for 0.5 s each, then back.
		for (int i = 0; i < 4; i++)
		{
			level.player.transform.position = new Vector3(i % 2 == 0 ? 20f : -20f, 1f, 0f);
			Host.Run(0.5f);
			level.player.transform.position = Vector3.up;
			Host.Run(0.1f);
			health[i] = level.player.currentHealth;
		}
		// 100 - 7 = 93, then 92, then 85, then 84. Each entry to the sting costs 7, and each stay
		// in the fire costs 1.
		Assert.Equal(new[] { 93, 92, 85, 84 }, health);
	}

	/// <summary>
	/// A summoned clone copies the player's movement settings, arrives with a lightning bolt, walks
	/// to the player, then chases and hits a log in chains of three.
	/// </summary>
	[Fact]
	public void C1_CloneLife()
	{
		Level level = Level.Build(Vector3.up);
		level.player.walkMovementSpeed = 9f;
		Host.Frame();
		CloneController clone = Clone(new Vector3(6f, 1f, 0f));
		FallenLogScript log = Level.Enemy<FallenLogScript>("Log", new Vector3(20f, 1f, 0f));
		log.health = 1000;
		log.axeHits = new[] { Level.Clip("Chop") };
		Host.Frame();
		Host.Frame();
		Assert.Equal(1, level.stats.clonesSummoned);
		Assert.Equal(new[] { clone }, CloneManager.instance.clones);
		// The clone takes movementSpeed 9 from the player's walkMovementSpeed and shares the dodge
		// curve and ramp speed.
		Assert.True(clone.movementSpeed == 9f && clone.dodgeRollCurve == level.player.dodgeRollCurve && clone.rampSpeed == level.player.rampSpeed);
		LineRenderer bolt = Named<LineRenderer>("LightningTrail(Clone)");
		// The bolt ends within 0.5 of where the clone was at Update; its agent (3.5 a second) then moves it on.
		Assert.True(Vector3.Distance(bolt.GetPosition(bolt.positionCount - 1), clone.transform.position) <= 0.5f + 3.5f / 60f);
		AudioSource sound = clone.GetComponent<AudioSource>();
		Assert.True(sound.isPlaying && level.audioManager.cloneSounds.Contains(sound.clip));
		Assert.True(Is(clone, "Run") && clone.GetComponent<NavMeshAgent>().destination == Vector3.up);
		Until(() => Is(clone, "Idle"));
		// It stops between 2.8 and 3 from the player at the origin.
		Assert.InRange(clone.transform.position.x, 2.8f, 3f);

		// An enemy within targetAcquisitionRange: chased, hit three times, then the cooldown.
		log.transform.position = new Vector3(7f, 1f, 0f);
		Until(() => log.health < 1000);
		Assert.True(Is(clone, "LightAttack1") && Vector3.Distance(clone.transform.position, log.transform.position) < 3f);
		// Clone hits change neither timeScale nor the camera's (0,11,-12).
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(new Vector3(0f, 11f, -12f), level.cameraController.transform.position);
		Host.Run(1.05f);
		// One chain of three took 30 from 1000. No damage lands for the next 0.8 s, and the
		// following chain begins within 0.5 s after that.
		Assert.Equal(970, log.health);
		Host.Run(0.8f);
		Assert.Equal(970, log.health);
		Until(() => log.health < 970, 0.5f);
	}

	/// <summary>
	/// Covers the clone's dodge, flight, summoning, grab and death states, and how each one returns
	/// to the agent.
	/// </summary>
	[Fact]
	public void C2_CloneStatesAndDeath()
	{
		Level level = Level.Build(Vector3.up);
		Host.Frame();
		CloneController clone = Clone(new Vector3(2f, 1f, 0f));
		NavMeshAgent agent = clone.GetComponent<NavMeshAgent>();
		Rigidbody body = clone.GetComponent<Rigidbody>();
		Host.Run(0.2f);
		CloneManager.instance.Dodge();
		Host.Run(0.15f);
		// 0.15 s after Dodge the agent is still on, and it turns off within the next 0.4 s.
		Assert.True(agent.enabled);
		Until(() => !agent.enabled, 0.4f);
		Host.Frame();
		// The dodge moves the body along +z with no sideways speed. The agent and kinematic body
		// come back within 0.5 s.
		Assert.True(Is(clone, "Dodge") && body.velocity.z > 5f && Mathf.Abs(body.velocity.x) < 0.01f);
		Until(() => agent.enabled && body.isKinematic, 0.5f);
		// Launched in a dodge, it flies until it is down again.
		CloneManager.instance.Dodge();
		Until(() => !agent.enabled, 0.6f);
		clone.SetStateToFlying(new Vector3(0f, 500f, 0f));
		Host.Run(0.3f);
		Assert.True(!agent.enabled && clone.transform.position.y > 2f);
		Until(() => agent.enabled, 3f);
		// It lands back at y = 1.
		Assert.Equal(1f, clone.transform.position.y);

		// A dodge or a summon in the cooldown after a chain of three: the clone attacks again.
		FallenLogScript log = Level.Enemy<FallenLogScript>("Log", new Vector3(4f, 1f, 0f));
		log.health = 1000;
		log.axeHits = new[] { Level.Clip("Chop") };
		// The chain costs 30 from 1000. With a 5 s cooldown, a dodge 0.35 s into it still brings
		// the next chain within 2 s.
		clone.attackCooldown = 5f;
		Until(() => log.health == 970);
		Host.Run(0.35f);
		CloneManager.instance.Dodge();
		Until(() => log.health < 970, 2f);
		Until(() => log.health == 940);
		Host.Run(0.35f);
		// Summoned onto a ground point, as SummonClones sets it, the agent stands it on the ground.
		clone.SetStateToSummoning();
		Assert.True(!agent.enabled && !body.isKinematic);
		// A ground point at y = 0 becomes y = 1 once idle gives control back to the agent.
		clone.transform.position = new Vector3(2f, 0f, 0f);
		clone.SetStateToIdle();
		Host.Frame();
		Assert.True(agent.enabled && body.isKinematic && clone.transform.position.y == 1f);
		Until(() => log.health < 940, 2f);
		log.TakeDamage(log.health);
		Host.Run(0.3f);

		// Held 1.5 below the holder with its collider off, until the holder is gone, though an
		// enemy is in reach and a dodge was called just before.
		GameObject claw = new GameObject("Claw");
		claw.transform.position = new Vector3(2f, 5f, 2f);
		CloneManager.instance.Dodge();
		clone.SetStateToGrabbed(claw);
		FallenLogScript near = Level.Enemy<FallenLogScript>("Log", new Vector3(2f, 1f, 3f));
		near.health = 1000;
		Host.Run(0.6f);
		Assert.False(clone.GetComponent<Collider>().enabled);
		// A claw at (2,5,2) holds the clone at (2,3.5,2).
		Assert.True(Vector3.Distance(new Vector3(2f, 3.5f, 2f), clone.transform.position) < 0.1f);
		Object.Destroy(near.gameObject);
		Object.Destroy(claw);
		Host.Run(0.1f);
		// With the claw destroyed, the clone is released and its collider returns. A +z launch
		// then carries it past z = 5 before it lands at y = 1.
		Assert.True(clone.GetComponent<Collider>().enabled);
		clone.transform.position = new Vector3(2f, 6f, 2f);
		clone.SetStateToFlying(new Vector3(0f, 0f, 500f));
		Host.Frame();
		Assert.True(!agent.enabled && body.velocity.z > 5f);
		Until(() => agent.enabled, 2f);
		Assert.True(clone.transform.position.z > 5f && clone.transform.position.y == 1f);

		// At 0 health: out of CloneManager, a ragdoll pushed from the killer (harder and up from a spider's sting).
		CloneController other = Clone(new Vector3(-2f, 1f, 0f));
		EnemySpiderScript spider = Spider(new Vector3(40f, 1f, 5f));
		Host.Frame();
		// Other is removed from CloneManager at once. 80 leaves the clone registered, and the
		// sting touched on the next frame finishes it.
		other.TakeDamage(100, null);
		clone.TakeDamage(80, spider.gameObject);
		Assert.Same(clone, CloneManager.instance.clones.Single());
		// The clone is placed 0.8 to the left of the spider, against its sting.
		clone.transform.position = spider.transform.position + Vector3.left * 0.8f;
		Host.Frame();
		Assert.Empty(CloneManager.instance.clones);
		Assert.True(clone == null && other == null);
		Vector3[] pushed = All<Rigidbody>().Where(b => b.name == "Ragdoll(Clone)").Select(b => b.velocity).OrderBy(v => v.x).ToArray();
		// Sorted by x, the sting victim's ragdoll comes first, moving left faster than 35 and up
		// faster than 20. The other's ragdoll moves close to -20 in x and is falling.
		Assert.True(pushed[0].x < -35f && pushed[0].y > 20f);
		Assert.True(Mathf.Abs(pushed[1].x + 20f) < 0.5f && pushed[1].y < 0f);
	}

	/// <summary>
	/// Nearest-clone lookups skip and drop destroyed clones. Remove only unregisters a clone, and
	/// clearing destroys the registered ones.
	/// </summary>
	[Fact]
	public void C3_CloneManager()
	{
		Level level = Level.Build(Vector3.up);
		Host.Frame();
		CloneManager manager = CloneManager.instance;
		// With no clones, the lookup returns null.
		Assert.Null(manager.GetNearestClone(Vector3.zero));
		CloneController a = Clone(new Vector3(10f, 1f, 0f)), b = Clone(new Vector3(20f, 1f, 0f)), c = Clone(new Vector3(30f, 1f, 0f));
		Host.Frame();
		// From x = 40, c at 30 is closest.
		Assert.Same(c, manager.GetNearestClone(new Vector3(40f, 1f, 0f)));
		Object.Destroy(b.gameObject);
		Host.Frame();
		// With b destroyed, a at 10 is 4 from x = 14 and c is 16 away, and b has been dropped from
		// the list.
		Assert.Same(a, manager.GetNearestClone(new Vector3(14f, 1f, 0f)));
		Assert.Equal(new[] { a, c }, manager.clones);
		// Remove leaves a alive in the scene, so the later clear destroys c but not a.
		manager.Remove(a);
		Assert.Same(c, manager.GetNearestClone(Vector3.zero));
		manager.ClearAllClones();
		Host.Frame();
		Assert.Empty(manager.clones);
		Assert.True(c == null && a != null);

		// A destroyed first entry is dropped as well, never returned.
		CloneController d = Clone(new Vector3(5f, 1f, 0f)), e = Clone(new Vector3(50f, 1f, 0f));
		Host.Frame();
		Object.Destroy(d.gameObject);
		Host.Frame();
		// Destroyed d at x = 5 would have been closer to the origin, but e at 50 comes back and d
		// is gone from the list.
		Assert.Same(e, manager.GetNearestClone(Vector3.zero));
		Assert.Equal(new[] { e }, manager.clones);
	}
}
