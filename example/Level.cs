// Builds, in place of the missing scenes, prefabs and animation assets, the objects a level holds:
// ground, managers, the main camera with its effects, the HUD, the player with its model's clips
// and their events, clone prefabs and enemies. Art is blank placeholders. The example plays it;
// the tests reuse these builders for their own levels.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Holds the components that Build creates, so callers reach the player, its model's Animator and
/// the managers without searching for them. Every other builder here is static and returns the
/// object it made.
/// </summary>
public class Level
{
	public GameManager gameManager;
	public StatsManager stats;
	public AudioManager audioManager;
	public CameraController cameraController;
	public GameScreen gameScreen;
	public HUDScript hud;
	public PlayerController_v2 player;
	/// <summary>
	/// This Animator is on the player's Model child, not on the root. The stub's Animator sends
	/// clip events only to components on its own GameObject, so the events reach
	/// PlayerAnimatorWrapper and not PlayerController_v2.
	/// </summary>
	public Animator playerAnimator;

	/// <summary>
	/// A new world with the ground, the managers, the main camera, the HUD and the player.
	/// </summary>
	public static Level Build(Vector3 playerPosition)
	{
		Host.Reset();
		Level level = new Level();
		// The ground's top face lies at y = 0: its centre is at -0.5 and it is 1 unit tall. A body
		// placed at y = 1, as the example places the player, starts one unit above it.
		Ground(new Vector3(0f, -0.5f, 0f), new Vector3(200f, 1f, 200f));
		level.gameManager = Managers(out level.stats, out level.audioManager);
		level.gameScreen = GameScreenBanner();
		level.cameraController = MainCamera();
		level.hud = Hud();
		// Besides the controller, Player returns the Animator on the player's Model child through
		// the out parameter.
		level.player = Player(playerPosition, out level.playerAnimator);
		return level;
	}

	// --- placeholders ---

	public static AudioClip Clip(string name, float length = 0.5f)
	{
		// The sample count is length times 44100 Hz, in mono. The default 0.5 s gives 22050
		// samples, which AudioClip.Create turns back into 0.5 s.
		return AudioClip.Create(name, (int)(length * 44100), 1, 44100, false);
	}

	/// <summary>
	/// Only the float parameter can be set. A handler that takes a float gets parameter, which
	/// defaults to 0.
	/// </summary>
	public static AnimationEvent Event(float time, string function, float parameter = 0f)
	{
		return new AnimationEvent { time = time, functionName = function, floatParameter = parameter };
	}

	public static AnimationClip Anim(string name, float length, bool loop, params AnimationEvent[] events)
	{
		// Loop and Once are the only choices. Events can be passed in any order, because AddEvent
		// keeps the clip's list sorted by time.
		AnimationClip clip = new AnimationClip { name = name, length = length, wrapMode = loop ? WrapMode.Loop : WrapMode.Once };
		foreach (AnimationEvent e in events) clip.AddEvent(e);
		return clip;
	}

