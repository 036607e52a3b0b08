/*
 * Menu button tied to one Equipment: each frame its label shows the equipment name or the screen's
 * locked text, selecting it previews the item on EquipmentScreen, and Equip passes the call to the
 * equipment.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class EquipmentButton : MonoBehaviour, ISelectHandler {
	public Equipment equipment;

	private Button button;

	// Use this for initialization
	void Start () {
		button = GetComponent<Button>();
	
	}
	
	// Update is called once per frame
	void Update () {
		if (equipment.isLocked) {
			button.GetComponentInChildren<Text> ().text = EquipmentScreen.instance.lockedText;
		} else {
			button.GetComponentInChildren<Text> ().text = equipment.name;
		}
	}

	public virtual void Equip()
	{
		equipment.Equip ();
	}

	public void OnSelect(BaseEventData data)
	{
		EquipmentScreen.instance.ChangeSelectedTo (equipment);
	}
}
