using UnityEngine;

/// <summary>
/// One-shot start of the wave arena for the first PlayerController_v2 to enter.
/// </summary>
public class WaveTriggerBoxScript : MonoBehaviour
{
    private bool triggered;
    public WaveSpawner spawner; //the spawner that runs the waves
    public GameObject wavePanel; //the panel that says "wave 1" etc
    public GameObject levelBlocker; //blocker so you cant jump over
    public GameObject deletedTree;

    public void OnTriggerEnter(Collider col) {
        if(col.GetComponent<PlayerController_v2>() != null && !triggered) { //if player enters
            triggered = true; //event has been activated
            wavePanel.SetActive(true); //set wave UI panel to active
            levelBlocker.SetActive(true); //block player off from entering
            deletedTree.SetActive(false);
            // The coroutine runs on this object, so disabling or destroying it stops the waves.
            StartCoroutine(spawner.WaveTimer()); //enable spawning logic
        }
    }
}
