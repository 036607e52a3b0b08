/*
 * Start-up slide that loads loadLevelName either five seconds after Start, on the first screen
 * type, or when Submit or Start is pressed, on the title screen.
 */
using UnityEngine;

public class SlidesScreen : MonoBehaviour {
	public enum StartScreens {BRAVITIXPresents, TitleScreen};
	public StartScreens currentScreen;
	private float timer;

	public string loadLevelName;

	void Start()
	{
		timer = Time.time;
	}

	void Update()
	{
		if (currentScreen == StartScreens.BRAVITIXPresents && timer + 5 < Time.time) {
			Application.LoadLevel(loadLevelName);
		}

		// Check for button inputs to go to the next screen
		if (currentScreen == StartScreens.TitleScreen) {
			if (Input.GetButtonDown ("Submit") || Input.GetButtonDown ("Start")) {
				Application.LoadLevel(loadLevelName);
			}
		}
	}
}
