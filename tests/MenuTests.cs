/*
 * Builds small UI scenes in code and drives them with Host frames and simulated input to check the
 * main menu, credits, pause, equipment, HUD, end screen, stats and audio. The builders (Ui,
 * Screen, Menu, Pause, GearButton, EndScreen) create components under a parent and fill in the
 * fields the scripts read. Each test then advances time with Host.Frame or Host.Run and asserts on
 * which objects are active, the EventSystem selection, texts and numbers. Selection checks read
 * EventSystem.current, so the EventSystem that Menu and Pause create has to exist before the first
 * frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Helpers;

public class MenuTests
{
	/// <summary>
	/// Parents with worldPositionStays false, so the local position and size set later stay
	/// relative to the parent rather than being converted to keep the world placement.
	/// </summary>
	static T Ui<T>(string name, Component parent) where T : Component
	{
		T ui = Level.Ui<T>(name);
		ui.transform.SetParent(parent.transform, false);
		return ui;
	}

	/// <summary>
	/// Names the screen after its type and gives it a child Button as firstHightlighted (field name
	/// as it stands), which Shown compares against the EventSystem selection.
	/// </summary>
	static T Screen<T>(Component parent) where T : UIScreen
	{
		T screen = Ui<T>(typeof(T).Name, parent);
		screen.firstHightlighted = Ui<Button>("First", screen);
		return screen;
	}

	/// <summary>
	/// Needs an EventSystem in the scene; Menu and Pause create one before any test reads this.
	/// </summary>
	static GameObject Selected() { return EventSystem.current.currentSelectedGameObject; }

	// The main menu scene: event system, managers, SceneManager and the canvas with its screens.
	static ScreenManager Menu(out StatsManager stats)
	{
		Host.Reset();
		new GameObject("EventSystem").AddComponent<EventSystem>();
		Level.Managers(out stats, out AudioManager audio);
		// The scenes get an empty setup action, and the menu tests check only the loaded level
		// name.
		Scenes(() => { });
		ScreenManager manager = Level.Ui<ScreenManager>("Canvas");
		Screen<MenuScreen>(manager);
		Screen<LevelSelectScreen>(manager);
		CreditsScreen credits = Screen<CreditsScreen>(manager);
		credits.creditsImage = Ui<Image>("Credits", credits);
		// FinalImage is a child of the scrolling image, set 500 units up in its local space, so it
		// moves with the credits.
		credits.finalImage = Ui<Image>("FinalImage", credits.creditsImage);
		credits.finalImage.transform.localPosition = new Vector3(0f, 500f, 0f);
		// At 100 units a second, U1_Credits expects 0.2 s of scrolling to give y = 100 × 0.2 = 20.
		credits.creditsSpeed = 100f;
		return manager;
	}

	static void Shown(ScreenManager manager, UIScreen screen)
	{
		// Passing true includes inactive screens, so this asserts that exactly the given screen is
		// active and every other one is hidden.
		foreach (UIScreen s in manager.GetComponentsInChildren<UIScreen>(true)) Assert.Equal(s == screen, s.gameObject.activeSelf);
		Assert.Same(screen.firstHightlighted.gameObject, Selected());
	}

	/// <summary>
	/// Walks the main menu: the first frame clears stats, navigation goes between the menu and
	/// level select, and each level button loads its scene.
	/// </summary>
	[Fact]
	public void U1_MainMenu()
	{
		ScreenManager manager = Menu(out StatsManager stats);
		MenuScreen menu = manager.GetComponentInChildren<MenuScreen>(true);
		LevelSelectScreen select = manager.GetComponentInChildren<LevelSelectScreen>(true);
		// Dirty stats are set before the first frame so the asserts below show that showing the
		// menu resets the kill count and the equipped hand.
		stats.enemiesKilled = 5;
		stats.currentlyEquippedHand = stats.hamHand;
		Host.Frame();
		Shown(manager, menu);
		Assert.Equal(0, stats.enemiesKilled);
		Assert.Null(stats.currentlyEquippedHand);
		menu.OnLoadLevels();
		Shown(manager, select);
		// Cancel from level select goes back to the menu screen and its first button.
		Tap("Cancel");
		Shown(manager, menu);
		menu.OnExitGame();
		Assert.True(Host.QuitRequested);
		menu.OnStartGame();
		// Loads are checked only after 1.1 s, so each start or level button must finish its load
		// within that time.
		Host.Run(1.1f);
		Assert.Equal("Tutorial", Application.loadedLevelName);
		select.OnLevelOneButton();
		Host.Run(1.1f);
		Assert.Equal("Main", Application.loadedLevelName);
		select.OnFinalLevelButton();
		Host.Run(1.1f);
		Assert.Equal("Final", Application.loadedLevelName);
	}

	[Fact]
	public void U1_Credits()
	{
		ScreenManager manager = Menu(out StatsManager stats);
		CreditsScreen credits = manager.GetComponentInChildren<CreditsScreen>(true);
		// The cast works because the Image was made under a canvas; anchoredPosition is the value
		// the scroll changes.
		RectTransform rect = (RectTransform)credits.creditsImage.transform;
		Host.Frame();
		// Without the true flag, GetComponentInChildren finds only active components, so this
		// reaches the MenuScreen shown after the first frame.
		manager.GetComponentInChildren<MenuScreen>().OnCreditsButton();
		Shown(manager, credits);
		Host.Run(0.2f);
		// The last argument is the decimal precision, so 20 is matched after rounding to a whole
		// number.
		Assert.Equal(20f, rect.anchoredPosition.y, 0);
		Host.Run(1f);
		Assert.Equal(40f, rect.anchoredPosition.y, 0);
		Tap("Cancel");
		Shown(manager, manager.GetComponentInChildren<MenuScreen>());
		// Leaving the credits puts the image back at y = 0, so the next visit scrolls from the
		// start.
		Assert.Equal(0f, rect.anchoredPosition.y);
	}

	// The pause menu and the two screens it opens, as a level's canvas has them.
	static PauseMenu Pause(out EquipmentScreen equipment, out ControlsScreen controls)
	{
		// Builds the pause menu, the equipment screen and the controls screen as separate
		// top-level UI objects, so only the pause menu's own handlers switch between them.
		new GameObject("EventSystem").AddComponent<EventSystem>();
		PauseMenu pause = Level.Ui<PauseMenu>("PauseMenu");
		pause.firstHighlighted = Ui<Button>("Resume", pause);
		// U2_Pause reads the "Highlighted" bool from this Animator, so the Resume button needs
		// one.
		pause.firstHighlighted.gameObject.AddComponent<Animator>();
		equipment = Level.Ui<EquipmentScreen>("EquipmentScreen");
		equipment.firstHighlighted = Ui<Button>("Gear", equipment);
		controls = Level.Ui<ControlsScreen>("ControlsScreen");
		return pause;
	}

	[Fact]
	public void U2_Pause()
	{
		Host.Reset();
		Level.Managers(out StatsManager stats, out _);
		PauseMenu pause = Pause(out EquipmentScreen equipment, out ControlsScreen controls);
		GameScreen game = Level.GameScreenBanner();
		// OnMenuButton loads this scene at the end of the test, so it must be registered first.
		Host.AddScene("MainMenuScene_UI", () => { });
		// The cursor starts locked so the pause checks can show that pausing frees it.
		Cursor.lockState = CursorLockMode.Locked;
		Host.Frame();
		Assert.False(pause.gameObject.activeSelf || equipment.gameObject.activeSelf || controls.gameObject.activeSelf);
		// A banner up when the game pauses goes once the game has run on for bannerDuration.
		stats.hamHand.Unlock();
		Tap("Start");
		// Five seconds pass while the game is paused. The banner is still up after resuming, and
		// goes 3 s later, so paused time does not count toward its duration.
		Host.Run(5f);
		Tap("Start");
		Assert.True(game.achievementBanner.activeSelf);
		Host.Run(3f);
		Assert.False(game.achievementBanner.activeSelf);
		// Tries the three ways to resume. Null stands for calling the Resume button's handler
		// directly instead of tapping a button.
		foreach (string resume in new[] { "Start", "Cancel", null })
		{
			Tap("Start");
			Assert.Equal(0f, Time.timeScale);
			Assert.True(pause.gameObject.activeSelf);
			Assert.False(game.gameObject.activeSelf);
			Assert.Same(pause.firstHighlighted.gameObject, Selected());
			Assert.True(pause.firstHighlighted.animator.GetBool("Highlighted"));
			Assert.Equal(CursorLockMode.None, Cursor.lockState);
			if (resume == null) pause.OnResumeButton();
			else Tap(resume);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(pause.gameObject.activeSelf);
			Assert.True(game.gameObject.activeSelf);
		}
		Tap("Start");
		pause.OnEquipmentButton();
		Assert.True(equipment.gameObject.activeSelf && !pause.gameObject.activeSelf);
		Assert.Same(equipment.firstHighlighted.gameObject, Selected());
		// Cancel on a sub-screen returns to the pause menu with its first button selected again,
		// and time stays stopped.
		Tap("Cancel");
		Assert.True(pause.gameObject.activeSelf && !equipment.gameObject.activeSelf);
		Assert.Same(pause.firstHighlighted.gameObject, Selected());
		pause.OnControlsButton();
		Assert.True(controls.gameObject.activeSelf && !pause.gameObject.activeSelf);
		Tap("Cancel");
		Assert.True(pause.gameObject.activeSelf && !controls.gameObject.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		pause.OnMenuButton();
		// The menu scene load is read after one frame, and timeScale is already back to 1 by then.
		Host.Frame();
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("MainMenuScene_UI", Application.loadedLevelName);
	}

	static EquipmentButton GearButton(Component panel, Equipment gear, float y)
	{
		// Each gear entry is a Button with an EquipmentButton added, sized 90×45 at the given
		// local y. Its child "Label" Text is where the screen writes the gear name or lockedText.
		EquipmentButton button = Ui<Button>(gear.name, panel).gameObject.AddComponent<EquipmentButton>();
		button.equipment = gear;
		button.transform.localPosition = new Vector3(0f, y, 0f);
		((RectTransform)button.transform).sizeDelta = new Vector2(90f, 45f);
		Ui<Text>("Label", button);
		return button;
	}

	[Fact]
	public void U3_Equipment()
	{
		// Level.Build gives the full level (player, stats, HUD) that the equipment screen equips
		// onto.
		Level level = Level.Build(new Vector3(0f, 1f, 0f));
		StatsManager stats = level.stats;
		PauseMenu pause = Pause(out EquipmentScreen screen, out ControlsScreen controls);
		screen.handImage = Ui<Image>("Hand", screen);
		screen.headImage = Ui<Image>("Head", screen);
		screen.description = Ui<Text>("Description", screen);
		// A bare Sprite whose only job is to be compared by reference when locked gear is shown.
		screen.lockedImage = new Sprite { name = "Locked" };
		screen.equippedHandIcon = Ui<Image>("HandIcon", screen);
		screen.equippedHeadIcon = Ui<Image>("HeadIcon", screen);
		EquipmentPanel panel = Ui<EquipmentPanel>("Panel", screen);
		((RectTransform)panel.transform).sizeDelta = new Vector2(100f, 100f);
		Scrollbar bar = Ui<Scrollbar>("Scrollbar", panel);
		bar.value = 0.5f;
		// Ham and spider are unlocked, while ice keeps its locked default, so the locked path is
		// tested with ice.
		stats.hamHand.isLocked = false;
		stats.spiderHead.isLocked = false;
		EquipmentButton ham = GearButton(panel, stats.hamHand, 0f);
		EquipmentButton ice = GearButton(panel, stats.iceBoxHand, 50f);
		EquipmentButton spider = GearButton(panel, stats.spiderHead, -60f);
		screen.firstHighlighted = ham.GetComponent<Button>();
		Host.Frame();
		pause.OnEquipmentButton();
		Host.Frame();
		Assert.Equal("hamHand", ham.GetComponentInChildren<Text>().text);
		Assert.Equal(screen.lockedText, ice.GetComponentInChildren<Text>().text);
		Assert.Same(stats.hamHand.picture, screen.handImage.sprite);
		Assert.Equal(stats.hamHand.description, screen.description.text);
		// Ham lies inside the panel, so showing it leaves the scrollbar at 0.5.
		Assert.Equal(0.5f, bar.value);
		screen.OnEquipmentSelect();
		Assert.Same(stats.hamHand, stats.currentlyEquippedHand);
		// Equipping spawns a copy of the gear ("hamHand(Clone)") under the player's handSlot.
		Assert.Equal("hamHand(Clone)", level.player.handSlot.GetComponentInChildren<Equipment>().gameObject.name);
		Assert.Same(ham.transform, screen.equippedHandIcon.transform.parent);
		Assert.Equal(new Vector3(-60f, 1f, 0f), screen.equippedHandIcon.transform.position);
		// Locked gear shows the locked image and is not equipped; the list scrolls up at the top edge.
		ice.GetComponent<Button>().Select();
		screen.OnEquipmentSelect();
		Host.Frame();
		Assert.Same(screen.lockedImage, screen.handImage.sprite);
		Assert.Same(stats.hamHand, stats.currentlyEquippedHand);
		Assert.Same(ham.transform, screen.equippedHandIcon.transform.parent);
		// Ice sits at the top edge, so the list scrolls up by 0.3: 0.5 + 0.3 = 0.8.
		Assert.Equal(0.8f, bar.value, 3);
		// A head goes on the head slot with its own icon; the list scrolls down at the bottom edge.
		spider.GetComponent<Button>().Select();
		screen.OnEquipmentSelect();
		Host.Frame();
		Assert.Same(stats.spiderHead.picture, screen.headImage.sprite);
		Assert.Same(screen.lockedImage, screen.handImage.sprite);
		Assert.Same(stats.spiderHead, stats.currentlyEquippedHead);
		Assert.NotNull(level.player.headSlot.GetComponentInChildren<Equipment>());
		// The head icon is 60 below the hand icon (-59 against 1), the same 60 that separates
		// spider (-60) from ham (0). The icon follows the chosen button's height.
		Assert.Equal(new Vector3(-60f, -59f, 0f), screen.equippedHeadIcon.transform.position);
		// Spider is past the bottom edge, so the list scrolls down by 0.3: 0.8 − 0.3 = 0.5.
		Assert.Equal(0.5f, bar.value, 3);
	}

	[Fact]
	public void U4_Hud()
	{
		Level level = Level.Build(new Vector3(0f, 1f, 0f));
		HUDScript hud = level.hud;
		PlayerController_v2 player = level.player;
		Image fill = hud.healthBar.fillRect.GetComponent<Image>();
		// With a 2 s channel, holding for 1 s should fill the indicator to 0.5.
		player.cullChannelTime = 2f;
		Host.Run(0.5f);
		// 100 − 30 leaves 70. The damage turns the health fill red, and the portrait is red at
		// that health.
		player.TakeDamage(30, null);
		Host.Frame();
		Assert.Equal(70f, hud.healthBar.value);
		Assert.Equal(Color.red, fill.color);
		Assert.Equal(Color.red, hud.portrait.color);
		Host.Run(0.25f);
		// The red fill on the bar lasts under 0.25 s.
		Assert.Equal(Color.white, fill.color);
		player.currentHealth = 90;
		Host.Frame();
		Assert.Equal(90f, hud.healthBar.value);
		// Raising health to 90 turns the portrait green.
		Assert.Equal(Color.green, hud.portrait.color);
		Host.SetAxis("RightTrigger", 1f);
		Host.Frame();
		Host.SetAxis("RightTrigger", 0f);
		// One frame of trigger starts a dash, and the cooldown fill restarts at about 0.
		Assert.Equal(0f, hud.dashCooldown.fillAmount, 2);
		Host.Run(2.5f);
		// 2.5 s after the dash the fill is about half, checked to one decimal.
		Assert.Equal(0.5f, hud.dashCooldown.fillAmount, 1);
		// RefreshDashCooldown fills the cooldown display straight away.
		hud.RefreshDashCooldown();
		Host.Frame();
		Assert.Equal(1f, hud.dashCooldown.fillAmount);
		// The channel held to its end fills over cullChannelTime (2 s) and turns complete, then fades and empties.
		Host.Run(3f);
		Host.Press("AButton");
		Host.Run(1f);
		Assert.Equal(0.5f, hud.cullIndicator.fillAmount, 1);
		Host.Run(1.1f);
		// After 2.1 s of holding, the 2 s channel has ended. The fill is full, and its blue
		// channel matches cullComplete.
		Assert.Equal(1f, hud.cullIndicator.fillAmount);
		Assert.Equal(hud.cullComplete.b, hud.cullIndicator.color.b);
		Host.Run(0.5f);
		Assert.True(hud.cullIndicator.color.a < 0.1f);
		// Half a second after completing, the indicator is almost transparent and empty again.
		Assert.Equal(0f, hud.cullIndicator.fillAmount);
		// Released early: it stops part way, is not complete, fades and empties.
		Host.Release("AButton");
		Host.Frame();
		Host.Press("AButton");
		Host.Run(0.6f);
		Host.Release("AButton");
		Host.Run(0.1f);
		// Released at 0.6 s of a 2 s channel, the fill stops at 0.6 / 2 = 0.3. Its colour keeps
		// white's blue, not the complete colour.
		Assert.Equal(0.3f, hud.cullIndicator.fillAmount, 1);
		Assert.Equal(Color.white.b, hud.cullIndicator.color.b);
		Host.Run(0.5f);
		Assert.Equal(0f, hud.cullIndicator.fillAmount);
	}

	/// <summary>
	/// Builds the end screen with all its Text fields. The five flavour strings are short markers,
	/// so a test can see which flavour was picked.
	/// </summary>
	static GameResetScript EndScreen()
	{
		GameResetScript end = Level.Ui<GameResetScript>("StatsScreen");
		end.enemiesKilledText = Ui<Text>("Kills", end);
		end.wavesSurvivedText = Ui<Text>("Waves", end);
		end.favoriteComboText = Ui<Text>("Combo", end);
		end.clonesSummonedText = Ui<Text>("Summoned", end);
		end.clonesKilledText = Ui<Text>("Sacrificed", end);
		end.flavorText = Ui<Text>("Flavor", end);
		end.monsterText = "monster"; end.youTried = "tried"; end.forestSavior = "savior"; end.honoraryDeer = "deer"; end.highestScorer = "scorer";
		return end;
	}

	/// <summary>
	/// Sets the counts, builds a new end screen, runs one frame so it fills its texts, and returns
	/// the combo and flavour lines. The mushroom total is always 9.
	/// </summary>
	static string[] End(StatsManager stats, int kills, int murdered, int executes, int radial, int ranged, int mushrooms)
	{
		stats.enemiesKilled = kills; stats.clonesMurdered = murdered;
		stats.executesPerformed = executes; stats.radialPerformed = radial; stats.rangedPerformed = ranged;
		stats.mushroomsCollected = mushrooms; stats.totalMushrooms = 9;
		GameResetScript end = EndScreen();
		Host.Frame();
		return new[] { end.favoriteComboText.text, end.flavorText.text };
	}

	[Fact]
	public void U5_EndScreen()
	{
		Level level = Level.Build(new Vector3(0f, 1f, 0f));
		StatsManager stats = level.stats;
		// Loading StatsScreen_GameOver builds an end screen, which FindObjectOfType picks up after
		// the load.
		Host.AddScene("StatsScreen_GameOver", () => EndScreen());
		Host.AddScene("MainMenuScene_UI", () => { });
		Host.Frame();
		stats.enemiesKilled = 120; stats.wavesSurvived = 7; stats.clonesSummoned = 12; stats.clonesMurdered = 3;
		stats.executesPerformed = 4; stats.radialPerformed = 2;
		stats.mushroomsCollected = 1; stats.totalMushrooms = 9;
		Application.LoadLevel("StatsScreen_GameOver");
		Host.Frame();
		Host.Frame();
		GameResetScript end = Object.FindObjectOfType<GameResetScript>();
		Assert.Equal("Enemies Killed: 120", end.enemiesKilledText.text);
		Assert.Equal("Waves Survived: 7", end.wavesSurvivedText.text);
		Assert.Equal("Clones Summoned: 12", end.clonesSummonedText.text);
		Assert.Equal("Clones Sacrificed: 3", end.clonesKilledText.text);
		// With executes 4, radial 2 and ranged 0, executes lead, giving Fool Killer.
		Assert.Equal("Favorite Combo: Fool Killer", end.favoriteComboText.text);
		Assert.Equal("tried", end.flavorText.text);
		// Joystick button 0 on the end screen loads the main menu.
		Host.Press(KeyCode.JoystickButton0);
		Host.Frame();
		Assert.Equal("MainMenuScene_UI", Application.loadedLevelName);
	}

	[Fact]
	public void U5_ComboAndFlavourRules()
	{
		Level level = Level.Build(new Vector3(0f, 1f, 0f));
		StatsManager stats = level.stats;
		Host.Frame();
		// The combos match this reading: Timber Beast when radial is the strict highest, Fool
		// Killer when executes are, and Whistle Punk otherwise, as with ranged 3 or the 2–2 tie.
		// The flavour markers show only these exact count sets.
		Assert.Equal(new[] { "Favorite Combo: Timber Beast", "monster" }, End(stats, 100, 30, 1, 2, 0, 0));
		Assert.Equal(new[] { "Favorite Combo: Whistle Punk", "savior" }, End(stats, 350, 30, 2, 2, 0, 0));
		Assert.Equal(new[] { "Favorite Combo: Whistle Punk", "deer" }, End(stats, 400, 0, 0, 1, 3, 0));
		Assert.Equal(new[] { "Favorite Combo: Whistle Punk", "" }, End(stats, 200, 29, 0, 0, 0, 0));
		// All 9 of 9 mushrooms gives the scorer flavour.
		Assert.Equal("scorer", End(stats, 400, 30, 0, 0, 0, 9)[1]);
	}

	[Fact]
	public void U6_Stats()
	{
		Level level = Level.Build(new Vector3(0f, 1f, 0f));
		StatsManager stats = level.stats;
		// A bee and a beetle placed away from the player. Destroying them is enough for the
		// per-type and total kill counts to rise.
		EnemyBeeScript bee = Level.Bee(new Vector3(0f, 1f, 30f));
		EnemyBeetleScript beetle = Level.Beetle(new Vector3(30f, 1f, 0f));
		// The "Next" scene makes its own managers. After the load two StatsManagers exist, but
		// instance stays the first one.
		Host.AddScene("Next", () => Level.Managers(out StatsManager other, out AudioManager audio));
		Host.Frame();
		Assert.Same(stats, StatsManager.instance);
		Object.Destroy(bee.gameObject);
		Host.Frame();
		Assert.Equal(1, stats.beesKilled);
		Assert.Equal(0, stats.beetlesKilled);
		Assert.Equal(1, stats.enemiesKilled);
		Object.Destroy(beetle.gameObject);
		Host.Frame();
		Assert.Equal(1, stats.beetlesKilled);
		Assert.Equal(2, stats.enemiesKilled);
		stats.ResetStats();
		Assert.Equal(0, stats.beesKilled + stats.beetlesKilled + stats.enemiesKilled);
		// The first StatsManager outlives a level load; the next level's own is not the instance.
		Application.LoadLevel("Next");
		Host.Run(0.1f);
		Assert.Same(stats, StatsManager.instance);
		Assert.Equal(2, Object.FindObjectsOfType<StatsManager>().Length);
	}

	[Fact]
	public void U6_Audio()
	{
		Level level = Level.Build(new Vector3(0f, 1f, 0f));
		AudioManager audio = level.audioManager;
		Host.Frame();
		// PlayClipAt returns a new playing source placed at the given point. It is gone (compares
		// equal to null) about half a second later.
		AudioSource temp = audio.PlayClipAt(audio.dashClip, new Vector3(1f, 2f, 3f));
		Assert.Equal(new Vector3(1f, 2f, 3f), temp.transform.position);
		Assert.True(temp.isPlaying);
		AudioSource source = level.player.playerAudio;
		audio.StartCoroutine(audio.PlayWhistlePunkClip());
		audio.StartCoroutine(audio.PlayFoolKillerClip());
		// Both clips are started together. The source is still silent at 0.15 s and plays Whistle
		// Punk by 0.25 s, and Fool Killer never takes over while it is busy.
		Host.Run(0.15f);
		Assert.False(source.isPlaying);
		Host.Run(0.1f);
		Assert.Same(audio.whistlePunkClip, source.clip);
		Assert.True(source.isPlaying);
		// Busy: no whoosh and no fool killer.
		audio.StartCoroutine(audio.PlayWhoosh(0f));
		Host.Frame();
		Assert.Same(audio.whistlePunkClip, source.clip);
		Host.Run(0.4f);
		Assert.True(temp == null);
		Assert.Same(audio.whistlePunkClip, source.clip);
		// The timber beast clip stops what plays and keeps the whooshes out.
		audio.StartCoroutine(audio.PlayTimberBeastClip());
		Host.Frame();
		Assert.Same(audio.timberBeastClip, source.clip);
		Assert.True(source.isPlaying);
		// The Timber Beast clip plays at once and has stopped by 0.6 s, and a whoosh right after
		// it stays silent.
		Host.Run(0.6f);
		Assert.False(source.isPlaying);
		audio.StartCoroutine(audio.PlayWhoosh(0f));
		Host.Frame();
		Assert.False(source.isPlaying);
		// Idle: the fool killer plays after 0.6 s, then a whoosh once it is over.
		audio.StartCoroutine(audio.PlayFoolKillerClip());
		// Idle again, Fool Killer waits: silent at 0.55 s and playing by 0.65 s.
		Host.Run(0.55f);
		Assert.False(source.isPlaying);
		Host.Run(0.1f);
		Assert.Same(audio.foolKillerClip, source.clip);
		Host.Run(0.5f);
		audio.StartCoroutine(audio.PlayWhoosh(0f));
		Host.Frame();
		Assert.True(source.isPlaying);
		// Once Fool Killer is over, a whoosh plays one of the axe whoosh clips.
		Assert.Contains(source.clip, audio.axeWhooshSounds);
	}
}
