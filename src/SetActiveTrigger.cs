using UnityEngine;

/// <summary>
/// Turns one object on at first player entry and another off at each player exit.
/// </summary>
public class SetActiveTrigger : MonoBehaviour {
    private PlayerController_v2 player;
    private bool triggered;
    public GameObject activatedObject;
    public GameObject deactivatedObject;
    public bool enterTrigger = true;
    public bool exitTrigger = true;

	public void Start () {
        // Needs GameManager.instance set before this Start, or player stays null and triggers
        // throw.
        player = GameManager.instance.player;
	}


    public void OnTriggerEnter(Collider col) {
        // Enter fires once; exit is not latched and runs every time.
        if (enterTrigger && !triggered) {
            if (col.gameObject == player.gameObject) {
                triggered = true; //activate trigger
                if (activatedObject != null) { //if we have a valid activate object
                    activatedObject.SetActive(true); //active the attached gameObject 
                }
            }
        }
    }

    public void OnTriggerExit(Collider col) {
        if (exitTrigger) { //if we have an exit trigger
            if (col.gameObject == player.gameObject) {
                if (deactivatedObject != null) { //if we have an exit object
                    deactivatedObject.SetActive(false); //deactivate the attached gameObject 
                }
            }
        }
    }
}
