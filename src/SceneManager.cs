/*
 * Keeps the first SceneManager across scene loads and moves to a new level by way of a loading
 * scene.
 */
using UnityEngine;
using System.Collections;

public class SceneManager : MonoBehaviour {
	public static SceneManager instance;
	public string tutorial, mainLevel, finalLevel, loadingScreen;

	// Use this for initialization
	void Start () {
		if (instance == null) {
			instance = this;
			// The object is detached first, because DontDestroyOnLoad applies only to root
			// objects.
			transform.SetParent (null);
			DontDestroyOnLoad (this);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void LoadLevel(string nextLevel){
		StartCoroutine (LoadLevelCo (nextLevel));
	}

	public IEnumerator LoadLevelCo(string nextLevel){
		// Loads the loading scene right away, waits one second, then starts the asynchronous load
		// of the requested level.
		Application.LoadLevel (loadingScreen);
		yield return new WaitForSeconds (1);
		Application.LoadLevelAsync (nextLevel);
	}
}
