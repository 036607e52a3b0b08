using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// In-game HUD screen; Start pauses the game and hands control to the pause menu.
/// </summary>
public class GameScreen : MonoBehaviour {
	public static GameScreen instance;
	public GameObject achievementBanner;
	public Text unlockedEquipmentText;

	public float bannerDuration = 3f;

	void Awake()
	{
		instance = this;
	}

	public void Update()
	{
		if (Input.GetButtonDown ("Start")) {
			// timeScale 0 freezes gameplay; menus still respond because they read input in Update.
			Time.timeScale = 0;
			PauseMenu.instance.gameObject.SetActive(true);
			PauseMenu.instance.firstHighlighted.Select();
			// Triggered by hand so the highlight shows at once, since the animator may not refresh
			// while paused.
			PauseMenu.instance.firstHighlighted.animator.SetTrigger("Highlighted");
			Cursor.lockState = CursorLockMode.None;
			gameObject.SetActive(false);
		}
	}

	public void EquipmentUnlocked(Equipment e)
	{
		// Runs on the GameManager, which stays active while a pause hides this screen, so the
		// banner is still hidden once the game resumes.
		GameManager.instance.StartCoroutine (ShowBanner (e));
	}

	public IEnumerator ShowBanner(Equipment e)
	{
		unlockedEquipmentText.text = e.name;
		achievementBanner.SetActive (true);
		// WaitForSeconds uses scaled time, so the banner stays up while the game is paused.
		yield return new WaitForSeconds (bannerDuration);
		achievementBanner.SetActive (false);
	}
}
