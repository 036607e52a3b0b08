/*
 * Trigger volume that retargets the shared CameraController when the player enters it, passing its
 * inspector-set offsets, height, rotations, rail flag and close-up mode. It can also flag the
 * player's controls as camera-switched and remove itself after one use.
 */
using UnityEngine;

public class CameraChangeScript : MonoBehaviour {
	public float cameraHeight = 10;
	public float newZOffset = -12;
	public float newXOffset;
	public float xRotation = 40;
	public float yRotation;
	public bool swapControls;
	public bool onceOnly;
	public bool endRails;
	public bool closeUp;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnTriggerEnter(Collider col){
		CloneController clone = col.gameObject.GetComponent<CloneController> ();
		PlayerController_v2 player = col.gameObject.GetComponent<PlayerController_v2>();

		// An object carrying both components counts as a clone and is ignored.
		if(player != null && clone == null)
		{
			CameraController.instance.ChangeCameraAngle (newXOffset, newZOffset, cameraHeight, xRotation, yRotation, endRails);
			if(swapControls)
			{
				GameManager.instance.player.cameraSwitch = true;
			}
			CameraController.instance.SetCloseUp(closeUp);
			if(onceOnly)
				Destroy(gameObject);
		}
	}
}
