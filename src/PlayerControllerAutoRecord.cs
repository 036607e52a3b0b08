using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// This is the Auto Recorder version of the playerController
// You can inherit from the other playerControllers to develop new player controllers
// See source code below for more information
public class PlayerControllerAutoRecord : PlayerController {
	private int currentCharges;
	public float cloneDuration = 5f;
	public int maxCharges = 5;
	public float chargeRegenTime = 1f;
	int regenMultiplier = 1;

	protected override void Start () {
		base.Start ();

		// If you do not check this boolean, then whenever the clone spawns it will inherit all of these values and will play back
		// what you did & will start recording over and over
		if (!isClone) {			
			recording = true;
			SetStoreAttackList();
			currentCharges = maxCharges;

			// Starts for loop for charge regeneration
			StartCoroutine(ContinuousCharge());
		}
	}

	// Update is called once per frame
	void Update () {
		base.Update ();

		// Again, check an boolean for whether it is a clone or not
		// In this instance, we do not want the clone to be clearing out the keylist
		if (!isClone) {
			// The key component of the auto-recorder
			// Every frame, we clear out values greater than the cloneDuration			
			while (keyList.Count > 0 && Time.time > cloneDuration && keyList [0].timeDelay < Time.time - cloneDuration)
				keyList.RemoveAt (0);
		}
	}

	// When you want to spawn a clone, you can call CloneKeyList,
	// Which copies all of the currently recorded values to allow you to perform operations on them
	// without altering the player list
	// TIP: You'll want to set the first key stroke to be 0 (since your original keys may not be the first recorded)
	// In this example, we capped it at 5 copies, use if statement to check for this
	protected override void PlayBack ()
	{
		// A clone costs one charge; with an empty recording nothing is spawned and no charge is
		// used.
		if (keyList.Count != 0 && currentCharges > 0) {
			currentCharges--;
			List<KeyStroke> newList = CloneKeyList(keyList);
			// Adds an empty marker at the current time so the replay runs up to the moment of
			// spawning.
			newList.Add (new KeyStroke (Time.time));
			// Shifts all delays so playback starts at zero; recorded at 12.0 and 14.5, they become
			// 0 and 2.5.
			float offset = newList [0].timeDelay;
			newList [0].timeDelay = 0;
			for (int i = 1; i < newList.Count; i++) {
				newList [i].timeDelay -= offset;
			}
			// Using C# 'as' functions like 'C style' type casting, but won't throw an error if it fails
			GameObject newClone = Instantiate (clonePrefab, transform.position, transform.rotation);
			// Edit the clone to set it's keyList and attack list
			newClone.GetComponent<PlayerController> ().SetClone (newList, new List<ComboSystemScript.AttackType>(storeAttackList), Time.time - lastAttackOffset);
			newClone.GetComponent<ComboSystemScript>().SetAttackList(new List<ComboSystemScript.AttackType>(storeAttackList));
		}
	}

	// Overrides default input
	protected override void ListenForPlaybackInput ()
	{
        // The trigger is an axis, so the bool turns one full pull into a single playback until it
        // returns to 0.
        if(!rightTriggerIsDown && Input.GetAxis("RightTrigger") >= 1.0f) {
            PlayBack();
            rightTriggerIsDown = true;
        }
        if(rightTriggerIsDown && Input.GetAxis("RightTrigger") == 0f) {
            rightTriggerIsDown = false;
        }
		#region debug
		if (Input.GetKeyDown (KeyCode.R)) {
			PlayBack ();
		}
		#endregion
	}

	protected override void ListenForRecordingInput ()
	{
		recording = true;
	}

	// Coroutine for charge regeneration
	public IEnumerator ContinuousCharge()
	{
		// Refills one charge per chargeRegenTime * regenMultiplier seconds; when full it waits a
		// frame and checks again.
		while (gameObject != null) {
			if (currentCharges == maxCharges)
				yield return null;
			else {
				yield return new WaitForSeconds(chargeRegenTime * regenMultiplier);
				currentCharges++;
			}
		}
	}

	// CloneKeyList
	protected List<KeyStroke> CloneKeyList(List<KeyStroke> list)
	{
		// Deep copy, so the offsets applied in PlayBack leave the player's recording unchanged.
		List<KeyStroke> newList = new List<KeyStroke>(list.Count);
		for (int i = 0; i < list.Count; i++)
		{
			// Stick strokes keep their velocity and the others keep their key, so the last branch
			// is never reached.
			if(list[i].isStickInput()) { //stick input, !null, !controller
				newList.Add(new KeyStroke(list[i].velocity, list[i].timeDelay));
			}
			else if(!list[i].isStickInput()) {  // !isStickInput
                newList.Add(new KeyStroke(list[i].key, list[i].timeDelay));
            } else {                            // isStickInput
                newList.Add(new KeyStroke(list[i].timeDelay));
            }
		}
		return newList;
	}
}
