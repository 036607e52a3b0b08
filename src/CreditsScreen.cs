/*
 * Scrolls the credits image upward each frame until the final image's screen y reaches half the
 * screen height, and returns to the menu on Cancel. It restores the stored starting scroll
 * position whenever it is disabled after Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsScreen : UIScreen {
	public Image creditsImage, finalImage;
	private Vector2 startPosition;
	private RectTransform rect;
	bool isSet;

	public float creditsSpeed = 2f;

	void Update()
	{
		if (Input.GetButtonDown ("Cancel")) {
			ScreenManager.instance.Show(typeof(MenuScreen));
		} else if (finalImage.transform.position.y < Screen.height / 2) {
			Vector2 newPosition = rect.anchoredPosition;
			newPosition.y += creditsSpeed * Time.deltaTime;
			rect.anchoredPosition = newPosition;
		}
	}

	public void BacktoMenu()
	{
		ScreenManager.instance.Show (typeof(MenuScreen));
	}

	void Start()
	{
		rect = creditsImage.GetComponent<RectTransform>();
		startPosition = rect.anchoredPosition;
		isSet = true;
	}

	public void ResetCredits()
	{
		// Messy hack to deal with PrevScreen popping up UI Screen incorrectly
		if (rect == null) {
			rect = creditsImage.GetComponent<RectTransform> ();
		}

		rect.anchoredPosition = startPosition;

	}

	void OnDisable()
	{
		// isSet stays false until Start has stored startPosition, so a disable before then does
		// not move the image to an unset position.
		if (Application.isPlaying && isSet) {
			ResetCredits ();
		}
	}
}
