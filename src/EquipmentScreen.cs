/*
 * Equipment submenu reached from the pause menu. Selecting a button previews its picture and
 * description. Confirming an unlocked item moves the head or hand equipped marker beside that
 * button and equips it. Cancel hides this screen and gives focus back to the pause menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EquipmentScreen : MonoBehaviour {

	public static EquipmentScreen instance;

	public string lockedText = "? ? ?";
	public Button firstHighlighted;

	public Image handImage, headImage;
	public Text description;
	public Sprite lockedImage;
	public Image equippedHeadIcon, equippedHandIcon;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {
		// Awake has already stored instance, so the pause menu can reactivate this object after it
		// hides itself here.
		gameObject.SetActive (false);
	}

	public void OnEquipmentSelect()
	{
		EquipmentButton currentlySelected = EventSystem.current.currentSelectedGameObject.GetComponent<EquipmentButton> ();
		// If the button has an equipment attached to it and it isn't locked
		if (currentlySelected != null && !currentlySelected.equipment.isLocked) {
			// The marker sits 15 units left of the button's left edge; a button centred at x 200
			// with width 90 puts it at 200 - 45 - 15 = 140.
			float iconX = currentlySelected.GetComponent<RectTransform>().position.x - currentlySelected.GetComponent<RectTransform>().sizeDelta.x/2 - 15;
			float iconY = currentlySelected.GetComponent<RectTransform>().position.y + 1; // +1 because the icons are a little smaller than the the 90x45 buttons

			// Move the corresponding icon indicating we have equiped that
			if (currentlySelected.equipment.IsHead ()) {
				equippedHeadIcon.GetComponent<RectTransform> ().position = new Vector3(iconX, iconY, 0);
				// Parenting the marker to the button keeps it beside that button as the list
				// scrolls.
				equippedHeadIcon.transform.SetParent(currentlySelected.transform);
			} else {
				equippedHandIcon.GetComponent<RectTransform> ().position = new Vector3(iconX, iconY, 0);
				equippedHandIcon.transform.SetParent(currentlySelected.transform);
			}
			currentlySelected.Equip ();
		}
	}

	public void Update ()
	{
		if (Input.GetButtonDown ("Cancel")) {
			gameObject.SetActive(false);
			PauseMenu.instance.gameObject.SetActive(true);
			PauseMenu.instance.firstHighlighted.Select();
		}
	}

	public void ChangeSelectedTo(Equipment equipment)
	{
		if (equipment.IsHand ()) {
			if (equipment.isLocked) {
				handImage.sprite = lockedImage;
			} else {
				handImage.sprite = equipment.picture;
			}
		}
		if (equipment.IsHead ()) {
			if (equipment.isLocked) {
				headImage.sprite = lockedImage;
			} else {
				headImage.sprite = equipment.picture;
			}
		}

		description.text = equipment.description;
	}
}
