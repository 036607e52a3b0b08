using UnityEngine;

// This is the Timer version of the playerController
// You can inherit from the other playerControllers to develop new player controllers
// See source code below for more information
public class PlayerControllerTimer : PlayerController {
	/// <summary>
	/// Spawns clones from the raw recording, which is emptied once freeCloneDuration has passed
	/// since the first playback.
	/// </summary>
	public bool oneCloneAtATime;

	private GameObject currentClone;
	private float endFreeClone;
	public float freeCloneDuration = 10f;

	// Use this for initialization
	void Start () {
		base.Start ();
		currentClone = null;
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
    }

	// When you want to spawn a clone, you can call CloneKeyList,
	// Which copies all of the currently recorded values to allow you to perform operations on them
	// without altering the player list
	// TIP: You'll want to set the first key stroke to be 0 (since your original keys may not be the first recorded)
	protected override void PlayBack ()
	{
		// Free Clone logic
		if (endFreeClone == 0) {
			// Set the endFreeClone when you first record new keys
			endFreeClone = Time.time + freeCloneDuration;
		} else if (Time.time >= endFreeClone) {
			// After the duration has passed, clear out the keys
			keyList.Clear ();
		}

		if (keyList.Count != 0) {
			// With oneCloneAtATime set, no new clone spawns until the previous one has been
			// destroyed.
			if (!oneCloneAtATime || currentClone == null) {
				// Using C# 'as' functions like 'C style' type casting, but won't throw an error if it fails
				GameObject newClone = Instantiate (clonePrefab, transform.position, transform.rotation);
				currentClone = newClone;
				// Edit the clone to set it's keyList and attack list
				newClone.GetComponent<PlayerController> ().SetClone (keyList, CloneAttackList(storeAttackList), Time.time - lastAttackOffset);
				newClone.GetComponent<ComboSystemScript> ().SetAttackList (CloneAttackList(storeAttackList));
			}
		}
	}

	// Can override this function from playercontroller
	protected override void BeginRecording ()
	{
		base.BeginRecording ();
		endFreeClone = 0; // This effectively resets the per-clone timer

	}
}
