/*
 * xUnit tests that drive game scripts through the imitated engine: each builds a scene of
 * GameObjects and components, advances it by single frames or by seconds of game time, and then
 * checks positions, velocities, clone counts, health, renderer state and which objects are gone.
 * Input is simulated by setting axes and pressing or tapping keys and buttons between steps, so
 * the order of these calls is the order the scripts see. The tests share the engine's static
 * state. OldPlayer and X1_Effects call Host.Reset before building anything. Gone relies on
 * Object's == treating a destroyed object as null.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static Helpers;

public class EffectsTests
{
	// The older controllers' player: ComboSystemScript, Animator on the root, health bar,
	// recording text, main camera following it, and its clone prefab.
	static T OldPlayer<T>() where T : PlayerController
	{
		Host.Reset();
		Level.Ground(new Vector3(0f, -0.5f, 0f), new Vector3(200f, 1f, 200f));
		Level.Managers(out _, out _);
		T player = OldBody<T>(new GameObject("Player"));
		// The clone prefab gets the same body, animator and combo as the player, and Clones()
		// recognises clones only by this isClone flag.
		player.clonePrefab = OldBody<T>(Host.Prefab("Clone")).gameObject;
		player.clonePrefab.GetComponent<T>().isClone = true;
		player.healthBar = Level.Ui<Slider>("HealthBar");
		player.healthBar.maxValue = 100f;
		player.recordingText = Level.Ui<Text>("Recording");
		player.mainCamera = Level.MainCamera();
		player.mainCamera.target = player.transform;
		return player;
	}

	static T OldBody<T>(GameObject root) where T : PlayerController
	{
		// The controller T is added last, after the Animator and ComboSystemScript, and is then
		// handed that same combo.
		Level.Body(root, Vector3.up, "Default");
		root.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = Level.PlayerClips() };
		ComboSystemScript combo = root.AddComponent<ComboSystemScript>();
		combo.axeTrail = Level.AxeTrail();
		combo.trailRendererParent = Level.Child(root, "TrailParent", Vector3.forward).transform;
		T player = root.AddComponent<T>();
		player.comboSystem = combo;
		return player;
	}

	static void Move(string axis, float seconds)
	{
		// The axis is zeroed and one more frame is run so that the script sees the release before
		// the caller's next step.
		Host.SetAxis(axis, 1f);
		Host.Run(seconds);
		Host.SetAxis(axis, 0f);
		Host.Frame();
	}

	/// <summary>
	/// A plain reference check would still see a destroyed object, so the engine's null comparison
	/// is what proves destruction.
	/// </summary>
	static void Gone(Object o) { Assert.True(o == null); }

	static PlayerController[] Clones() { return Object.FindObjectsOfType<PlayerController>().Where(p => p.isClone).ToArray(); }

	// What the run writes to standard output (Debug.Log and the logged exceptions).
	static string Logged(Action run)
	{
		// Output is restored in finally, so a failing run still leaves the test runner's console
		// in place.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { run(); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}

	[Fact]
	public void X1_Effects()
	{
		Host.Reset();
		TrailRenderer trail = Object.Instantiate(Level.AxeTrail()).GetComponent<TrailRenderer>();
		ParticleSystem prefab = Level.Particle("Sparks", false, 0.5f);
		prefab.gameObject.AddComponent<ParticleSystemAutoDestroy>();
		ParticleSystem sparks = Object.Instantiate(prefab);
		HitFlash flash = new GameObject("Hit").AddComponent<HitFlash>();
		flash.flashColor = Color.red;
		flash.flashTime = 0.2f;
		MeshRenderer body = Level.Child(flash.gameObject, "Body", Vector3.zero).AddComponent<MeshRenderer>();
		body.sharedMaterials = new[] { Level.Tinted("A"), Level.Tinted("B") };
		GameObject firefly = new GameObject("Firefly");
		firefly.transform.position = new Vector3(1f, 2f, 3f);
		firefly.AddComponent<FireflyMovement>();
		GameObject zalriro = new GameObject("Zalriro");
		zalriro.AddComponent<ZalriroParticleTest>();
		ParticleSystem child = Level.Child(zalriro, "Burst", Vector3.zero).AddComponent<ParticleSystem>();
		child.playOnAwake = false;
		MovieTexture movie = new MovieTexture();
		GameObject screen = new GameObject("Screen");
		screen.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit")) { mainTexture = movie };
		screen.AddComponent<PlayMovie>();
		GameObject helper = new GameObject("ExecuteHelper");
		helper.AddComponent<ExecuteHelperScript>();
		TestMovementScript mover = new GameObject("Mover").AddComponent<TestMovementScript>();
		mover.targetPoint = Level.Child(new GameObject("Target"), "Point", new Vector3(0f, 0f, 2f)).transform;
		mover.speed = 2f;
		GameObject target = new GameObject("BoltTarget");
		target.transform.position = new Vector3(3f, 0f, 0f);
		// This first frame wakes and starts every script built above; movie, flash and firefly are
		// checked only after it.
		Host.Frame();

		Assert.True(movie.loop && movie.isPlaying);
		// A coroutine's first step runs inside StartCoroutine, so both material instances are
		// already red before any further frame.
		flash.StartCoroutine(flash.Flash());
		Assert.All(body.materials, m => Assert.Equal(Color.red, m.GetColor("_Tint")));
		LightningTrailScript bolt = Object.Instantiate(Level.Managers(out _, out _).lightningTrail, new Vector3(0f, 15f, 0f), Quaternion.identity);
		bolt.SetTarget(target);
		// Burst has playOnAwake off, so it can only be playing because of the J key.
		Tap(KeyCode.J);
		Assert.True(child.isPlaying);
		LineRenderer line = bolt.GetComponent<LineRenderer>();
		// The bolt is a polyline of at least four points from its spawn point at height 15 to the
		// target at (3, 0, 0).
		Assert.True(line.positionCount > 3);
		Assert.Equal(new Vector3(0f, 15f, 0f), line.GetPosition(0));
		Assert.Equal(target.transform.position, line.GetPosition(line.positionCount - 1));
		Vector3 drift = firefly.transform.position;
		// After the first frames the firefly has moved within one unit of its x, risen between 2
		// and 3, and kept its z.
		Assert.True(Mathf.Abs(drift.x - 1f) <= 1f && drift.y > 2f && drift.y < 3f && drift.z == 3f);
		// With 0.25 s run, the bolt is gone, the 0.2 s flash has ended on every material, and
		// sparks and trail are untouched; by 0.35 s the trail is shrinking, and by 0.65 s trail
		// and sparks are both destroyed.
		Host.Run(0.25f);
		Assert.NotEqual(drift, firefly.transform.position);
		Assert.False(sparks == null);
		Assert.Equal(1f, trail.startWidth);
		Gone(bolt);
		Assert.Equal(Color.white, body.materials[1].GetColor("_Tint"));
		Host.Run(0.1f);
		Assert.True(trail.startWidth < 1f && trail.endWidth < 1f);
		Host.Run(0.3f);
		Gone(trail);
		Gone(sparks);
		// Mover heads at speed 2 toward the point 2 units ahead and sits at z = 1.4 after 0.65 s,
		// reaching the point within the next 0.4 s.
		Assert.Equal(1.4f, mover.transform.position.z, 3);
		Host.Run(0.4f);
		// ExecuteHelperScript is still there after 1.05 s of running but is gone once 1.2 s have
		// passed.
		Assert.False(helper == null);
		Assert.Equal(mover.targetPoint.position, mover.transform.position);
		Host.Run(0.15f);
		Gone(helper);
		// The jitter leans no way: thirty bolts straight down stay centred on average.
		target.transform.position = Vector3.zero;
		LineRenderer[] lines = new LineRenderer[30];
		for (int i = 0; i < lines.Length; i++)
		{
			bolt = Object.Instantiate(GameManager.instance.lightningTrail, new Vector3(0f, 15f, 0f), Quaternion.identity);
			bolt.SetTarget(target);
			lines[i] = bolt.GetComponent<LineRenderer>();
		}
		Host.Frame();
		Vector3[] points = lines.SelectMany(l => Enumerable.Range(0, l.positionCount).Select(l.GetPosition)).ToArray();
		// The range of ±1 on the x and z averages takes in both ends of every line, since both the
		// spawn point and the target lie at x = z = 0.
		Assert.InRange(points.Average(p => p.x), -1f, 1f);
		Assert.InRange(points.Average(p => p.z), -1f, 1f);
	}

	[Fact]
	public void X2_HelpersAndThrownAxe()
	{
		Level level = Level.Build(new Vector3(0f, 1f, 0f));
		EnemyBeeScript bee = Level.Bee(new Vector3(0f, 1f, 7f));
		Host.Run(0.1f);
		GameManager manager = GameManager.instance;
		Transform player = level.player.transform;
		GameObject thrower = Object.Instantiate(manager.throwHelper, player.position, player.rotation);
		// The throw helper is parented to the player after spawning, so it follows the player.
		thrower.transform.parent = player;
		GameObject radial = Object.Instantiate(manager.radialHelper, player.position - player.forward * 0.75f, Quaternion.identity);
		radial.GetComponentInChildren<HelperScript>().SetWillSpawn();
		GameObject execute = Object.Instantiate(manager.executeHelper, new Vector3(-6f, 1f, 0f), Quaternion.identity);
		Host.Run(0.3f);
		Transform axeParent = radial.GetComponentInChildren<RadialHelperAnimatorWrapper>().trailRendererParent;
		// At 0.3 s the radial helper holds one axe under its trail parent; at 0.6 s the axe has
		// left it, flying with its x at -1 and beyond z = 3, with an AxeTrailScript in the scene.
		Assert.Equal(1, axeParent.childCount);
		Host.Run(0.3f);
		Gone(thrower);
		ProjectileObjectScript axe = Object.FindObjectOfType<ProjectileObjectScript>();
		Assert.Equal(-1f, axe.transform.position.x, 3);
		Assert.True(axe.transform.position.z > 3f);
		Assert.Equal(0, axeParent.childCount);
		Assert.NotNull(Object.FindObjectOfType<AxeTrailScript>());
		Host.Run(0.3f);
		// The bee at z = 7 was either killed or brought below 50 health by the axe.
		Assert.True(bee == null || bee.health < 50);
		Assert.True(Is(axe, "Landing"));
		Gone(radial);
		// Clones stand on the level's ground, not on the player's body or the thrown axe.
		Assert.Equal(1f, Assert.Single(Object.FindObjectsOfType<CloneController>(), c => c.name == "CloneRadial(Clone)").transform.position.y, 3);
		Host.Run(0.3f);
		Gone(execute);
		// The execute helper leaves no CloneExecute clone behind after it goes.
		Assert.DoesNotContain(Object.FindObjectsOfType<CloneController>(), c => c.name == "CloneExecute(Clone)");
		Host.Run(1f);
		Gone(axe);
		// The throw clone appears only once the thrown axe is gone, and stands on the ground too.
		Assert.Equal(1f, Assert.Single(Object.FindObjectsOfType<CloneController>(), c => c.name == "CloneThrow(Clone)").transform.position.y, 3);
	}

	[Fact]
	public void X2_AxeWithoutHitLeavesNoClone()
	{
		Start();
		// An axe thrown into an empty level is gone within 2.5 s and makes no clone.
		Object.Instantiate(GameManager.instance.rangedObject, new Vector3(0f, 1f, 3f), Quaternion.identity);
		Host.Run(2.5f);
		Gone(Object.FindObjectOfType<ProjectileObjectScript>());
		Gone(Object.FindObjectOfType<CloneController>());
	}

	[Fact]
	public void X2_DashQueue()
	{
		PlayerController player = OldPlayer<PlayerController>();
		GameObject path = Host.Prefab("DashPath");
		DashAttackObjectScript dash = path.AddComponent<DashAttackObjectScript>();
		// The dash points lie at z = 2, 4 and 6 ahead of the path object.
		for (int i = 1; i <= 3; i++) dash.objectList.Add(Level.Child(path, "Point", new Vector3(0f, 0f, 2f * i)).transform);
		player.dashObject = dash;
		Host.Run(0.1f);
		player.SetStateToDashing();
		Host.Run(0.05f);
		// The player reaches the first point 0.05 s into the dash and the last one by 0.2 s, and
		// the dash object is then destroyed.
		Assert.Equal(2f, player.transform.position.z, 3);
		Host.Run(0.15f);
		Assert.Equal(6f, player.transform.position.z, 3);
		Gone(Object.FindObjectOfType<DashAttackObjectScript>());
		Host.SetAxis("Horizontal", 1f);
		Host.Frame();
		// Control returns after the dash: a horizontal input of 1 gives a velocity of exactly
		// player.speed.
		Assert.Equal(player.speed, player.GetComponent<Rigidbody>().velocity.x, 3);
	}

	[Fact]
	public void X3_RecordingController()
	{
		PlayerController player = OldPlayer<PlayerController>();
		Host.Run(0.1f);
		Host.Press(KeyCode.LeftShift);
		Host.Frame();
		Assert.True(player.recordingText.enabled);
		Move("Horizontal", 0.5f);
		Tap("LightAttack");
		Assert.True(Is(player, "LightAttack1"));
		Host.Run(0.6f);
		// R during an active recording spawns nothing; playback needs the recording to have ended
		// with LeftShift released.
		Tap(KeyCode.R);
		Assert.Empty(Clones());
		Host.Release(KeyCode.LeftShift);
		Host.Frame();
		Assert.False(player.recordingText.enabled);
		Vector3 start = player.transform.position;
		Tap(KeyCode.R);
		PlayerController clone = Assert.Single(Clones());
		// The clone starts where the player stands when R is pressed, replays the recorded
		// movement (2.3 to 2.6 units in 0.55 s) while the player stays put, then replays the light
		// attack, and disappears within a further 0.9 s.
		Assert.Equal(start, clone.transform.position);
		Host.Run(0.55f);
		Assert.InRange(Vector3.Distance(start, clone.transform.position), 2.3f, 2.6f);
		Assert.Equal(start, player.transform.position);
		Host.Run(0.1f);
		Assert.True(Is(clone, "LightAttack1"));
		Host.Run(0.9f);
		Assert.Empty(Clones());

		player.TakeDamage(30);
		Tap("Dodge");
		// TakeDamage of 30 against a bar whose maximum is 100 leaves 70.
		Assert.Equal(70f, player.healthBar.value);
		Assert.Equal(4f, player.GetComponent<Rigidbody>().velocity.x, 3);
		Host.Run(1f);
		// The dodge's velocity of 4 on x is fully spent within 1 s.
		Assert.Equal(Vector3.zero, player.GetComponent<Rigidbody>().velocity);
		// Light, light, heavy runs to the radial finisher with no exception, and the player is free after it.
		string log = Logged(() => { foreach (string button in new[] { "LightAttack", "LightAttack", "HeavyAttack" }) { Tap(button); Host.Run(0.55f); } });
		// LogException begins each line with the exception type's name, and .NET exception type
		// names end in Exception by convention, so a log without that word had no logged
		// exception.
		Assert.DoesNotContain("Exception", log);
		Assert.True(Is(player, "RadialAttack"));
		// Light attack after the finisher starts a fresh combo, proving the finisher released the
		// player.
		Host.Run(0.3f);
		Tap("LightAttack");
		Assert.True(Is(player, "LightAttack1"));
		// Light, heavy, heavy runs to the execute finisher with no exception; its object goes after 3 s.
		Host.Run(1f);
		log = Logged(() => { foreach (string button in new[] { "LightAttack", "HeavyAttack", "HeavyAttack" }) { Tap(button); Host.Run(0.75f); } });
		Assert.DoesNotContain("Exception", log);
		Assert.NotNull(Object.FindObjectOfType<ExecuteAttackObject>());
		Host.Run(3f);
		Gone(Object.FindObjectOfType<ExecuteAttackObject>());
	}

	[Fact]
	public void X3_TriggersRecordAndPlayOnce()
	{
		PlayerController player = OldPlayer<PlayerController>();
		Host.Run(0.1f);
		Host.SetAxis("LeftTrigger", 1f);
		Host.Frame();
		// Held LeftTrigger records the heavy attack; RightTrigger plays it back as one clone doing
		// HeavyAttack.
		Tap("HeavyAttack");
		Host.Run(0.8f);
		Host.SetAxis("LeftTrigger", 0f);
		Host.Frame();
		Host.SetAxis("RightTrigger", 1f);
		Host.Run(0.1f);
		PlayerController clone = Assert.Single(Clones());
		Assert.True(Is(clone, "HeavyAttack"));
		Host.SetAxis("RightTrigger", 0f);
		Host.Frame();
		Host.SetAxis("RightTrigger", 1f);
		Host.Frame();
		// Releasing and pressing RightTrigger again spawns no second clone, since a recording
		// plays only once.
		Assert.Single(Clones());
		// LeftShift let go during a dodge still ends the recording, so R plays it back.
		Host.Press(KeyCode.LeftShift);
		Host.Frame();
		Tap("Dodge");
		Host.Release(KeyCode.LeftShift);
		Host.Run(1.1f);
		int clones = Clones().Length;
		Tap(KeyCode.R);
		Assert.Equal(clones + 1, Clones().Length);
		// Launched from the ground, the player flies until it is down again.
		player.SetStateToFlying(new Vector3(0f, 500f, 0f));
		Host.Frame();
		Assert.Equal("FlyingState", CurrentState(player));
		Host.Run(3f);
		Assert.Equal("IdleState", CurrentState(player));
	}

	[Fact]
	public void X4_AutoRecord()
	{
		PlayerControllerAutoRecord player = OldPlayer<PlayerControllerAutoRecord>();
		// One charge that regenerates in 1 s, with clones lasting 1 s: the second R right after
		// the first finds no charge, and the clone has expired by 1.2 s.
		player.cloneDuration = 1f;
		player.maxCharges = 1;
		player.chargeRegenTime = 1f;
		Host.Run(0.1f);
		Move("Horizontal", 0.3f);
		Tap(KeyCode.R);
		Tap(KeyCode.R);
		Assert.Single(Clones());
		Host.Run(1.2f);
		Assert.Empty(Clones());
		Move("Vertical", 0.3f);
		Tap(KeyCode.R);
		PlayerController clone = Assert.Single(Clones());
		Vector3 start = clone.transform.position;
		Host.Run(0.3f);
		// The next clone replays the last 0.3 s of vertical movement, covering 1.3 to 1.6 units,
		// and is gone within 0.4 s of appearing.
		Assert.InRange(Vector3.Distance(start, clone.transform.position), 1.3f, 1.6f);
		Host.Run(0.1f);
		Assert.Empty(Clones());
	}

	[Fact]
	public void X4_Timer()
	{
		PlayerControllerTimer player = OldPlayer<PlayerControllerTimer>();
		player.oneCloneAtATime = true;
		player.freeCloneDuration = 1f;
		Host.Run(0.1f);
		Host.Press(KeyCode.LeftShift);
		Host.Frame();
		Move("Horizontal", 0.3f);
		Host.Release(KeyCode.LeftShift);
		Host.Frame();
		Tap(KeyCode.R);
		Tap(KeyCode.R);
		// With oneCloneAtATime set, the second R makes no extra clone, and the clone of the 0.3 s
		// recording has vanished by 0.5 s.
		Assert.Single(Clones());
		Host.Run(0.5f);
		Assert.Empty(Clones());
		Tap(KeyCode.R);
		Assert.Single(Clones());
		Host.Run(1f);
		Tap(KeyCode.R);
		// After another R and a further 1 s, R gives no clone and none remain.
		Assert.Empty(Clones());
	}

	[Fact]
	public void X5_TreeBonuses()
	{
		PlayerController player = OldPlayer<PlayerController>();
		foreach (Tree.TreeType type in new[] { Tree.TreeType.SpeedBonus, Tree.TreeType.DamageBonus, Tree.TreeType.NoBonus })
		{
			Tree tree = new GameObject("Tree").AddComponent<Tree>();
			tree.grantedPowerUp = type;
			tree.powerDuration = 1f;
		}
		Host.Run(0.1f);
		// Tapping A with all three trees present logs a line containing no bonus, from the NoBonus
		// tree.
		Assert.Contains("no bonus", Logged(() => Tap(KeyCode.A)));
		ComboSystemScript combo = player.comboSystem;
		// While the 1 s bonuses last, speed and every combo damage are double the values that
		// return afterwards: 10 against 5, and 20, 50, 100, 50 against 10, 25, 50, 25.
		Assert.Equal(10f, player.speed);
		Assert.Equal(new[] { 20, 50, 100, 50 }, new[] { combo.lightAttackDamage, combo.heavyAttackDamage, combo.executeAttackDamage, combo.radialAttackDamage });
		Host.Run(1f);
		Assert.Equal(5f, player.speed);
		Assert.Equal(new[] { 10, 25, 50, 25 }, new[] { combo.lightAttackDamage, combo.heavyAttackDamage, combo.executeAttackDamage, combo.radialAttackDamage });
	}
}
