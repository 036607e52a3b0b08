/*
 * Keeps the selected button of a scrolling equipment list in view by nudging a child Scrollbar
 * whenever that button's y position leaves the panel's vertical bounds, which are computed once in
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EquipmentPanel : MonoBehaviour {
	private Button[] buttons;
	private Scrollbar slider;
	private int selectedButton = 0;

	private float bottomEdgeY;
	private float topEdgeY;

	// Use this for initialization
	void Start () {
		buttons = GetComponentsInChildren<Button> ();
		slider = GetComponentInChildren<Scrollbar> ();

		bottomEdgeY = GetBottomEdge ();
		topEdgeY = GetTopEdge();
	
	}
	
	// Update is called once per frame
	void Update () {
		GetSelectedButton ();
		// Each frame outside the bounds moves the scrollbar by 0.3, clamped to 0..1, so a button
		// below the bottom edge with value 0.2 drops it straight to 0.
		if (buttons [selectedButton].transform.position.y <= bottomEdgeY) {
			slider.value = Mathf.Clamp (slider.value - .3f, 0f, 1f);
		} else if (buttons [selectedButton].transform.position.y >= topEdgeY) {
			slider.value = Mathf.Clamp (slider.value + .3f, 0f, 1f);
		}
	}

	void GetSelectedButton()
	{
		// If no button in this list is selected, selectedButton keeps its previous index.
		for (int i = 0; i < buttons.Length; i++) {
			if (EventSystem.current.currentSelectedGameObject == buttons [i].gameObject) {
				// Set the button you are currently on
				selectedButton = i;
			}
		}
	}

	float GetBottomEdge()
	{
		return GetComponent<RectTransform>().position.y - GetComponent<RectTransform>().sizeDelta.y/2;
	}

	float GetTopEdge()
	{
		return GetComponent<RectTransform>().position.y + GetComponent<RectTransform>().sizeDelta.y/2;
	}
}
