/*
 * Level select screen whose buttons ask the SceneManager instance to load the tutorial, main or
 * final level, while its back button and Cancel return to the menu through ScreenManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSelectScreen : UIScreen {
	public string tutorialName, mainLevelName, finalLevelName;

	public void OnTutorialButton()
	{
		SceneManager.instance.LoadLevel(SceneManager.instance.tutorial);
	}

	public void OnLevelOneButton()
	{
		SceneManager.instance.LoadLevel(SceneManager.instance.mainLevel);
	}

	public void OnFinalLevelButton()
	{
		SceneManager.instance.LoadLevel(SceneManager.instance.finalLevel);
	}
	
	public void OnBacktoMenuButton()
	{
			ScreenManager.instance.Show (typeof(MenuScreen));
	}

	void Update()
	{
		if (Input.GetButtonDown ("Cancel")) {
			ScreenManager.instance.Show(typeof (MenuScreen));
		}
	}
}
