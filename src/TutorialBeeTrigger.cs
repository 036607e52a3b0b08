using UnityEngine;

/// <summary>
/// Sets the bee's flag on the player's first entry only.
/// </summary>
public class TutorialBeeTrigger : MonoBehaviour { //sub-class that triggers the bees
    public TutorialBeeScript tutorialBee; //the bee(s) that resides in this object
    private bool activated;

	public void Start () {
        activated = false;
	}
	
	public void OnTriggerEnter(Collider col) {
       if(!activated && col.gameObject == GameManager.instance.player.gameObject) { //if the player falling into this section
            activated = true; //so it only happens once
            tutorialBee.triggered = true; //callee sets the bee in motion
        }
    }
}
