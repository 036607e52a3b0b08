using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Remembers itself as the player's current checkpoint on first entry and resets spawners, trash
/// and clones through ReloadCheckpoint.
/// </summary>
public class CheckpointScript : MonoBehaviour {

    public int checkpointNumber; //number of checkpoint
    private GameObject[] trashObjects; //all of the deleteable trash
    public GameObject checkPointPanel; //panel that gets displayed when player has reached checkpoint

    private bool triggered; //did the player cross the checkpoint?
    public SpawnTrigger[] spawners; //the spawners that are included in the checkpoint

    void Start() {
        triggered = false;
        checkPointPanel.SetActive(false);
    }
	
    //detect if the player entered the checkpoint, if so then save info from that checkpoint
    public void OnTriggerEnter(Collider col) {
        if (!triggered && col.gameObject == GameManager.instance.player.gameObject) {
            triggered = true; //has been triggered
            GameManager.instance.player.currentCheckpoint = this; //check if the player has passed a new checkpoint, if so override the current one
            StartCoroutine(CheckpointNotification()); //play the checkpoint notification
        }
    }

    //reloads objects when the player dies, ensures the player will not receive free money and other stuff
    public void ReloadCheckpoint() {
        //propagate all spawners so any enemies killed already are restored
        foreach(SpawnTrigger s in spawners) {
            // Only re-arms the trigger; enemies already spawned are not destroyed here.
            s.hasSpawned = false;
        }

        TrashManager.instance.ClearAllTrash();  //restore all deleted trash
        CloneManager.instance.ClearAllClones(); //delete clones
    }

    IEnumerator CheckpointNotification() { //simple checkpoint notification that fades out after a few seconds
        checkPointPanel.SetActive(true);

        // Panel shows for 3 scaled seconds, so a slowed timeScale lengthens it.
        yield return new WaitForSeconds(3.0f);
        checkPointPanel.SetActive(false);
    }

}
