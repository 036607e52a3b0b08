/*
 * Drives the player controller with scripted input and time to check moving, dodging, combo
 * chains, auto-targeting, hits, dashing, culling, death and respawn, power-ups, being grabbed and
 * thrown, gear, and debug keys. Each test calls Start for a fresh Level, then uses Host to set
 * axes, press buttons and advance frames, and reads the player's Animator state name through
 * State. Chain and Then turn a string of L and H letters into attack presses timed to the end of
 * each clip. They return the state names, so a whole combo route compares as one string. Target
 * places bees that ignore the player, so hit and aim checks see fixed positions.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;
using Object = UnityEngine.Object;
using static Helpers;

public class PlayerTests
{
	/// <summary>
	/// Replaced on every Start, so tests that call Start in a loop begin each pass with a new
	/// level.
	/// </summary>
	Level level;

	/// <summary>
	/// The Helpers prefix is needed: inside the class, a bare Start() finds this instance method
	/// before the statically imported one and would call itself.
	/// </summary>
	void Start() { level = Helpers.Start(); }

	/// <summary>
	/// Read through level each time, so it follows the player of the latest Start.
	/// </summary>
	Rigidbody Body { get { return level.player.GetComponent<Rigidbody>(); } }

	string State()
	{
		// Reads layer 0. The current state must be one of Level.PlayerClips; with no match
		// Array.Find gives null and the .name read throws.
		AnimatorStateInfo info = level.playerAnimator.GetCurrentAnimatorStateInfo(0);
		return Array.Find(Level.PlayerClips(), c => info.IsName(c.name)).name;
	}

	// A bee that never notices the player, so it stays where it is put.
	static EnemyBeeScript Target(float x, float z)
	{
		EnemyBeeScript bee = Level.Bee(new Vector3(x, 1f, z));
		bee.detectionRange = 0f;
		// Fixed at 100 so hit checks can read damage straight off health, for example 90 after a
		// light hit.
		bee.health = 100;
		return bee;
	}

	// A new chain: a pause longer than any attack and maxDelay, then the presses.
	string Chain(string presses)
	{
		// Two seconds of idle lets any running attack and combo window end, so the first press
		// starts a new chain.
		Host.Run(2f);
		return Then(presses);
	}

	// Presses each attack (L light, H heavy) as soon as the clip before it has ended; gives the states played.
	string Then(string presses)
	{
		string states = "";
		foreach (char c in presses)
		{
			// Waits until the current clip reaches normalizedTime 1 (its end). The cap of 60
			// frames stops a state that never ends from hanging the loop.
			for (int i = 0; i < 60 && level.playerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f; i++) Host.Frame();
			Attack(c);
			// The state is read in the same frame as the press, so each entry is the state that
			// press started.
			states += " " + State();
		}
		return states.Trim();
	}

	[Fact]
	public void P1_Move()
	{
		Start();
		Host.SetAxis("Horizontal", 0.5f);
		Host.Run(0.5f);
		Rigidbody body = level.player.GetComponent<Rigidbody>();
		// A half stick still moves at the full movementSpeed, so the stick sets only direction.
		Assert.Equal(level.player.movementSpeed, body.velocity.magnitude, 3);
		Assert.True(level.player.transform.forward.x > 0.99f);
		Assert.True(level.playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Run"));
		Host.SetAxis("Horizontal", 0f);
		Host.Run(0.1f);
		Assert.True(level.playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
		// Half a second of moving and a short stop leave the player about 4 units along x, in
		// Idle.
		Assert.InRange(level.player.transform.position.x, 3.8f, 4.2f);

		// cameraSwitch turns the stick by 90 degrees; a falling player keeps falling
		level.player.cameraSwitch = true;
		level.player.transform.position = new Vector3(0f, 5f, 0f);
		Host.SetAxis("Horizontal", 1f);
		Host.Run(0.1f);
		// With cameraSwitch, stick +x moves the player toward -z.
		Assert.True(level.player.transform.forward.z < -0.99f);
		Assert.True(body.velocity.y < -0.5f);
	}

	[Fact]
	public void P2_Dodge()
	{
		Start();
		Animator clone = Clone(new Vector3(-4f, 1f, -4f)).GetComponentInChildren<Animator>();
		// One frame of stick faces the player along +x, so the dodge that follows goes along x.
		Host.SetAxis("Horizontal", 1f);
		Host.Frame();
		Host.SetAxis("Horizontal", 0f);
		Host.Press("Dodge");
		Host.Frame();
		Assert.Equal("Dodge", State());
		PlayerController_v2 player = level.player;
		// The first dodge frame's speed is the roll curve at deltaTime × rampSpeed, times
		// dodgeBaseSpeed.
		Assert.Equal(player.dodgeRollCurve.Evaluate(Time.deltaTime * player.rampSpeed) * player.dodgeBaseSpeed, Body.velocity.x, 3);
		bool cloneDodged = false;
		// Within 36 frames the clone also plays Dodge, copying the player.
		for (int i = 0; i < 36; i++)
		{
			Host.Frame();
			cloneDodged |= clone.GetCurrentAnimatorStateInfo(0).IsName("Dodge");
		}
		Assert.True(cloneDodged);
		// back in Idle at run speed while Dodge is held, walk speed once it is released
		Host.SetAxis("Vertical", 1f);
		Host.Frame();
		Assert.Equal("Run", State());
		Assert.Equal(player.runMovementSpeed, Body.velocity.z, 3);
		Host.Release("Dodge");
		Host.Run(0.1f);
		Assert.Equal(player.walkMovementSpeed, Body.velocity.z, 3);
	}

	[Fact]
	public void P3_Combos()
	{
		Start();
		// LLL shows a third light press looping back to LightAttack1. HL shows a light press after
		// a heavy one starting a new chain.
		Assert.Equal("LightAttack1 LightAttack2 LightAttack1", Chain("LLL"));
		Assert.Equal("HeavyAttack LightAttack1", Chain("HL"));
		Assert.Equal("LightAttack1 HeavyAttack Throw", Chain("LHL"));
		// The throw helper's grandparent is the player's transform, so it is carried by the
		// player.
		Assert.Equal(level.player.transform, Object.FindObjectOfType<ThrowHelperAnimatorWrapper>().transform.parent.parent);
		Assert.Equal("LightAttack1 LightAttack2 RadialAttack", Chain("LLH"));
		Host.Frame();
		Assert.Equal(level.audioManager.timberBeastClip, level.player.playerAudio.clip);
		Transform radial = Object.FindObjectOfType<RadialHelperAnimatorWrapper>().transform.parent;
		Assert.Equal(level.player.transform, radial.parent);
		// The radial helper sits 0.75 behind the player, parented to it.
		Assert.Equal(-0.75f, radial.localPosition.z, 3);
		Assert.Equal("LightAttack1 HeavyAttack ExecuteAttack", Chain("LHH"));
		// The execute leaves two ExecuteHelperScript objects.
		Assert.Equal(2, Object.FindObjectsOfType<ExecuteHelperScript>().Length);
		Host.Run(0.65f);
		// The Fool Killer clip comes 0.65 s after the execute, the same delay U6_Audio shows.
		Assert.Equal(level.audioManager.foolKillerClip, level.player.playerAudio.clip);
		StatsManager stats = level.stats;
		// Each finisher counts once under its own stat, and combosPerformed counts all three.
		Assert.Equal(new[] { 1, 1, 1, 3 }, new[] { stats.rangedPerformed, stats.radialPerformed, stats.executesPerformed, stats.combosPerformed });

		Assert.Equal("LightAttack1", Chain("L"));
		Host.Run(0.25f);
		// A plain light attack plays an axe whoosh within 0.25 s.
		Assert.Contains(level.player.playerAudio.clip, level.audioManager.axeWhooshSounds);
		// a press later than maxDelay after the attack's end starts a new chain
		Host.Run(0.9f);
		Tap("LightAttack");
		Assert.Equal("LightAttack1", State());
		Assert.True(level.playerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.1f);
		// a press while buffering waits for Idle; a press before buffering is dropped
		Host.Run(0.3f);
		Tap("LightAttack");
		Assert.Equal("LightAttack1", State());
		Host.Run(0.25f);
		Assert.Equal("LightAttack2", State());
		Tap("LightAttack");
		Host.Run(0.7f);
		// The press made right when LightAttack2 began was dropped, so 0.7 s later LightAttack2 is
		// still the state.
		Assert.Equal("LightAttack2", State());
	}

	[Fact]
	public void P3_AutoTarget()
	{
		Start();
		Target(1.25f, 2.165f); // 30 degrees off
		Target(-1.6f, 1.9f); // 40 degrees off
		Target(-2.2f, 1.3f); // outside autoTargetAngle
		Target(0f, 6f); // ahead but out of range
		// Both near bees are about 2.5 away: √(1.25² + 2.165²) = 2.5 and √(1.6² + 1.9²) ≈ 2.48.
		// The player turns to the 30° one, so the smaller angle wins over the slightly shorter
		// distance.
		Tap("LightAttack");
		Assert.InRange(Vector3.Angle(new Vector3(1.25f, 0f, 2.165f), level.player.transform.forward), 0f, 0.5f);

		Start();
		// This bee is about √(5² + 19²) ≈ 19.6 away, far beyond the 6-unit one the light press
		// ignored, yet the Throw turns to face it.
		EnemyBeeScript far = Target(-5f, 19f);
		Assert.Equal("LightAttack1 HeavyAttack Throw", Chain("LHL"));
		Vector3 toFar = far.transform.position - level.player.transform.position;
		toFar.y = 0f;
		Assert.InRange(Vector3.Angle(toFar, level.player.transform.forward), 0f, 0.5f);
	}

	[Fact]
	public void P4_Hits()
	{
		Start();
		EnemyBeeScript front = Target(0f, 2f), near = Target(-0.8f, 2.5f), side = Target(2.5f, 0f), back = Target(0f, -3f), back2 = Target(-3f, -1f);
		Host.Frame();
		Tap("LightAttack");
		// Waits up to 30 frames for the first hit, since it lands partway through the swing.
		for (int i = 0; i < 30 && front.health == 100; i++) Host.Frame();
		// The light hit takes 10 from the front bee and from the near one 17.7° to the left. The
		// side bee at 90° and the bee behind are left untouched.
		Assert.Equal(new[] { 90, 90, 100, 100 }, new[] { front.health, near.health, side.health, back.health });
		// The hit slows time to 0.02, and the camera is moved off its rest position.
		Assert.Equal(0.02f, Time.timeScale);
		Assert.NotEqual(new Vector3(0f, 11f, -12f), Camera.main.transform.position);
		Transform trail = Object.FindObjectOfType<AxeTrailScript>().transform;
		Assert.Equal("TrailParent", trail.parent.name);
		Host.Run(0.15f);
		// The axe trail starts under TrailParent and is detached within 0.15 s.
		Assert.Null(trail.parent);

		// heavy: lunge, then the three rays hit one weak point
		Host.Run(1f);
		// The bees are put back in front, because the light attack may have pushed them.
		front.transform.position = new Vector3(0f, 1f, 2f);
		near.transform.position = new Vector3(-0.8f, 1f, 2.5f);
		Tap("HeavyAttack");
		Host.Run(0.15f);
		// The heavy attack lunges forward at half movementSpeed, and the player has stopped by 0.4
		// s.
		Assert.Equal(level.player.movementSpeed * 0.5f, Body.velocity.z, 3);
		Host.Run(0.25f);
		Assert.Equal(Vector3.zero, Body.velocity);
		// Front goes from 90 to 65, taking 25, while near stays at 90, so only one weak point is
		// hit.
		Assert.Equal(new[] { 65, 90 }, new[] { front.health, near.health });

		// radial hits all around and arms its helper, which leaves a clone
		Assert.Equal("LightAttack1 LightAttack2 RadialAttack", Chain("LLH"));
		Host.Run(0.5f);
		// The radial takes 25 from both bees behind the player (100 to 75).
		Assert.Equal(new[] { 75, 75 }, new[] { back.health, back2.health });
		Host.Run(0.5f);
		Assert.Single(Object.FindObjectsOfType<CloneController>());
		// Clearing the clones means the count after the execute includes only its own clones.
		CloneManager.instance.ClearAllClones();

		// execute: the helpers let go, the execute object hits and arms them
		Chain("LH");
		// Before the finishing H, one bee is set 2 units straight behind the player.
		back.transform.position = level.player.transform.position - 2f * level.player.transform.forward;
		Assert.Equal("ExecuteAttack", Then("H"));
		Host.Run(0.55f);
		Assert.All(Object.FindObjectsOfType<ExecuteHelperScript>(), h => Assert.Null(h.transform.parent));
		// The execute takes 50, from 75 to 25.
		Assert.Equal(25, back.health);
		Host.Run(0.6f);
		Assert.Equal(2, Object.FindObjectsOfType<CloneController>().Length);

		Host.SetAxis("Horizontal", 1f);
		Host.Run(0.2f);
		// Running plays the footsteps clip and spawns footstep particles.
		Assert.Equal(level.audioManager.footsteps, level.player.playerAudio.clip);
		Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "FootstepParticle(Clone)");
	}

	[Fact]
	public void P5_Dash()
	{
		Start();
		CloneController clone = Clone(new Vector3(-4f, 1f, -4f));
		// A held clone between two ready ones: the ready two still take opposite places.
		CloneController held = Clone(new Vector3(4f, 1f, -4f));
		CloneController third = Clone(new Vector3(0f, 1f, -6f));
		Host.Run(0.1f);
		// Grabbing one clone leaves it out of the dash's clone placement.
		held.SetStateToGrabbed(new GameObject("Holder"));
		CameraMotionBlur blur = Camera.main.GetComponent<CameraMotionBlur>();
		Host.SetAxis("RightTrigger", 1f);
		Host.Frame();
		Host.SetAxis("RightTrigger", 0f);
		// The trigger is held for one frame; the Dash state shows on the frame after.
		Host.Frame();
		Assert.Equal("Dash", State());
		Assert.Equal(level.audioManager.dashClip, level.player.playerAudio.clip);
		Assert.Equal("Dash", CurrentState(level.cameraController));
		Assert.True(blur.enabled);
		// The dash raises the player to y 1.5.
		Assert.Equal(1.5f, level.player.transform.position.y, 3);
		// On the second dash frame, speed is the dash curve at 2 × deltaTime × dashRampSpeed,
		// times dashBaseSpeed.
		Assert.Equal(level.player.dashAttackCurve.Evaluate(2 * Time.deltaTime * level.player.dashRampSpeed) * level.player.dashBaseSpeed, Body.velocity.z, 3);
		Assert.InRange(level.hud.dashCooldown.fillAmount, 0f, 0.1f);
		// Blur is on only while dashing, so this waits for the dash to end.
		for (int i = 0; i < 60 && blur.enabled; i++) Host.Frame();
		Vector3 offset = clone.transform.position - level.player.transform.position;
		offset.y = 0f;
		Assert.Equal(3f, offset.magnitude, 3);
		// The ready clones end 3 from the player and 6 from each other, on opposite sides of it.
		Assert.Equal(6f, Vector3.Distance(clone.transform.position, third.transform.position), 3);
		Assert.Equal("Transition", CurrentState(level.cameraController));
		Host.Run(1f);
		Assert.Equal("Base", CurrentState(level.cameraController));
		// no new dash before dashCooldown
		Host.SetAxis("RightTrigger", 1f);
		Host.Frame();
		Host.SetAxis("RightTrigger", 0f);
		Assert.False(blur.enabled);
		Host.Run(4f);
		Host.SetAxis("RightTrigger", 1f);
		Host.Frame();
		Assert.True(blur.enabled);
		// one held pull dashes once; a new pull after release dashes
		Host.Run(1f);
		Vector3 at = level.player.transform.position;
		Host.Run(level.player.dashCooldown);
		// Holding the trigger for a whole cooldown after the dash does not dash again.
		Assert.Equal(at, level.player.transform.position);
		Host.SetAxis("RightTrigger", 0f);
		Host.Frame();
		Host.SetAxis("RightTrigger", 1f);
		Host.Frame();
		Assert.True(blur.enabled);
		// Past the edge of the ground, where the ray down finds nothing, the dash keeps its height.
		Host.SetAxis("RightTrigger", 0f);
		Host.Run(level.player.dashCooldown);
		level.player.transform.position = new Vector3(0f, 1f, 97f);
		level.player.transform.rotation = Quaternion.identity;
		Host.SetAxis("RightTrigger", 1f);
		// The i == 0 term lets the first frame run even though blur is still off before the dash
		// begins. Starting at z 97, the dash carries the player past z 100.
		for (int i = 0; i < 60 && (i == 0 || blur.enabled); i++) Host.Frame();
		Assert.True(level.player.transform.position.z > 100f);
	}

	[Fact]
	public void P6_Cull()
	{
		Start();
		for (int i = 0; i < 3; i++) Clone(new Vector3(5f, 1f, 5f + i));
		Host.Run(0.1f);
		// Health is lowered so the cull can be seen restoring it.
		level.player.currentHealth = 60;
		Host.Press("AButton");
		Host.Run(0.6f);
		Assert.Equal("Culling", State());
		Assert.Equal(100, level.player.currentHealth);
		Assert.Single(CloneManager.instance.clones);
		Assert.Equal(2, level.stats.clonesMurdered);
		// Cutting three clones down to one adds 2 to clonesMurdered and brings health back to 100.
		Assert.InRange(level.hud.cullIndicator.fillAmount, 0.5f, 0.7f);
		Host.Release("AButton");
		Host.Run(0.2f);
		Assert.Equal("Idle", State());
		// Releasing returns the player to Idle, and the indicator fades without filling.
		Assert.True(level.hud.cullIndicator.color.a < 1f && level.hud.cullIndicator.fillAmount < 1f);
	}

	[Fact]
	public void P7_DeathAndRespawn()
	{
		Start();
		// A 2×2×2 checkpoint trigger at x 10. Touching it and walking away keeps it as
		// currentCheckpoint.
		CheckpointScript checkpoint = Level.Trigger<CheckpointScript>("Checkpoint", new Vector3(10f, 1f, 0f), new Vector3(2f, 2f, 2f));
		checkpoint.checkPointPanel = new GameObject("Panel");
		EnemyBeeScript bee = Target(0f, 20f);
		CloneController clone = Clone(new Vector3(-4f, 1f, -4f));
		Host.Frame();
		level.player.transform.position = checkpoint.transform.position;
		Host.Frame();
		level.player.transform.position = Vector3.up;
		Host.Frame();
		Assert.Equal(checkpoint, level.player.currentCheckpoint);

		// 30 damage from a bee takes health from 100 to 70. It plays a hurt sound, tints the model
		// red and shakes the camera.
		level.player.TakeDamage(30, bee.gameObject);
		Assert.Equal(70, level.player.currentHealth);
		Assert.Contains(level.player.playerAudio.clip, level.audioManager.playerHurtSounds);
		Assert.Equal(Color.red, level.playerAnimator.GetComponent<Renderer>().materials[0].GetColor("_Tint"));
		Host.Frame();
		Assert.NotEqual(new Vector3(0f, 11f, -12f), Camera.main.transform.position);

		VignetteAndChromaticAberration vignette = Camera.main.GetComponent<VignetteAndChromaticAberration>();
		float baseVignette = vignette.intensity;
		// The effects are pushed to extreme values so the death can be seen resetting them.
		vignette.intensity = 5f;
		vignette.chromaticAberration = 25f;
		Camera.main.GetComponent<CameraMotionBlur>().enabled = true;
		// killed in flight: no Landing, he stays dead until the respawn
		level.player.transform.position = new Vector3(0f, 8f, 0f);
		level.player.SetStateToFlying(Vector3.zero);
		// 80 damage against 70 health kills the player while Flying.
		level.player.TakeDamage(80, bee.gameObject);
		Assert.Equal("Death", State());
		Assert.Equal(level.audioManager.playerDeathClip, level.player.playerAudio.clip);
		Assert.True(level.player.playerAudio.isPlaying);
		Assert.Equal(baseVignette, vignette.intensity);
		Assert.Equal(0.2f, vignette.chromaticAberration);
		Assert.False(Camera.main.GetComponent<CameraMotionBlur>().enabled);

		// Respawn happens between 4.9 and 5.1 s after death. It removes the bee and the clone,
		// moves the player to the checkpoint and restores full health in Idle.
		Host.Run(4.9f);
		Assert.Equal("Death", State());
		Assert.True(bee != null);
		Host.Run(0.2f);
		Assert.True(bee == null && clone == null);
		Assert.Equal(checkpoint.transform.position, level.player.transform.position);
		Assert.Equal(100, level.player.currentHealth);
		Assert.Equal("Idle", State());
	}

	[Fact]
	public void P7_DeathWithoutCheckpoint()
	{
		foreach (bool waves in new[] { false, true })
		{
			Start();
			Host.AddScene("Level", () => { });
			Host.AddScene("StatsScreen_GameOver", () => { });
			// With a WaveSpawner present, dying without a checkpoint loads the stats screen;
			// without one, it reloads "Level".
			if (waves) new GameObject("Waves").AddComponent<WaveSpawner>();
			// Walking right for half a second carries the player into this kill box at x 3.
			Level.Trigger<KillBoxScript>("KillBox", new Vector3(3f, 1f, 0f), new Vector3(1f, 4f, 4f));
			Host.SetAxis("Horizontal", 1f);
			Host.Run(0.5f);
			Host.SetAxis("Horizontal", 0f);
			Assert.Equal("Death", State());
			Host.Run(5f);
			Assert.Equal(waves ? "StatsScreen_GameOver" : "Level", Application.loadedLevelName);
		}
	}

	[Fact]
	public void P8_PowerUp()
	{
		Start();
		EnemyBeeScript bee = Target(0f, 2f);
		MeshRenderer axe = level.player.axeObject.GetComponent<MeshRenderer>();
		VignetteAndChromaticAberration vignette = Camera.main.GetComponent<VignetteAndChromaticAberration>();
		float baseVignette = vignette.intensity;
		Tap(KeyCode.P);
		Assert.StartsWith("AxePowerUp", axe.materials[1].name);
		ParticleSystem particle = level.player.axeObject.GetComponentInChildren<ParticleSystem>();
		Assert.True(particle.isPlaying);
		// The vignette is still rising on the first frame, between base + 0.1 and vignetteAmount −
		// 1. It reaches vignetteAmount by 1 s.
		Assert.InRange(vignette.intensity, baseVignette + 0.1f, level.player.vignetteAmount - 1f);
		// a light hit while powered up leaves a basic clone
		Tap("LightAttack");
		Host.Run(1f);
		Assert.Equal(level.player.vignetteAmount, vignette.intensity);
		// The hit while powered up leaves a CloneNoCombo.
		Assert.Equal("CloneNoCombo(Clone)", Object.FindObjectOfType<CloneController>().name);
		CloneManager.instance.ClearAllClones();

		// a cutscene comes in; the power-up still ends on time
		level.player.SetStateToCutscene();
		// Runs the full powerUpTimer while in a cutscene, after which the axe material, the
		// particles and the vignette are back as before.
		Host.Run(level.player.powerUpTimer);
		Assert.StartsWith("AxeHandle", axe.materials[1].name);
		Assert.False(particle.isPlaying);
		Assert.Equal(baseVignette, vignette.intensity);
		level.player.SetStateToIdle();
		// P again while powered up: the axe and the vignette still go back as they were.
		Tap(KeyCode.P);
		Assert.StartsWith("AxePowerUp", axe.materials[1].name);
		Host.Run(1f);
		Tap(KeyCode.P);
		Host.Run(level.player.powerUpTimer + 1f);
		Assert.StartsWith("AxeHandle", axe.materials[1].name);
		Assert.Equal(baseVignette, vignette.intensity);
		bee.transform.position = new Vector3(0f, 1f, 2f);
		int health = bee.health;
		Tap("LightAttack");
		Host.Run(1f);
		// Once the power-up is over, a light hit takes its usual 10 and leaves no clone.
		Assert.Equal(health - 10, bee.health);
		Assert.Null(Object.FindObjectOfType<CloneController>());
	}

	[Fact]
	public void P9_GrabbedAndThrown()
	{
		Start();
		GameObject holder = new GameObject("Holder");
		holder.transform.position = new Vector3(2f, 4f, 0f);
		level.player.SetStateToGrabbed(holder);
		Host.Frame();
		holder.transform.position = new Vector3(3f, 5f, 1f);
		Host.Frame();
		Assert.Equal("Flying", State());
		Assert.False(level.player.GetComponent<Collider>().enabled);
		// While grabbed, the player follows the holder 1.5 below it, from y 5 to 3.5, with its
		// collider off.
		Assert.Equal(new Vector3(3f, 3.5f, 1f), level.player.transform.position);
		Object.Destroy(holder);
		Host.Run(0.1f);
		// Destroying the holder frees the player, turns its collider back on, and gives control
		// back.
		Assert.True(level.player.GetComponent<Collider>().enabled);
		Host.SetAxis("Vertical", 1f);
		Host.Frame();
		Host.SetAxis("Vertical", 0f);
		Assert.Equal("Run", State());

		// A strong launch switches the camera to Thrown. The loop waits up to 300 frames for the
		// Landing state.
		level.player.SetStateToFlying(new Vector3(0f, 300f, 300f));
		Host.Frame();
		Assert.Equal("Thrown", CurrentState(level.cameraController));
		Assert.True(Body.velocity.y > 0f && Body.velocity.z > 5f);
		for (int i = 0; i < 300 && State() == "Flying"; i++) Host.Frame();
		Assert.Equal("Landing", State());
		Assert.Equal("Transition", CurrentState(level.cameraController));
		Host.Run(0.4f);
		Host.SetAxis("Vertical", 1f);
		Host.Frame();
		Assert.Equal("Run", State());
		// Launched from the ground, it flies until it comes down again.
		Host.SetAxis("Vertical", 0f);
		level.player.SetStateToFlying(new Vector3(0f, 500f, 0f));
		Host.Frame();
		Assert.Equal("Flying", State());
		for (int i = 0; i < 300 && State() == "Flying"; i++) Host.Frame();
		Assert.Equal("Landing", State());
	}

	[Fact]
	public void P10_Gear()
	{
		Start();
		PlayerController_v2 next = null;
		// The "Next" scene builds its own managers, camera and player, and keeps that player in
		// next.
		Host.AddScene("Next", () =>
		{
			Level.Managers(out _, out _);
			Level.MainCamera();
			next = Level.Player(Vector3.up, out _);
		});
		StatsManager stats = level.stats;
		// Equip on gear that is still locked puts nothing in the hand slot.
		stats.iceBoxHand.Equip();
		Host.Frame();
		Assert.Null(level.player.handSlot.GetComponentInChildren<Equipment>());
		// Unlocking shows the banner with the gear's name.
		stats.UnlockEquipment(stats.iceBoxHand);
		Assert.False(stats.iceBoxHand.isLocked);
		Assert.True(level.gameScreen.achievementBanner.activeSelf);
		Assert.Equal("iceBoxHand", level.gameScreen.unlockedEquipmentText.text);
		stats.iceBoxHand.Equip();
		Host.Frame();
		stats.chackinHand.isLocked = false;
		stats.chackinHand.Equip();
		level.player.EquipGear(stats.spiderHead);
		Host.Frame();
		// A second hand replaces the first, so only chackinHand is left in the slot and recorded
		// as equipped.
		Assert.Equal("chackinHand", Assert.Single(level.player.handSlot.GetComponentsInChildren<Equipment>()).name);
		Assert.Equal("spiderHead", level.player.headSlot.GetComponentInChildren<Equipment>().name);
		Assert.Equal(stats.chackinHand, stats.currentlyEquippedHand);
		Host.Run(GameScreen.instance.bannerDuration);
		Assert.False(level.gameScreen.achievementBanner.activeSelf);

		Application.LoadLevel("Next");
		Host.Run(0.1f);
		Assert.Equal("chackinHand", next.handSlot.GetComponentInChildren<Equipment>().name);
		// The next level's player gets the same hand and head after the load.
		Assert.Equal("spiderHead", next.headSlot.GetComponentInChildren<Equipment>().name);
	}

	[Fact]
	public void P11_Keys()
	{
		Start();
		Tap(KeyCode.Escape);
		Assert.True(Host.QuitRequested);
		Host.AddScene("Level", () => { });
		// N reloads "Level" after one frame, and Escape asks to quit.
		Tap(KeyCode.N);
		Host.Frame();
		Assert.Equal("Level", Application.loadedLevelName);

		foreach (KeyCode key in new[] { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3 })
		{
			Start();
			Scenes(() => { });
			Tap(key);
			// Keys 1 to 3 load Tutorial, Main and Final within 1.1 s, the same as the menu's level
			// buttons.
			Host.Run(1.1f);
			Assert.Equal(key == KeyCode.Alpha1 ? "Tutorial" : key == KeyCode.Alpha2 ? "Main" : "Final", Application.loadedLevelName);
		}
	}

	[Fact]
	public void P11_HamHand()
	{
		Start();
		Host.SetAxis("Horizontal", 1f);
		Host.Run(1f, 0.05f);
		Host.SetAxis("Horizontal", 0f);
		Host.Run(19.5f, 0.05f);
		// After the player stops, the ham hand is still locked 19.5 s later and unlocked 1 s after
		// that, with the unlock banner naming it.
		Assert.True(level.stats.hamHand.isLocked);
		Host.Run(1f, 0.05f);
		Assert.False(level.stats.hamHand.isLocked);
		Assert.Equal("hamHand", level.gameScreen.unlockedEquipmentText.text);
	}
}
