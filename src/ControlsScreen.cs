using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls panel. Awake sets the static instance before Start hides the panel, so PauseMenu can
/// still find it.
/// </summary>
public class ControlsScreen : MonoBehaviour {
	public static ControlsScreen instance;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {
		gameObject.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
		// Cancel goes back to the pause menu, which is shown before this panel is hidden.
		if (Input.GetButtonDown ("Cancel")) {
			PauseMenu.instance.gameObject.SetActive (true);
			gameObject.SetActive (false);
		}
	}
}