	/// <summary>
	/// Puts the Animator on a new child named Model, not on owner. The first clip given is the
	/// state the stub's Animator starts in when it is enabled.
	/// </summary>
	public static Animator Model(GameObject owner, params AnimationClip[] clips)
	{
		GameObject model = new GameObject("Model");
		model.transform.SetParent(owner.transform, false);
		Animator animator = model.AddComponent<Animator>();
		animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = clips };
		return animator;
	}

	public static Material Tinted(string name)
	{
		// Each call makes a new material, so objects never share one, even when two calls use the
		// same name, such as Body. _Tint starts white.
		Material material = new Material(Shader.Find("Standard")) { name = name };
		material.SetColor("_Tint", Color.white);
		return material;
	}

	public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		child.transform.localPosition = localPosition;
		// The layer is copied once, when the child is made. Body therefore runs before any Child
		// call in PlayerBody and Enemy, so those children start on Player or Enemies.
		child.layer = parent.layer;
		return child;
	}

	public static ParticleSystem Particle(string name, bool loop = false, float duration = 1f)
	{
		// Only loop and duration are set. With the defaults the effect plays once for one second.
		ParticleSystem particle = Host.Prefab(name).AddComponent<ParticleSystem>();
		particle.loop = loop;
		particle.duration = duration;
		return particle;
	}

	public static GameObject Ground(Vector3 center, Vector3 size)
	{
		GameObject ground = new GameObject("Ground");
		ground.transform.position = center;
		ground.AddComponent<BoxCollider>().size = size;
		return ground;
	}

	/// <summary>
	/// The box is a trigger collider of the given size. T is added after the collider and returned
	/// in place of the GameObject.
	/// </summary>
	public static T Trigger<T>(string name, Vector3 position, Vector3 size) where T : Component
	{
		GameObject box = new GameObject(name);
		box.transform.position = position;
		BoxCollider collider = box.AddComponent<BoxCollider>();
		collider.size = size;
		collider.isTrigger = true;
		return box.AddComponent<T>();
	}

	static RectTransform Rect(string name)
	{
		// An object created with typeof(RectTransform) has a RectTransform as its transform, which
		// is why the cast holds. The UI objects made here are not parented to a canvas or to one
		// another.
		return (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
	}

	public static T Ui<T>(string name) where T : Component
	{
		return Rect(name).gameObject.AddComponent<T>();
	}

	// --- managers and prefabs ---

	/// <summary>
	/// GameManager with the prefabs it hands out, EnemyManager, CloneManager, TrashManager,
	/// StatsManager with its gear and AudioManager with blank clips.
	/// </summary>
	public static GameManager Managers(out StatsManager stats, out AudioManager audioManager)
	{
		// Only GameManager is returned. EnemyManager, CloneManager and TrashManager are created
		// and not kept, so other code reaches them on its own; Program reads
		// CloneManager.instance.
		GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
		new GameObject("EnemyManager").AddComponent<EnemyManager>();
		new GameObject("CloneManager").AddComponent<CloneManager>();
		new GameObject("TrashManager").AddComponent<TrashManager>();
		stats = new GameObject("StatsManager").AddComponent<StatsManager>();
		// Every public Equipment field gets a placeholder named after the field. A name ending in
		// Hand gives a Hand item and any other name gives Head: a field named fooHand gets Hand,
		// and fooHat gets Head.
		foreach (FieldInfo f in typeof(StatsManager).GetFields())
			if (f.FieldType == typeof(Equipment)) f.SetValue(stats, Gear(f.Name, f.Name.EndsWith("Hand") ? Equipment.EquipmentType.Hand : Equipment.EquipmentType.Head));
		audioManager = new GameObject("AudioManager").AddComponent<AudioManager>();
		// Every public AudioClip field gets a half-second clip named after the field. Every
		// AudioClip[] field gets a pair named with the suffixes 1 and 2. Fields of other types
		// keep their defaults.
		foreach (FieldInfo f in typeof(AudioManager).GetFields())
		{
			if (f.FieldType == typeof(AudioClip)) f.SetValue(audioManager, Clip(f.Name));
			else if (f.FieldType == typeof(AudioClip[])) f.SetValue(audioManager, new[] { Clip(f.Name + "1"), Clip(f.Name + "2") });
		}
		manager.rangedObject = RangedObject();
		// The single Destroy event sits at 0.5 s, the clip's very end. The stub's Animator fires
		// an event at the end time only in the tick that finishes a Once clip.
		manager.throwHelper = Helper("ThrowHelper", typeof(ThrowHelperAnimatorWrapper), null, Anim("Throw", 0.5f, false, Event(0.5f, "Destroy")));
		// The trail starts at 0.1 s and stops at 0.6 s, then Destroy runs at the 0.8 s end.
		// ExecuteHelper uses the same pattern over 1 s.
		manager.radialHelper = Helper("RadialHelper", typeof(RadialHelperAnimatorWrapper), null,
			Anim("Radial", 0.8f, false, Event(0.1f, "StartTrailRender"), Event(0.6f, "StopTrailRender"), Event(0.8f, "Destroy")));
		// ExecuteHelper is the only helper that also gets a script on its root, in addition to the
		// wrapper on its animated child.
		manager.executeHelper = Helper("ExecuteHelper", typeof(ExecuteHelperAnimatorWrapper), typeof(ExecuteHelperScript),
			Anim("Execute", 1f, false, Event(0.1f, "StartTrailRender"), Event(0.6f, "StopTrailRender"), Event(1f, "Destroy")));
		// The four clone prefabs are built the same way and differ only in name.
		manager.cloneNoCombo = ClonePrefab("CloneNoCombo");
		manager.cloneRadial = ClonePrefab("CloneRadial");
		manager.cloneExecute = ClonePrefab("CloneExecute");
		manager.cloneThrow = ClonePrefab("CloneThrow");
		manager.ragdoll = Ragdoll();
		// The execute effect has a trigger sphere of radius 4, with ExecuteAttackObject on the
		// same object.
		GameObject execute = Host.Prefab("ExecuteParticle");
		SphereCollider executeArea = execute.AddComponent<SphereCollider>();
		executeArea.radius = 4f;
		executeArea.isTrigger = true;
		execute.AddComponent<ExecuteAttackObject>();
		manager.executeParticle = execute;
		manager.radialParticle = Particle("RadialParticle").gameObject;
		GameObject lightning = Host.Prefab("LightningTrail");
		lightning.AddComponent<LineRenderer>();
		manager.lightningTrail = lightning.AddComponent<LightningTrailScript>();
		return manager;
	}

	public static Equipment Gear(string name, Equipment.EquipmentType type)
	{
		// The item's name, its description and its picture's name all come from name. For example,
		// Gear("x", ...) gives the description "The x.".
		Equipment gear = Host.Prefab(name).AddComponent<Equipment>();
		gear.name = name;
		gear.description = "The " + name + ".";
		gear.type = type;
		gear.picture = new Sprite { name = name };
		return gear;
	}

	public static GameObject AxeTrail()
	{
		// Each call makes a separate trail with a 0.3 s TrailRenderer, so the combo system and
		// each helper wrapper hold their own trail.
		GameObject trail = Host.Prefab("AxeTrail");
		trail.AddComponent<TrailRenderer>().time = 0.3f;
		trail.AddComponent<AxeTrailScript>();
		return trail;
	}

	// A helper root with the animated child whose clip's events call the wrapper.
	static GameObject Helper(string name, Type wrapper, Type rootScript, AnimationClip clip)
	{
		GameObject root = Host.Prefab(name);
		// rootScript may be null, and only ExecuteHelper passes one.
		if (rootScript != null) root.AddComponent(rootScript);
		Animator animator = Model(root, clip);
		// The wrapper goes on the Model child, where the stub's Animator delivers the clip's
		// events; it does not go on the root.
		Component script = animator.gameObject.AddComponent(wrapper);
		// Only the radial and execute wrappers get an axe trail and an Axe child at the model's
		// origin to parent it. The throw wrapper gets neither.
		if (script is RadialHelperAnimatorWrapper radial)
		{
			radial.axeTrail = AxeTrail();
			radial.trailRendererParent = Child(animator.gameObject, "Axe", Vector3.zero).transform;
		}
		else if (script is ExecuteHelperAnimatorWrapper execute)
		{
			execute.axeTrail = AxeTrail();
			execute.trailRendererParent = Child(animator.gameObject, "Axe", Vector3.zero).transform;
		}
		return root;
	}

	static GameObject RangedObject()
	{
		GameObject axe = Host.Prefab("ThrownAxe");
		axe.AddComponent<Rigidbody>();
		axe.AddComponent<SphereCollider>().radius = 0.3f;
		axe.AddComponent<ProjectileObjectScript>();
		// Flying is listed first, so the thrown axe starts in it, and it loops until another state
		// is played.
		Model(axe, Anim("Flying", 0.5f, true), Anim("Landing", 0.3f, false));
		return axe;
	}

	static GameObject Ragdoll()
	{
		GameObject ragdoll = Host.Prefab("Ragdoll");
		ragdoll.AddComponent<Rigidbody>();
		ragdoll.AddComponent<BoxCollider>();
		// The ragdoll gets its own Body material, separate from the player's and the clones'.
		ragdoll.AddComponent<SkinnedMeshRenderer>().sharedMaterials = new[] { Tinted("Body") };
		return ragdoll;
	}

	// --- camera and screens ---

	public static CameraController MainCamera()
	{
		GameObject go = new GameObject("Main Camera");
		// The MainCamera tag is the one Camera.main looks for.
		go.tag = "MainCamera";
		go.AddComponent<Camera>();
		go.AddComponent<DepthOfField>();
		go.AddComponent<VignetteAndChromaticAberration>();
		// Motion blur is present but starts disabled. Depth of field and vignette start enabled.
		go.AddComponent<CameraMotionBlur>().enabled = false;
		return go.AddComponent<CameraController>();
	}

	public static GameScreen GameScreenBanner()
	{
		GameScreen screen = Ui<GameScreen>("GameScreen");
		// The banner is a separate root object, not a child of the screen, and it starts inactive.
		// The unlock text sits on the banner itself.
		screen.achievementBanner = Rect("AchievementBanner").gameObject;
		screen.achievementBanner.SetActive(false);
		screen.unlockedEquipmentText = screen.achievementBanner.AddComponent<Text>();
		return screen;
	}

	public static HUDScript Hud()
	{
		HUDScript hud = Ui<HUDScript>("HUD");
		hud.healthBar = Ui<Slider>("HealthBar");
		// The slider's fill is a separate Image object whose RectTransform is assigned directly;
		// it is not parented under the slider.
		hud.healthBar.fillRect = Ui<Image>("Fill").GetComponent<RectTransform>();
		hud.cullIndicator = Ui<Image>("CullIndicator");
		hud.dashCooldown = Ui<Image>("DashCooldown");
		hud.portrait = Ui<Image>("Portrait");
		hud.background = Ui<Image>("Background");
		hud.healthBarDefault = Color.white;
		hud.redFlash = Color.red;
		hud.greenFlash = Color.green;
		// The three-argument constructor sets alpha to 1, so this is opaque blue.
		hud.cullComplete = new Color(0f, 0f, 1f);
		return hud;
	}

	// --- the player and its clones ---

	/// <summary>
	/// The player model's clips, with the events that the missing animation assets call.
	/// </summary>
	public static AnimationClip[] PlayerClips()
	{
		// Each call makes new clips, so the player and each clone never share clip objects. Idle
		// comes first, so every model starts idle. Each attack runs its steps in one order: trail
		// on, hit check, buffering, trail off, EndAttack, then SetStateToIdle at the clip's exact
		// end. The stub fires that last event only in the tick that finishes the clip. MoveForward
		// is the only event with a float parameter, 0.5.
		return new[] {
			Anim("Idle", 1f, true),
			Anim("Run", 0.6f, true, Event(0.15f, "Footsteps"), Event(0.45f, "Footsteps")),
			Anim("LightAttack1", 0.5f, false, Event(0.05f, "StartTrailRenderer"), Event(0.2f, "LightAttackHitCheck"), Event(0.25f, "BeginBuffering"),
				Event(0.3f, "StopTrailRenderer"), Event(0.45f, "EndAttack"), Event(0.5f, "SetStateToIdle")),
			Anim("LightAttack2", 0.5f, false, Event(0.05f, "StartTrailRenderer"), Event(0.2f, "LightAttackHitCheck"), Event(0.25f, "BeginBuffering"),
				Event(0.3f, "StopTrailRenderer"), Event(0.45f, "EndAttack"), Event(0.5f, "SetStateToIdle")),
			Anim("HeavyAttack", 0.7f, false, Event(0.1f, "MoveForward", 0.5f), Event(0.3f, "StopMoving"), Event(0.35f, "HeavyAttackHitCheck"),
				Event(0.4f, "BeginBuffering"), Event(0.65f, "EndAttack"), Event(0.7f, "SetStateToIdle")),
			Anim("Throw", 0.6f, false, Event(0.55f, "EndAttack"), Event(0.6f, "SetStateToIdle")),
			Anim("RadialAttack", 0.8f, false, Event(0.4f, "RadialAttackHitCheck"), Event(0.75f, "EndAttack"), Event(0.8f, "SetStateToIdle")),
			Anim("ExecuteAttack", 1f, false, Event(0.5f, "ExecuteAttackHitCheck"), Event(0.95f, "EndAttack"), Event(1f, "SetStateToIdle")),
			Anim("Dodge", 0.4f, false),
			Anim("Dash", 0.3f, false),
			Anim("Culling", 1f, false, Event(0.5f, "CullClones")),
			Anim("Death", 1.5f, false),
			Anim("Flying", 0.5f, true),
			Anim("Landing", 0.3f, false, Event(0.3f, "SetStateToIdle"))
		};
	}

	// The parts players, clones and enemies share: a body, a collider, a sound source and a hit flash.
	internal static Rigidbody Body(GameObject root, Vector3 position, string layer)
	{
		root.transform.position = position;
		root.layer = LayerMask.NameToLayer(layer);
		Rigidbody body = root.AddComponent<Rigidbody>();
		// The collider is a 1 × 2 × 1 box, two units tall, centred on the root.
		root.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
		root.AddComponent<AudioSource>();
		// Every body flashes red for 0.1 s.
		HitFlash flash = root.AddComponent<HitFlash>();
		flash.flashColor = Color.red;
		flash.flashTime = 0.1f;
		// The Rigidbody is returned so that callers can adjust it, as Enemy does by making it
		// kinematic.
		return body;
	}

	static GameObject PlayerBody(GameObject root, Vector3 position)
	{
		// Player and ClonePrefab share this setup, so clones get the same combo system, axe trail
		// and target points as the player.
		Body(root, position, "Player");
		ComboSystemScript combo = root.AddComponent<ComboSystemScript>();
		combo.axeTrail = AxeTrail();
		// TrailParent sits at (0.5, 0, 0.5), the same local spot as the player's Axe child.
		combo.trailRendererParent = Child(root, "TrailParent", new Vector3(0.5f, 0f, 0.5f)).transform;
		GameObject targets = Child(root, "EnemyTargets", Vector3.zero);
		targets.AddComponent<EnemyTargets>();
		// Four TargetPoint children sit 1.5 units away in front, behind, left and right. For
		// example, forward gives local (0, 0, 1.5).
		foreach (Vector3 p in new[] { Vector3.forward, Vector3.back, Vector3.left, Vector3.right })
			Child(targets, "TargetPoint", p * 1.5f).AddComponent<TargetPoint>();
		return root;
	}

	public static PlayerController_v2 Player(Vector3 position, out Animator animator)
	{
		GameObject root = PlayerBody(new GameObject("Player"), position);
		// Only the player is tagged; clone prefabs built from the same body are not.
		root.tag = "Player";
		PlayerController_v2 player = root.AddComponent<PlayerController_v2>();
		// dodgeRollCurve falls in a straight line from 1 at time 0 to 0.5 at time 1, so it gives
		// 0.75 at time 0.5. dashAttackCurve stays at 1 throughout.
		player.dodgeRollCurve = AnimationCurve.Linear(0f, 1f, 1f, 0.5f);
		player.dashAttackCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
		player.rampSpeed = 4f;
		player.dashRampSpeed = 4f;
		player.cloneCullParticle = Particle("CullParticle");
		GameObject powerUp = Host.Prefab("PowerUpParticle");
		// The power-up effect keeps its ParticleSystem on a Sparks child, not on its root.
		Child(powerUp, "Sparks", Vector3.zero).AddComponent<ParticleSystem>();
		player.powerUpParticle = powerUp;
		GameObject axe = Child(root, "Axe", new Vector3(0.5f, 0f, 0.5f));
		// The axe's renderer has two material slots, head then handle. axePowerUpMaterial is a
		// separate material that is not placed on the renderer here.
		axe.AddComponent<MeshRenderer>().sharedMaterials = new[] { Tinted("AxeHead"), Tinted("AxeHandle") };
		player.axeObject = axe;
		player.axePowerUpMaterial = Tinted("AxePowerUp");
		player.handSlot = Child(root, "HandSlot", new Vector3(0.5f, 0.5f, 0f)).transform;
		player.headSlot = Child(root, "HeadSlot", new Vector3(0f, 1f, 0f)).transform;
		// The Animator, its wrapper and the body renderer all sit on the same Model child.
		animator = Model(root, PlayerClips());
		PlayerAnimatorWrapper wrapper = animator.gameObject.AddComponent<PlayerAnimatorWrapper>();
		wrapper.footstepParticle = Particle("FootstepParticle");
		animator.gameObject.AddComponent<SkinnedMeshRenderer>().sharedMaterials = new[] { Tinted("Body") };
		return player;
	}

	public static GameObject ClonePrefab(string name)
	{
		// Built at the origin from the same body and clips as the player. It has a NavMeshAgent
		// and CloneController instead of PlayerController_v2, and its wrapper has no footstep
		// particle.
		GameObject root = PlayerBody(Host.Prefab(name), Vector3.zero);
		root.AddComponent<NavMeshAgent>();
		root.AddComponent<CloneController>();
		Animator animator = Model(root, PlayerClips());
		animator.gameObject.AddComponent<PlayerAnimatorWrapper>();
		animator.gameObject.AddComponent<SkinnedMeshRenderer>().sharedMaterials = new[] { Tinted("Body") };
		return root;
	}

	// --- enemies ---

	// The parts every enemy has: agent, kinematic body, collider, sound, model, a weak point on
	// layer Weakpoint, hit sparks at an emission point, a target glow and a dead prefab.
	public static T Enemy<T>(string name, Vector3 position) where T : EnemyBaseScript
	{
		GameObject root = new GameObject(name);
		root.AddComponent<NavMeshAgent>();
		// Body sets the position and the Enemies layer before any child exists, so EmissionPoint,
		// TargetGlow and the Model start on Enemies. The body is made kinematic.
		Body(root, position, "Enemies").isKinematic = true;
		T enemy = root.AddComponent<T>();
		enemy.emissionPoint = Child(root, "EmissionPoint", Vector3.up);
		// hitSparks is a one-entry array holding one HitSparks effect.
		enemy.hitSparks = new[] { Particle("HitSparks").gameObject };
		enemy.targetGlow = Glow(root);
		GameObject weakPoint = Child(root, "WeakPoint", Vector3.zero);
		// WeakPoint is the only child moved off Enemies, which it had copied from the root, onto
		// Weakpoint.
		weakPoint.layer = LayerMask.NameToLayer("Weakpoint");
		SphereCollider area = weakPoint.AddComponent<SphereCollider>();
		area.radius = 0.75f;
		area.isTrigger = true;
		weakPoint.AddComponent<WeakPoint>();
		// The model starts in Idle. Its single material is named after the enemy, for example Bee.
		Model(root, Anim("Idle", 1f, true), Anim("Hurt", 0.3f, false)).gameObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { Tinted(name) };
		return enemy;
	}

	// The glow the player's auto-target plays on the enemy it picks and pauses when it lets go.
	public static ParticleSystem Glow(GameObject enemy)
	{
		ParticleSystem glow = Child(enemy, "TargetGlow", Vector3.zero).AddComponent<ParticleSystem>();
		// With playOnAwake off, the glow stays still until something plays it.
		glow.playOnAwake = false;
		return glow;
	}

	public static GameObject DeadPrefab(string name)
	{
		GameObject dead = Host.Prefab(name);
		dead.AddComponent<Rigidbody>();
		dead.AddComponent<BoxCollider>();
		// The dead body's only clip is Death, played once, and it starts in that state.
		Model(dead, Anim("Death", 1f, false));
		return dead;
	}

	public static EnemyBeeScript Bee(Vector3 position)
	{
		EnemyBeeScript bee = Enemy<EnemyBeeScript>("Bee", position);
		// The bee sets damage 5 and an agent speed of 6; the beetle sets neither.
		bee.damage = 5;
		bee.deadPrefab = DeadPrefab("DeadBee");
		bee.idleClip = Clip("BeeIdle");
		bee.attackClip = Clip("BeeAttack");
		bee.deathClip = Clip("BeeDeath");
		bee.GetComponent<NavMeshAgent>().speed = 6f;
		return bee;
	}

	public static EnemyBeetleScript Beetle(Vector3 position)
	{
		EnemyBeetleScript beetle = Enemy<EnemyBeetleScript>("Beetle", position);
		beetle.deadPrefab = DeadPrefab("DeadBeetle");
		beetle.idleClip = Clip("BeetleIdle");
		beetle.projectileLaunchClip = Clip("BeetleLaunch");
		// The cannon sits 0.5 up and 0.5 forward of the beetle's root. Each beetle gets its own
		// projectile prefab, fire pit included.
		beetle.cannon = Child(beetle.gameObject, "Cannon", new Vector3(0f, 0.5f, 0.5f)).transform;
		beetle.projectilePrefab = Projectile();
		return beetle;
	}

	public static EnemyProjectileScript Projectile()
	{
		GameObject ball = Host.Prefab("Projectile");
		ball.AddComponent<Rigidbody>();
		EnemyProjectileScript projectile = ball.AddComponent<EnemyProjectileScript>();
		// The arc rises from 0 at time 0 to 1 at time 0.5, then falls to -1 at time 1.5. With the
		// stub's linear Evaluate, time 1 gives 0 and time 1.25 gives -0.5.
		projectile.projectileArc = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1.5f, -1f));
		projectile.tarBall = Child(ball, "TarBall", Vector3.zero);
		projectile.smokeTrail = Child(ball, "Smoke", Vector3.zero).AddComponent<ParticleSystem>();
		GameObject pit = Host.Prefab("FirePit");
		BoxCollider area = pit.AddComponent<BoxCollider>();
		// The fire pit is a 3 × 2 × 3 trigger box.
		area.size = new Vector3(3f, 2f, 3f);
		area.isTrigger = true;
		// The fire sound lasts five seconds, which is 5 × 44100 = 220500 samples.
		pit.AddComponent<AudioSource>().clip = Clip("Fire", 5f);
		pit.AddComponent<FirePitScript>();
		projectile.firePitPrefab = pit;
		return projectile;
	}
}
