using UnityEngine;

/// <summary>
/// Starts the deer run once, the first time the player itself enters.
/// </summary>
public class DeerTriggerScript : MonoBehaviour {
    public DeerScript lightningBugDeer; //the deer running along the meadow
    private bool triggered;

    // Use this for initialization
	public void Start() {
        triggered = false;
	}
	
    public void OnTriggerEnter(Collider col) {
        if (!triggered && col.gameObject == GameManager.instance.player.gameObject) {
            triggered = true;
            lightningBugDeer.triggered = true;
        }
    }
}
