/*
 * Main menu screen that, when a StatsManager exists, clears its stats and equipped head and hand
 * items on Start, then sends its buttons to the tutorial, level select, credits or quitting.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuScreen : UIScreen {
		public Button[] buttons;
		public string tutorialName;

		void Start()
		{
			if (StatsManager.instance != null) {
				StatsManager.instance.ResetStats ();
				StatsManager.instance.currentlyEquippedHand = null;
				StatsManager.instance.currentlyEquippedHead = null;
			}
		}

		public void OnStartGame ()
		{
			SceneManager.instance.LoadLevel(SceneManager.instance.tutorial);
		}

		public void OnLoadLevels ()
		{
			ScreenManager.instance.Show(typeof(LevelSelectScreen));
		}

		public void OnCreditsButton ()
		{
			ScreenManager.instance.Show(typeof(CreditsScreen));
		}
				
		public void OnExitGame ()
		{
			Application.Quit ();
		}
}
