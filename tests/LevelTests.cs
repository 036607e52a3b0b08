/*
 * Integration tests for level triggers, spawners, cameras, deer, tutorials and scene loading. Each
 * test builds a small level, adds scripted objects, then moves the player by setting its transform
 * and advancing the host clock. The static helpers at the top create trigger boxes, panels and
 * trash pieces that the tests share. Assertions check object lifetimes, timings, colours and
 * positions at points chosen just before and just after each expected change. The static manager
 * field carries the SceneManager created by Load into the asserts of L4_LevelLoading.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static Helpers;

// Level flow and triggers (jobs L1 to L10): each test builds a small level with Level.Build,
// adds the triggers and panels a job needs and walks the player in by placing it.
public class LevelTests
{
	/// <summary>
	/// Keeps the player's height at 1 so it matches the centre height Box uses. The following Frame
	/// lets trigger callbacks run before the caller asserts.
	/// </summary>
	static void Place(Level level, float x, float z)
	{
		level.player.transform.position = new Vector3(x, 1f, z);
		Host.Frame();
	}

	/// <summary>
	/// Each box is 4 units on a side, centred at height 1. A box at z 10 spans z 8 to 12, so Place
	/// at (0, 10) is inside it and Place at (0, 30) is outside.
	/// </summary>
	static T Box<T>(string name, float x, float z) where T : Component
	{
		return Level.Trigger<T>(name, new Vector3(x, 1f, z), new Vector3(4f, 4f, 4f));
	}

	/// <summary>
	/// Every panel gets an Animator because some scripts under test read or set animator bools on
	/// their panels, for example "Exit" in the UIFadeIn test. Panels start hidden unless active is
	/// passed.
	/// </summary>
	static GameObject Panel(string name, bool active = false)
	{
		GameObject panel = new GameObject(name);
		panel.AddComponent<Animator>();
		panel.SetActive(active);
		return panel;
	}

	/// <summary>
	/// Trash pieces sit at z 5 and height 0.5. The instance returned by materials[0] is the one the
	/// renderer draws with, so the test reads the same "_Tint" alpha that fading code changes.
	/// </summary>
	static Material TrashPiece(float x)
	{
		GameObject piece = new GameObject("Trash");
		piece.transform.position = new Vector3(x, 0.5f, 5f);
		piece.AddComponent<MeshRenderer>().sharedMaterials = new[] { Level.Tinted("Plate") };
		piece.AddComponent<Trash>();
		return piece.GetComponent<MeshRenderer>().materials[0];
	}

	[Fact]
	public void L1_Checkpoint()
	{
		// The clone is placed away from the checkpoint first, and the trash piece gives
		// ReloadCheckpoint something to fade.
		Level level = Start();
		CheckpointScript checkpoint = Box<CheckpointScript>("Checkpoint", 0f, 10f);
		checkpoint.checkPointPanel = new GameObject("CheckpointPanel");
		SpawnTrigger spawner = Box<SpawnTrigger>("SpawnTrigger", 20f, 0f);
		checkpoint.spawners = new[] { spawner };
		Material trash = TrashPiece(5f);
		CloneController clone = Clone(new Vector3(3f, 1f, 3f));
		Host.Run(0.1f);
		// Nothing has entered the box yet, so the panel must still be hidden.
		Assert.False(checkpoint.checkPointPanel.activeSelf);
		// A clone that gets there first does not take the checkpoint.
		clone.transform.position = new Vector3(0f, 1f, 10f);
		Host.Frame();
		Assert.Null(level.player.currentCheckpoint);
		Place(level, 0f, 10f);
		Assert.Same(checkpoint, level.player.currentCheckpoint);
		Assert.True(checkpoint.checkPointPanel.activeSelf);
		// The panel stays up between 2.9 s and 3.1 s after entry. These two checks bracket a
		// display time of about 3 s.
		Host.Run(2.9f);
		Assert.True(checkpoint.checkPointPanel.activeSelf);
		Host.Run(0.2f);
		Assert.False(checkpoint.checkPointPanel.activeSelf);

		// hasSpawned is set by hand so the test can see that ReloadCheckpoint clears it on every
		// listed spawner. The test also expects reloading to destroy the clone and start the trash
		// fade.
		spawner.hasSpawned = true;
		checkpoint.ReloadCheckpoint();
		Host.Run(0.5f);
		Assert.False(spawner.hasSpawned);
		Assert.True(clone == null);
		Assert.True(trash.GetColor("_Tint").a < 1f);
	}

	[Fact]
	public void L2_SpawnAndTrash()
	{
		Level level = Start();
		SpawnTrigger spawner = Box<SpawnTrigger>("SpawnTrigger", 0f, 10f);
		GameObject bug = Host.Prefab("Bug");
		// Spawn points are children of the spawner at (0, 1, 10). The second point's local offset
		// (3, 0, 5) puts its enemy at world (3, 1, 15), which is what the test asserts.
		spawner.spawnPoints = new SpawnPoint[2];
		for (int i = 0; i < 2; i++)
		{
			spawner.spawnPoints[i] = Level.Child(spawner.gameObject, "SpawnPoint", new Vector3(i * 3f, 0f, 5f)).AddComponent<SpawnPoint>();
			spawner.spawnPoints[i].enemyType = bug;
		}
		// A gravity-free rigidbody left inside the box does not trigger a spawn. Only the player
		// entering does, as the empty list checked before Place shows.
		GameObject rock = new GameObject("Rock");
		rock.transform.position = new Vector3(1f, 1f, 10f);
		rock.AddComponent<Rigidbody>().useGravity = false;
		rock.AddComponent<BoxCollider>();
		Material trash = TrashPiece(5f);
		Host.Run(0.1f);
		Assert.Empty(spawner.spawnedEnemies);
		Place(level, 0f, 10f);
		Assert.Equal(2, spawner.spawnedEnemies.Count);
		Assert.Equal(new Vector3(3f, 1f, 15f), spawner.spawnedEnemies[1].transform.position);
		// Leaving the box and entering it again keeps the count at 2. The trigger spawns once
		// until ReloadSpawnTrigger resets it.
		Place(level, 0f, 30f);
		Place(level, 0f, 10f);
		Assert.Equal(2, spawner.spawnedEnemies.Count);
		GameObject first = spawner.spawnedEnemies[0];
		spawner.ReloadSpawnTrigger();
		Host.Frame();
		Assert.True(first == null);
		Assert.False(spawner.hasSpawned);
		Assert.Empty(spawner.spawnedEnemies);

		// The tint fades to near zero within 0.5 s. The Trash object is destroyed between 3.0 s
		// and 3.1 s after ClearAllTrash.
		TrashManager.instance.ClearAllTrash();
		Host.Run(0.5f);
		Assert.True(trash.GetColor("_Tint").a <= 0.01f);
		Assert.NotNull(Object.FindObjectOfType<Trash>());
		Host.Run(2.6f);
		Assert.Null(Object.FindObjectOfType<Trash>());

		// Trash that starts before its manager is registered all the same.
		Host.Reset();
		Material early = TrashPiece(0f);
		new GameObject("TrashManager").AddComponent<TrashManager>();
		Host.Frame();
		TrashManager.instance.ClearAllTrash();
		Host.Run(0.5f);
		Assert.True(early.GetColor("_Tint").a <= 0.01f);
	}

	/// <summary>
	/// Grunt builds a prefab-style enemy with a collider and glow. Count matches Unity's "(Clone)"
	/// suffix, so Count("First") counts only spawned copies of "First" and never the prefab itself.
	/// </summary>
	static EnemyBaseScript Grunt(string name)
	{
		GameObject grunt = Host.Prefab(name);
		grunt.AddComponent<BoxCollider>();
		EnemyBaseScript enemy = grunt.AddComponent<EnemyBaseScript>();
		enemy.targetGlow = Level.Glow(grunt);
		return enemy;
	}

	static int Count(string name)
	{
		return System.Array.FindAll(Object.FindObjectsOfType<EnemyBaseScript>(), e => e.name == name + "(Clone)").Length;
	}

	[Fact]
	public void L3_WaveArena()
	{
		Level level = Start();
		WaveSpawner spawner = new GameObject("WaveSpawner").AddComponent<WaveSpawner>();
		spawner.initialStartTimer = 1f;
		spawner.waveStartDelay = 1f;
		spawner.mosquitoEveryNthWave = 2;
		spawner.spawnPoints = new[] { new GameObject("P0").transform, new GameObject("P1").transform };
		spawner.spawnPoints[0].position = new Vector3(30f, 1f, 30f);
		spawner.spawnPoints[1].position = new Vector3(-30f, 1f, 30f);
		spawner.waveSpawnerText = Level.Ui<Text>("WaveText");
		// Reflection fills every public EnemyBaseScript[] field in declaration order. The first
		// array gets two "First" enemies, the twentieth gets "Last", and every other array gets
		// one "Grunt". The waves can then be told apart by name.
		EnemyBaseScript first = Grunt("First"), grunt = Grunt("Grunt"), last = Grunt("Last");
		int n = 0;
		foreach (System.Reflection.FieldInfo f in typeof(WaveSpawner).GetFields())
			if (f.FieldType == typeof(EnemyBaseScript[]))
				f.SetValue(spawner, ++n == 1 ? new[] { first, first } : new[] { n == 20 ? last : grunt });
		// A mosquito parented under a prefab stands for the mosquito prefab.
		EnemyMosquitoScript mosquito = Level.Enemy<EnemyMosquitoScript>("Mosquito", Vector3.zero);
		mosquito.transform.SetParent(Host.Prefab("Prefabs").transform);
		mosquito.mosquitoGoal = spawner.spawnPoints[1];
		mosquito.fireParticle = Level.Particle("Fire").gameObject;
		spawner.mosquitoPrefab = mosquito;
		WaveTriggerBoxScript box = Box<WaveTriggerBoxScript>("WaveBox", 0f, 10f);
		box.spawner = spawner;
		box.wavePanel = Panel("WavePanel");
		box.levelBlocker = Panel("Blocker");
		box.deletedTree = new GameObject("Tree");
		Material trash = TrashPiece(5f);
		Host.Run(0.1f);
		Place(level, 0f, 10f);
		// Entering the wave box shows the wave panel and the blocker and hides the tree in one
		// step.
		Assert.True(box.wavePanel.activeSelf && box.levelBlocker.activeSelf && !box.deletedTree.activeSelf);
		// At 0.9 s after entry nothing has spawned yet and the trash is still opaque. By 1.2 s the
		// first wave is out and the trash has started to fade, which matches initialStartTimer of
		// 1.
		Host.Run(0.9f);
		Assert.Equal(0, Count("First"));
		Assert.Equal(1f, trash.GetColor("_Tint").a);
		Host.Run(0.3f);
		Assert.Equal(1, Count("First"));
		Assert.True(trash.GetColor("_Tint").a < 1f);
		EnemyBaseScript spawned = Object.FindObjectOfType<EnemyBaseScript>();
		// The first enemy appears at P0, gets a detection range of 300, and the counter text shows
		// wave 1.
		Assert.Equal(new Vector3(30f, 1f, 30f), spawned.transform.position);
		Assert.Equal(300f, spawned.detectionRange);
		Assert.Equal("Survive\n1 / \u221e", spawner.waveSpawnerText.text);
		// The second piece of trash, made after the first clear, stays opaque for 2 s and has
		// started fading 1 s later. A later wave clears it again.
		Material laterTrash = TrashPiece(6f);
		Host.Run(2f);
		Assert.Equal(2, Count("First"));
		Assert.Equal(3, StatsManager.instance.wavesSurvived);
		Assert.Equal(1f, laterTrash.GetColor("_Tint").a);
		Host.Run(1f);
		Assert.True(laterTrash.GetColor("_Tint").a < 1f);
		// At about 22.5 s after entry, 20 waves are counted: one "Last", 18 "Grunt", and the two
		// "First" from wave 1. No mosquito exists yet.
		Host.Run(16.3f);
		Assert.Equal(20, StatsManager.instance.wavesSurvived);
		Assert.Equal(1, Count("Last"));
		Assert.Equal(18, Count("Grunt"));
		Host.Run(2f);
		Assert.Equal(21, StatsManager.instance.wavesSurvived);
		Assert.Equal(2, Count("Last"));
		Assert.Null(Object.FindObjectOfType<EnemyMosquitoScript>());
		// One second after the count reaches 21 a mosquito exists, which fits mosquitoEveryNthWave
		// of 2.
		Host.Run(1f);
		Assert.Equal(3, Count("Last"));
		Assert.NotNull(Object.FindObjectOfType<EnemyMosquitoScript>());
		// Zero health stops the count from rising much. Within 4 s it ends at 22 or 23.
		level.player.currentHealth = 0;
		Host.Run(4f);
		Assert.InRange(StatsManager.instance.wavesSurvived, 22, 23);
	}

	[Fact]
	public void L3_FireWallAndDashPanel()
	{
		Level level = Start();
		GameObject panel = new GameObject("DashPanel");
		panel.AddComponent<DashPanelScript>();
		GameObject wall = new GameObject("FireWall");
		wall.transform.position = new Vector3(0f, 1f, 60f);
		wall.AddComponent<FireWallScript>();
		// The bee is the only enemy and sits beyond the fire wall at z 100.
		EnemyBaseScript enemy = Level.Bee(new Vector3(0f, 1f, 100f));
		Host.Run(0.1f);
		Assert.True(panel.activeSelf);
		// The wall stays while the enemy lives. It also stays while the player is far away at z
		// 140, even after the enemy is destroyed.
		Place(level, 0f, 20f);
		Host.Run(4f);
		Assert.True(wall != null);
		Place(level, 0f, 140f);
		Object.Destroy(enemy.gameObject);
		Host.Run(4f);
		Assert.True(wall != null);
		// Once no enemy is left and the player is back near the wall, the wall is gone between 2.9
		// s and 3.1 s.
		Place(level, 0f, 20f);
		Host.Run(2.9f);
		Assert.True(wall != null);
		Host.Run(0.2f);
		Assert.True(wall == null);

		// When a WaveSpawner exists, a dash panel made afterwards hides itself within a frame. The
		// first one, made with no spawner present, stayed active.
		new GameObject("WaveSpawner").AddComponent<WaveSpawner>();
		panel = new GameObject("DashPanel");
		panel.AddComponent<DashPanelScript>();
		Host.Frame();
		Assert.False(panel.activeSelf);
	}

	/// <summary>
	/// Holds the SceneManager that the latest Load call created, for the asserts in L4_LevelLoading
	/// that follow each call.
	/// </summary>
	static SceneManager manager;

	// Enters a LoadLevelTriggerBox of that kind (to "Final" with its SceneManager off) and gives the
	// scenes loaded at once and 1.2 s later. Every scene holds a SceneManager of its own.
	static string Load(LoadLevelTriggerBox.EndLevel kind, bool sceneManager)
	{
		// The manager is parented under "Managers" and turned on or off before the box is entered.
		// The return value reads like "Loading Main": the scene right after entry, then the scene
		// 1.2 s later.
		Level level = Start();
		manager = Scenes(() => new GameObject("SceneManager").AddComponent<SceneManager>());
		manager.transform.SetParent(new GameObject("Managers").transform);
		manager.gameObject.SetActive(sceneManager);
		LoadLevelTriggerBox box = Box<LoadLevelTriggerBox>("LoadBox", 0f, 10f);
		box.currentLevel = kind;
		box.levelName = "Final";
		Host.Run(0.1f);
		Place(level, 0f, 10f);
		string first = Application.loadedLevelName;
		Host.Run(1.2f);
		return first + " " + Application.loadedLevelName;
	}

	[Fact]
	public void L4_LevelLoading()
	{
		// With its SceneManager off, the box loads "Final" straight away. With it on, a Tutorial
		// box goes through "Loading" to "Main", and a Main box goes through "Loading" to "Final".
		Assert.Equal("Final Final", Load(LoadLevelTriggerBox.EndLevel.Tutorial, false));
		Assert.Equal("Loading Main", Load(LoadLevelTriggerBox.EndLevel.Tutorial, true));
		// After the load, this manager is the instance, sits at the root and exists beside the new
		// scene's own manager, so two are found.
		Assert.Same(manager, SceneManager.instance);
		Assert.Null(manager.transform.parent);
		Assert.Equal(2, Object.FindObjectsOfType<SceneManager>().Length);
		Assert.Equal("Loading Final", Load(LoadLevelTriggerBox.EndLevel.Main, true));
	}

	[Fact]
	public void L4_TransitionAndSlides()
	{
		Host.Reset();
		// Each added scene builds its objects when loaded. The chain is Slides to Title to
		// Transition to "Main_level 3".
		Host.AddScene("Slides", () => new GameObject("Slides").AddComponent<SlidesScreen>().loadLevelName = "Title");
		Host.AddScene("Title", () =>
		{
			SlidesScreen title = new GameObject("Title").AddComponent<SlidesScreen>();
			title.currentScreen = SlidesScreen.StartScreens.TitleScreen;
			title.loadLevelName = "Transition";
		});
		Host.AddScene("Transition", () =>
		{
			TransitionScreen screen = Level.Ui<TransitionScreen>("Transition");
			screen.loadImage = Level.Child(screen.gameObject, "Bar", Vector3.zero).AddComponent<Image>();
		});
		Host.AddScene("Main_level 3", () => { });
		Application.LoadLevel("Slides");
		// Slides holds for between 5 s and 5.1 s. Title waits at least 6 s and moves on only when
		// "Start" is pressed.
		Host.Run(5f);
		Assert.Equal("Slides", Application.loadedLevelName);
		Host.Run(0.1f);
		Assert.Equal("Title", Application.loadedLevelName);
		Host.Run(6f);
		Assert.Equal("Title", Application.loadedLevelName);
		Host.Press("Start");
		Host.Frame();
		Assert.Equal("Transition", Application.loadedLevelName);
		TransitionScreen transition = Object.FindObjectOfType<TransitionScreen>();
		Host.Run(0.1f);
		// "Main_level 3" has loaded 0.1 s into the transition, yet the transition screen still
		// exists with a partly filled bar between 0.05 and 0.95.
		Assert.Equal("Main_level 3", Application.loadedLevelName);
		Assert.True(transition != null);
		Assert.InRange(transition.loadImage.fillAmount, 0.05f, 0.95f);
	}

	/// <summary>
	/// Gap is the camera's offset from the player. With the default follow it is (0, 10, -12), at a
	/// pitch of 40 degrees.
	/// </summary>
	static Vector3 Gap(Level level)
	{
		return level.cameraController.transform.position - level.player.transform.position;
	}

	[Fact]
	public void L5_Camera()
	{
		Level level = Level.Build(new Vector3(0f, 1f, 0f));
		CameraController camera = level.cameraController;
		camera.layerMask = LayerMask.GetMask("Default", "Player");
		// The wall at (0, 6, -6) is the midpoint between the player at (0, 1, 0) and the camera at
		// (0, 11, -12), so it blocks the view. Its model tint fades to 0 within 0.2 s and returns
		// to 1 within 0.4 s once the wall is moved away.
		GameObject wall = new GameObject("Wall");
		wall.transform.position = new Vector3(0f, 6f, -6f);
		wall.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
		Material tint = Level.Child(wall, "Model", Vector3.zero).AddComponent<MeshRenderer>().materials[0];
		tint.SetColor("_Tint", Color.white);
		Host.Frame();
		Assert.Equal(new Vector3(0f, 10f, -12f), Gap(level));
		Assert.Equal(40f, camera.transform.eulerAngles.x, 3);
		Host.Run(0.2f);
		Assert.True(tint.GetColor("_Tint").a <= 0f);
		wall.transform.position = new Vector3(50f, 6f, -6f);
		Host.Run(0.4f);
		Assert.True(tint.GetColor("_Tint").a >= 1f);

		// The share of the way the camera follows in one frame, per state.
		foreach (var (state, share) in new[] { (CameraController.CameraState.PickedUp, 0.1f), (CameraController.CameraState.Dash, 0.5f), (CameraController.CameraState.Base, 1f) })
		{
			// After a 10 unit step, one frame leaves Gap.x at 10 * share - 10. PickedUp gives -9,
			// Dash gives -5 and Base gives 0, which means Base follows fully at once. The 1 s run
			// lets the camera settle before the next state.
			camera.SetState(state);
			level.player.transform.position += new Vector3(10f, 0f, 0f);
			Host.Frame();
			Assert.Equal(10f * share - 10f, Gap(level).x, 2);
			Host.Run(1f);
		}
		// In Transition the camera closes to within 0.1 of the player in 0.5 s, then follows a new
		// 10 unit step fully in one frame.
		camera.SetState(CameraController.CameraState.Transition);
		level.player.transform.position += new Vector3(10f, 0f, 0f);
		Host.Run(0.5f);
		Assert.InRange(Gap(level).x, -0.1f, 0f);
		level.player.transform.position += new Vector3(10f, 0f, 0f);
		Host.Frame();
		Assert.Equal(0f, Gap(level).x, 3);

		// A fixed seed makes the shake repeatable. The offset stays within 0.3 on x and y, never
		// moves z, and is gone after 0.6 s.
		Random.InitState(3);
		level.gameManager.ScreenShake(0.5f, 0.3f);
		Host.Frame();
		Vector3 shake = Gap(level) - new Vector3(0f, 10f, -12f);
		Assert.True(shake.magnitude > 0.01f && Mathf.Abs(shake.x) <= 0.3f && Mathf.Abs(shake.y) <= 0.3f && shake.z == 0f);
		Host.Run(0.6f);
		Assert.Equal(new Vector3(0f, 10f, -12f), Gap(level));
	}

	[Fact]
	public void L5_CameraChange()
	{
		Level level = Start();
		level.cameraController.gameObject.AddComponent<EnableCameraDepthInForward>();
		DepthOfField depth = level.cameraController.GetComponent<DepthOfField>();
		CameraChangeScript closeUp = Box<CameraChangeScript>("CloseUp", 0f, 10f);
		closeUp.newXOffset = 6f;
		closeUp.newZOffset = -4f;
		closeUp.cameraHeight = 3f;
		closeUp.yRotation = -90f;
		closeUp.xRotation = 20f;
		closeUp.closeUp = closeUp.swapControls = closeUp.onceOnly = true;
		Box<CameraChangeScript>("Back", 0f, 30f).endRails = true;
		// A clone standing in the close-up box does not change the camera: Gap stays at the
		// default and the aperture stays at 0.5.
		Clone(new Vector3(0f, 1f, 10f));
		Host.Run(0.5f);
		Assert.Equal(DepthTextureMode.Depth, Camera.main.depthTextureMode);
		Assert.Equal(new Vector3(0f, 10f, -12f), Gap(level));
		Assert.Equal(0.5f, depth.aperture);
		// The player entering sets the aperture to 0 and turns on cameraSwitch. Because onceOnly
		// is set, the box is destroyed within 6 s, by which time the camera sits at (6, 3, -4)
		// rotated (20, -90, 0).
		Place(level, 0f, 10f);
		Assert.Equal(0f, depth.aperture);
		Assert.True(level.player.cameraSwitch);
		Host.Run(6f);
		Assert.True(closeUp == null);
		Assert.True((Gap(level) - new Vector3(6f, 3f, -4f)).magnitude < 0.5f);
		Assert.True(Quaternion.Angle(Quaternion.Euler(20f, -90f, 0f), level.cameraController.transform.rotation) < 1f);
		// The endRails box at z 30 restores the aperture and, within 3 s, the default offset and
		// 40 degree pitch.
		Place(level, 0f, 30f);
		Assert.Equal(0.5f, depth.aperture);
		Host.Run(3f);
		Assert.Equal(new Vector3(0f, 10f, -12f), Gap(level));
		Assert.True(Quaternion.Angle(Quaternion.Euler(40f, 0f, 0f), level.cameraController.transform.rotation) < 1f);
	}

	static MushroomPickupScript Mushroom(float x)
	{
		// Each mushroom has a model child and a particle. Collecting destroys the model at once
		// and the pickup a little over 2 s later.
		MushroomPickupScript pickup = Box<MushroomPickupScript>("Mushroom", x, 10f);
		pickup.model = Level.Child(pickup.gameObject, "Model", Vector3.zero);
		pickup.mushroomParticle = Level.Particle("MushroomParticle");
		return pickup;
	}

	[Fact]
	public void L6_Mushrooms()
	{
		Level level = Level.Build(new Vector3(0f, 1f, 0f));
		MushroomPickupScript first = Mushroom(0f);
		Mushroom(10f);
		MushroomManager manager = new GameObject("MushroomManager").AddComponent<MushroomManager>();
		manager.currentLevel = MushroomManager.Levels.Tutorial;
		VignetteAndChromaticAberration effect = level.cameraController.GetComponent<VignetteAndChromaticAberration>();
		Host.Run(0.1f);
		// The main and final flags are set by hand. Collecting both tutorial mushrooms then sets
		// collectedTutorialMushrooms and unlocks druggyShroomHead one frame later.
		level.stats.collectedMainMushrooms = level.stats.collectedFinalMushrooms = true;
		Assert.Equal(2, level.stats.totalMushrooms);
		Place(level, 0f, 10f);
		Assert.Equal(1, level.stats.mushroomsCollected);
		Assert.Equal(1, manager.currentMushrooms);
		Assert.True(first.model == null);
		Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "MushroomParticle(Clone)");
		// Chromatic aberration rises above 50 by 0.2 s after pickup and is back at 0.2 by 2.1 s.
		Host.Run(0.2f);
		Assert.True(effect.chromaticAberration > 50f);
		Host.Run(1.9f);
		Assert.Equal(0.2f, effect.chromaticAberration);
		Assert.True(first == null);
		Assert.False(level.stats.collectedTutorialMushrooms);
		Assert.True(level.stats.druggyShroomHead.isLocked);
		Place(level, 10f, 10f);
		Host.Frame();
		Assert.True(level.stats.collectedTutorialMushrooms);
		// The manager destroys itself once the level's mushrooms are all collected.
		Assert.True(manager == null);
		Host.Frame();
		Assert.False(level.stats.druggyShroomHead.isLocked);
		Assert.Equal("druggyShroomHead", level.gameScreen.unlockedEquipmentText.text);
		// The head unlocks once: a later unlock's banner keeps its own name.
		level.stats.UnlockEquipment(level.stats.bamberJackHead);
		Host.Frame();
		Assert.Equal("bamberJackHead", level.gameScreen.unlockedEquipmentText.text);
	}

	static void Throw(Level level, float x)
	{
		// The ranged object is spawned in front of the boxes at height 1.5, then given 0.3 s to
		// act.
		Object.Instantiate(level.gameManager.rangedObject, new Vector3(x, 1.5f, 6f), Quaternion.identity);
		Host.Run(0.3f);
	}

	[Fact]
	public void L7_UnlockTriggers()
	{
		Level level = Start();
		// A dead deer is placed well away from the unlock boxes.
		Deer(DeerScript.DeerLocation.DeadDeer, -20f, -20f);
		Box<BamberjackUnlockScript>("Bamberjack", 0f, 10f);
		MurderBeeUnlockScript murderBee = Box<MurderBeeUnlockScript>("MurderBee", 20f, 10f);
		murderBee.murderBee = new GameObject("Bee");
		Box<MurderBeePlayerTriggerBox>("Stand", 20f, 0f).murderBeeBox = murderBee;
		Host.Run(0.1f);
		// Standing in the Bamberjack box unlocks nothing by itself. A throw does, and the banner
		// shows the head's name.
		Place(level, 0f, 10f);
		Assert.True(level.stats.bamberJackHead.isLocked);
		Throw(level, 0f);
		Assert.False(level.stats.bamberJackHead.isLocked);
		Assert.Equal("bamberJackHead", level.gameScreen.unlockedEquipmentText.text);
		// After relocking by hand, a second throw does not unlock it again, so the trigger acts
		// once.
		level.stats.bamberJackHead.isLocked = true;
		Throw(level, 0f);
		Assert.True(level.stats.bamberJackHead.isLocked);

		// The murder bee unlocks only when a throw reaches its box while the player stands in the
		// "Stand" box at (20, 0). After relocking, a throw made from outside the stand leaves it
		// locked.
		Throw(level, 20f);
		Assert.True(level.stats.murderBeeHead.isLocked);
		Place(level, 20f, 0f);
		Throw(level, 20f);
		Assert.False(level.stats.murderBeeHead.isLocked);
		level.stats.murderBeeHead.isLocked = true;
		Place(level, 40f, 0f);
		Throw(level, 20f);
		Assert.True(level.stats.murderBeeHead.isLocked);
	}

	[Fact]
	public void L8_RockFall()
	{
		Level level = Start();
		RockFallScript rocks = Box<RockFallScript>("RockFall", 0f, 10f);
		rocks.rockFall = new GameObject("Rocks");
		rocks.rockFall.AddComponent<AudioSource>().clip = Level.Clip("Rocks", 3f);
		rocks.rockFall.AddComponent<Animator>();
		// Both effect objects start hidden and are shown when the rock fall triggers.
		rocks.dustParticles = Panel("Dust");
		rocks.blockingCollider = Panel("Blocker");
		Host.Run(0.1f);
		Place(level, 0f, 10f);
		Assert.True(rocks.dustParticles.activeSelf && rocks.blockingCollider.activeSelf);
		Assert.True(rocks.rockFall.GetComponent<AudioSource>().isPlaying);
		Assert.True(rocks.rockFall.GetComponent<Animator>().GetBool("TrapPlayer"));
		// Forward input is held, but the player stays at z 10 for the first second while the
		// camera leaves its default offset. By 2.2 s the player has moved past z 10.5.
		Host.SetAxis("Vertical", 1f);
		Host.Run(1f);
		Assert.Equal(10f, level.player.transform.position.z, 3);
		Assert.NotEqual(new Vector3(0f, 10f, -12f), Gap(level));
		Host.Run(1.2f);
		Assert.True(level.player.transform.position.z > 10.5f);
	}

	/// <summary>
	/// The deer uses a nav agent at speed 10, an Animator on a child with that name, and a
	/// destination at height 1 along x 10.
	/// </summary>
	static DeerScript Deer(DeerScript.DeerLocation type, float z, float destination)
	{
		GameObject deer = new GameObject("Deer");
		deer.transform.position = new Vector3(10f, 1f, z);
		deer.AddComponent<AudioSource>();
		deer.AddComponent<NavMeshAgent>().speed = 10f;
		Level.Child(deer, "ANIM_Deer_Alert1_v1", Vector3.zero).AddComponent<Animator>();
		DeerScript script = deer.AddComponent<DeerScript>();
		script.deerType = type;
		script.deerDestination = new GameObject("DeerDestination").transform;
		script.deerDestination.position = new Vector3(10f, 1f, destination);
		return script;
	}

	[Fact]
	public void L8_Deer()
	{
		Level level = Level.Build(new Vector3(0f, 1f, 0f));
		DeerScript deer = Deer(DeerScript.DeerLocation.TutorialOpening, 20f, 60f);
		deer.movementTutorialPanel = Panel("MovementPanel");
		DeerScript dead = Deer(DeerScript.DeerLocation.DeadDeer, -20f, -20f);
		DeerScript final = Deer(DeerScript.DeerLocation.FinalLevelDeer, -40f, 0f);
		Box<DeerTriggerScript>("DeerTrigger", 0f, -10f).lightningBugDeer = final;
		Host.Frame();
		Host.SetAxis("Vertical", 1f);
		// The dead deer shows "Dead" straight away. The opening deer is at "Idle_01" at 1.9 s,
		// "Alerted" at 2.9 s and "Run" at 3.1 s, when its model child drops to y -1.5.
		Host.Run(1.9f);
		Assert.True(Is(dead, "Dead"));
		Assert.True(Is(deer, "Idle_01"));
		Host.Run(1f);
		Assert.True(Is(deer, "Alerted"));
		Host.Run(0.2f);
		Assert.True(Is(deer, "Run"));
		Assert.Equal(-1.5f, deer.transform.GetChild(0).localPosition.y, 3);
		// The movement panel appears between 5.8 s and 6.2 s. Until then the player is held at z 0
		// despite forward input. The deer is destroyed by 6.6 s and the player moves on.
		Host.Run(2.7f);
		Assert.False(deer.movementTutorialPanel.activeSelf);
		Assert.Equal(0f, level.player.transform.position.z, 3);
		Host.Run(0.4f);
		Assert.True(deer.movementTutorialPanel.activeSelf);
		Assert.True(deer != null);
		Host.Run(0.4f);
		Assert.True(deer == null);
		Assert.True(level.player.transform.position.z > 1f);

		Host.SetAxis("Vertical", 0f);
		Assert.Equal(-40f, final.transform.position.z, 3);
		// Entering the DeerTrigger makes the final-level deer run by 1.3 s and destroys it within
		// 5.3 s.
		Place(level, 0f, -10f);
		Host.Run(1.3f);
		Assert.True(Is(final, "Run"));
		Assert.True(final.transform.position.z > -40f);
		Host.Run(4f);
		Assert.True(final == null);
	}

	[Fact]
	public void L8_DeerEncounters()
	{
		Level level = Level.Build(new Vector3(0f, 1f, 0f));
		DeerScript deer = Deer(DeerScript.DeerLocation.LightningBugEncounter, 20f, 60f);
		deer.lightningBugModel = new GameObject("LightningBug").AddComponent<EnemyBaseScript>();
		deer.lightningBugModel.targetGlow = Level.Glow(deer.lightningBugModel.gameObject);
		deer.lightningTrail = level.gameManager.lightningTrail;
		deer.lightningBugAttackClip = Level.Clip("Zap", 2f);
		deer.basicAttackTrigger = Panel("BasicAttackTrigger");
		Box<DeerTriggerScript>("DeerTrigger", 0f, 10f).lightningBugDeer = deer;
		EnemySpiderScript spider = Level.Enemy<EnemySpiderScript>("Spider", new Vector3(-30f, 1f, -30f));
		spider.rightArmor = Part(spider.gameObject, "RightArmor", Vector3.right);
		spider.leftArmor = Part(spider.gameObject, "LeftArmor", Vector3.right);
		spider.blades = Part(spider.gameObject, "Blades", Vector3.right);
		spider.bladeHolder = Part(spider.gameObject, "BladeHolder", Vector3.right);
		spider.damageCollider = spider.GetComponent<Collider>();
		spider.explosion = Level.Particle("Explosion").gameObject;
		spider.explosionClip = Level.Clip("Boom");
		DeerScript spiderDeer = Deer(DeerScript.DeerLocation.SpiderDeer, -30f, 0f);
		spiderDeer.spiderEnemy = spider;
		spiderDeer.deerCorpse = Host.Prefab("DeerCorpse");
		spiderDeer.deerCorpse.AddComponent<Rigidbody>().isKinematic = true;
		// At 2.9 s, with no trigger entered, the lightning deer is inactive and the spider deer is
		// attacking a spider at full health of 50. By 3.1 s the spider's health is below 0 and its
		// blades are detached.
		Host.Run(2.9f);
		Assert.False(deer.gameObject.activeSelf);
		Assert.True(Is(spiderDeer, "AttackCycle"));
		Assert.Equal(50, spider.health);
		Host.Run(0.2f);
		Assert.True(spider.health < 0);
		Assert.Null(spider.blades.transform.parent);
		Host.Run(1f);
		// One second later the spider deer faces the spider, because its forward is opposite the
		// spider-to-deer vector. It is gone 2.5 s after that, and its corpse flies up and away
		// from the spider.
		Vector3 away = spiderDeer.transform.position - spider.transform.position;
		Assert.True(Vector3.Angle(spiderDeer.transform.forward, -away) < 1f);
		Host.Run(2.5f);
		Assert.True(spiderDeer == null);
		Rigidbody corpse = System.Array.Find(Object.FindObjectsOfType<Rigidbody>(), b => b.name == "DeerCorpse(Clone)");
		Assert.True(corpse.velocity.y > 0f && Vector3.Dot(corpse.velocity, away) > 0f);

		// The lightning deer is shown again by hand. A frame later it is idle, waiting for the
		// player to reach its trigger.
		deer.gameObject.SetActive(true);
		Host.Frame();
		Assert.True(Is(deer, "Idle_02"));
		Place(level, 0f, 10f);
		Host.SetAxis("Vertical", 1f);
		// At 1.1 s after entry the deer is hurt, plays its clip and has spawned a lightning trail.
		// The player is still held at z 10 at 1.6 s.
		Host.Run(1.1f);
		Assert.True(Is(deer, "Hurt"));
		Assert.True(deer.GetComponent<AudioSource>().isPlaying);
		Assert.NotNull(Object.FindObjectOfType<LightningTrailScript>());
		Host.Run(0.5f);
		Assert.Equal(10f, level.player.transform.position.z, 3);
		Host.Run(0.5f);
		// At 2.1 s the deer runs, the basic attack trigger is on and the player moves again. The
		// deer is destroyed between 5.3 s and 5.9 s.
		Assert.True(Is(deer, "Run"));
		Assert.True(deer.basicAttackTrigger.activeSelf);
		Host.Run(0.2f);
		Assert.True(level.player.transform.position.z > 10.5f);
		Host.Run(3f);
		Assert.True(deer != null);
		Host.Run(0.6f);
		Assert.True(deer == null);
	}

	[Fact]
	public void L8_TutorialBeeAndBirds()
	{
		Level level = Start();
		TutorialBeeScript bee = new GameObject("TutorialBee").AddComponent<TutorialBeeScript>();
		bee.transform.position = new Vector3(0f, 1f, 20f);
		bee.gameObject.AddComponent<NavMeshAgent>().speed = 10f;
		bee.beeDestination = new GameObject("BeeDestination").transform;
		bee.beeDestination.position = new Vector3(0f, 1f, 50f);
		Box<TutorialBeeTrigger>("BeeTrigger", 0f, 10f).tutorialBee = bee;
		BirdScript flock = Box<BirdScript>("Birds", 20f, 0f);
		AudioSource song = flock.gameObject.AddComponent<AudioSource>();
		song.clip = Level.Clip("Birds", 20f);
		// Bird children sit at local (i, 3, 0) under the flock at (20, 1, 0), so bird 0 is at (20,
		// 4, 0), which the test asserts before take-off.
		flock.movementLerp = flock.rotationLerp = 0.1f;
		flock.birdTargets = new[] { new GameObject("T0").transform, new GameObject("T1").transform };
		flock.birdTargets[0].position = new Vector3(40f, 20f, 40f);
		flock.birdTargets[1].position = new Vector3(-40f, 20f, 40f);
		flock.birds = new FlightScript[2];
		for (int i = 0; i < 2; i++)
		{
			flock.birds[i] = Level.Child(flock.gameObject, "Bird", new Vector3(i, 3f, 0f)).AddComponent<FlightScript>();
			flock.birds[i].gameObject.AddComponent<Animator>();
		}
		FlightScript bird = flock.birds[0];
		// Before the player arrives the bee stays put, while idle birds turn in place but do not
		// move.
		Host.Run(1f);
		Assert.Equal(20f, bee.transform.position.z);
		Assert.NotEqual(0f, bird.transform.eulerAngles.y);
		Assert.Equal(new Vector3(20f, 4f, 0f), bird.transform.position);
		Place(level, 0f, 10f);
		// After the trigger the bee is past z 35 by 2 s and destroyed by 2.7 s.
		Host.Run(2f);
		Assert.True(bee.transform.position.z > 35f);
		Host.Run(0.7f);
		Assert.True(bee == null);

		// Entering the flock box starts the song and take-off. A bird reaches a target by 3.9 s
		// and is destroyed by 4.1 s.
		Place(level, 20f, 0f);
		Assert.True(song.isPlaying);
		Assert.True(bird.GetComponent<Animator>().GetBool("TakeOff"));
		Host.Run(3.9f);
		Assert.Contains(flock.birdTargets, t => (t.position - bird.transform.position).magnitude < 0.1f);
		Host.Run(0.2f);
		Assert.True(bird == null);
		// The song is down to 0.2 volume 1 s later. The flock itself goes between 9.9 s and 10.1 s
		// after entry.
		Host.Run(1f);
		Assert.Equal(0.2f, song.volume, 2);
		Host.Run(4.8f);
		Assert.True(flock != null);
		Host.Run(0.2f);
		Assert.True(flock == null);
	}

	[Fact]
	public void L9_TriggerHelpers()
	{
		Level level = Start();
		SetActiveTrigger setActive = Box<SetActiveTrigger>("SetActive", 0f, 10f);
		setActive.activatedObject = Panel("On");
		setActive.deactivatedObject = Panel("Off", true);
		UIFadeIn fade = Box<UIFadeIn>("FadeIn", 0f, 20f);
		fade.activatedObject = Panel("FadePanel");
		AttackTutorialTriggerScript attack = Box<AttackTutorialTriggerScript>("Attack", 0f, 30f);
		attack.lightAttackPanel = Panel("Light");
		attack.heavyAttackPanel = Panel("Heavy");
		TutorialPanelManager panels = new GameObject("Panels").AddComponent<TutorialPanelManager>();
		panels.deactivatedPanels = new[] { Panel("A", true), Panel("B", true) };
		GameObject obstacle = new GameObject("Obstacle");
		obstacle.AddComponent<InvisibleNavObstacle>();
		// Loose starts as a child of the player at local (0, 0, 2). After one frame it is at the
		// root with world position (0, 1, 2) kept.
		GameObject loose = Level.Child(level.player.gameObject, "Loose", new Vector3(0f, 0f, 2f));
		loose.AddComponent<Unparent>();
		Host.Frame();
		// The tutorial panels and the obstacle are all hidden on the first frame.
		Assert.False(panels.deactivatedPanels[0].activeSelf || panels.deactivatedPanels[1].activeSelf || obstacle.activeSelf);
		Assert.Null(loose.transform.parent);
		Assert.Equal(new Vector3(0f, 1f, 2f), loose.transform.position);

		// Entering shows activatedObject, and leaving hides deactivatedObject. After the second
		// pass through the box, both objects end up hidden.
		Place(level, 0f, 10f);
		Assert.True(setActive.activatedObject.activeSelf && setActive.deactivatedObject.activeSelf);
		setActive.activatedObject.SetActive(false);
		Place(level, 0f, 40f);
		Assert.False(setActive.deactivatedObject.activeSelf);
		setActive.deactivatedObject.SetActive(true);
		Place(level, 0f, 10f);
		Place(level, 0f, 40f);
		Assert.False(setActive.activatedObject.activeSelf || setActive.deactivatedObject.activeSelf);

		// Leaving the fade box sets "Exit" on the panel's animator. The trigger destroys itself
		// between 1.9 s and 2.1 s later.
		Place(level, 0f, 20f);
		Assert.True(fade.activatedObject.activeSelf);
		Place(level, 0f, 40f);
		Assert.True(fade.activatedObject.GetComponent<Animator>().GetBool("Exit"));
		Host.Run(1.9f);
		Assert.True(fade != null);
		Host.Run(0.2f);
		Assert.True(fade == null);

		// The light attack panel shows for 3 s, then the heavy panel for 3 s, then both are
		// hidden.
		Place(level, 0f, 30f);
		Assert.True(attack.lightAttackPanel.activeSelf);
		Host.Run(3f);
		Assert.True(!attack.lightAttackPanel.activeSelf && attack.heavyAttackPanel.activeSelf);
		Host.Run(3f);
		Assert.False(attack.heavyAttackPanel.activeSelf);
	}

	[Fact]
	public void L9_AttackTutorialLeft()
	{
		Level level = Start();
		AttackTutorialTriggerScript attack = Box<AttackTutorialTriggerScript>("Attack", 0f, 30f);
		attack.lightAttackPanel = Panel("Light");
		attack.heavyAttackPanel = Panel("Heavy");
		Host.Frame();
		Place(level, 0f, 30f);
		// Leaving before the light panel's time is up hides it. Entering again does not restart
		// the sequence: after 5 s neither panel is shown.
		Host.Run(0.5f);
		Place(level, 0f, 40f);
		Assert.False(attack.lightAttackPanel.activeSelf);
		Place(level, 0f, 30f);
		Host.Run(5f);
		Assert.False(attack.lightAttackPanel.activeSelf || attack.heavyAttackPanel.activeSelf);
	}

	/// <summary>
	/// Every public Image field of the tutorial type gets a black button, in the order reflection
	/// lists the fields. The array has room for three. failColor is red so failed combos can be
	/// spotted.
	/// </summary>
	static TutorialBaseScript Tutorial(System.Type type, out Image[] buttons)
	{
		TutorialBaseScript tutorial = (TutorialBaseScript)new GameObject("TutorialPanel").AddComponent(type);
		tutorial.failColor = Color.red;
		buttons = new Image[3];
		int n = 0;
		foreach (System.Reflection.FieldInfo f in type.GetFields())
			if (f.FieldType == typeof(Image))
			{
				buttons[n] = Level.Ui<Image>("Button");
				buttons[n].color = Color.black;
				f.SetValue(tutorial, buttons[n++]);
			}
		return tutorial;
	}

	[Fact]
	public void L10_ComboTutorials()
	{
		foreach (var (type, combo) in new[] { (typeof(ExecuteTutorialScript), "LHH"), (typeof(RadialTutorialScript), "LLH"), (typeof(ThrowTutorialScript), "LHL") })
		{
			Level level = Start();
			// A light attack made before the tutorial exists is cleared: once the panel appears
			// the attack list is empty and time runs at half speed.
			Attack('L');
			Host.Run(1f);
			TutorialBaseScript tutorial = Tutorial(type, out Image[] buttons);
			Host.Frame();
			Assert.Equal(0.5f, Time.timeScale);
			Assert.Empty(level.player.GetComponent<ComboSystemScript>().GetAttackList());
			for (int i = 0; i < 3; i++)
			{
				// The waits depend on the previous attack: 1.1 s after a light and 1.5 s after a
				// heavy. Each correct attack turns one more button white, and after the third,
				// time is back to full speed.
				if (i > 0) Host.Run(combo[i - 1] == 'L' ? 1.1f : 1.5f);
				Attack(combo[i]);
				Assert.Equal(i + 1, System.Array.FindAll(buttons, b => b.color == Color.white).Length);
			}
			Assert.Equal(1f, Time.timeScale);
			Host.Run(0.9f);
			Assert.True(tutorial.gameObject.activeSelf);
			// One more attack before the panel hides slows time again; hiding sets it back.
			Attack('L');
			Host.Run(0.2f);
			Assert.False(tutorial.gameObject.activeSelf);
			Assert.Equal(1f, Time.timeScale);
		}
	}

	[Fact]
	public void L10_TutorialWrongAttack()
	{
		Start();
		Tutorial(typeof(ExecuteTutorialScript), out Image[] buttons);
		Host.Frame();
		// A heavy attack where the combo needs a light turns every button red. After 1.5 s a light
		// starts again and whitens the first button.
		Attack('H');
		Assert.All(buttons, b => Assert.Equal(Color.red, b.color));
		Host.Run(1.5f);
		Attack('L');
		Assert.Equal(Color.white, buttons[0].color);
		Host.Run(1.1f);
		// A light attack where "LHH" needs a heavy turns all buttons red again, and time stays at
		// half speed.
		Attack('L');
		Assert.All(buttons, b => Assert.Equal(Color.red, b.color));
		Assert.Equal(0.5f, Time.timeScale);
		Host.Run(2f);
		// "LHL" differs from "LHH" at the third attack, so after these three attacks every button
		// is red.
		foreach (char kind in "LHL")
		{
			Host.Run(kind == 'L' ? 1.5f : 1.1f);
			Attack(kind);
		}
		Assert.All(buttons, b => Assert.Equal(Color.red, b.color));
	}
}
