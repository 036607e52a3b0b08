/*
 * Pause menu, hidden at Start and shown by GameScreen. Resuming by button, Start or Cancel sets
 * time scale back to 1 and reactivates GameScreen. Its other buttons switch to the equipment or
 * controls screens or load the main menu scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour {
	public static PauseMenu instance;
	public Button firstHighlighted;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {
		gameObject.SetActive(false);	
	}

	public void OnResumeButton()
	{
		Time.timeScale = 1f;
		gameObject.SetActive(false);
		GameScreen.instance.gameObject.SetActive(true);
	}

	public void OnMenuButton()
	{
		// Time scale is reset first because GameScreen sets it to 0 when pausing, and the global
		// value would carry into the loaded scene.
		Time.timeScale = 1f;
		Application.LoadLevel("MainMenuScene_UI");
	}

	public void OnEquipmentButton()
	{
		EquipmentScreen.instance.gameObject.SetActive(true);
		gameObject.SetActive (false);

		EquipmentScreen.instance.firstHighlighted.Select();
	}

	public void OnControlsButton()
	{
		ControlsScreen.instance.gameObject.SetActive(true);
		gameObject.SetActive (false);
	}

	// Closes the pause menu and returns to the game screen
	public void Update ()
	{
		if (Input.GetButtonDown ("Start") || Input.GetButtonDown ("Cancel")) {
			Time.timeScale = 1f;
			GameScreen.instance.gameObject.SetActive(true);
			gameObject.SetActive (false);
		}
	}
}
