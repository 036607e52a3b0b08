/*
 * Shows one UI screen at a time, looking each screen up by its concrete type among the child
 * UIScreen components.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScreenManager : MonoBehaviour {
	public static ScreenManager instance;

	Dictionary<Type, UIScreen> screens;

	UIScreen currentScreen;
	public UIScreen firstScreen;

	void Awake(){
		instance = this;
		screens = new Dictionary<Type, UIScreen> ();

		// This overload skips inactive children, so only screens that are active at Awake get
		// registered.
		UIScreen[] screenList = GetComponentsInChildren<UIScreen> ();
		for (int i = 0; i < screenList.Length; i++) {
			screenList[i].gameObject.SetActive(false);
			// Each screen is keyed by its concrete type; two screens of the same type would make
			// Dictionary.Add throw.
			screens.Add (screenList[i].GetType(), screenList[i]);
		}
		Show (typeof(MenuScreen));
	}

	// Use this for initialization
	public void Start () {
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
	}

	public void Show (Type type) {
		if (currentScreen != null) {
			currentScreen.gameObject.SetActive(false);
		}
		
		// A type that was not registered throws KeyNotFoundException here.
		currentScreen = screens [type];
		currentScreen.gameObject.SetActive (true);
		if (currentScreen.firstHightlighted != null) {
			currentScreen.firstHightlighted.Select ();
		}
	}
}
