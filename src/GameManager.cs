/*
 * Holds scene-wide references to the camera, player, enemy and clone managers and the effect
 * prefabs. It also handles screen shake, brief slow-motion pauses, and choosing whether the player
 * or the nearest clone is closest to a point.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {
	public static GameManager instance;

	public CameraController mainCamera;
	public PlayerController_v2 player;
	public EnemyManager enemyManager;
    public CloneManager cloneManager;

    public GameObject rangedObject;
	public GameObject radialHelper;
	public GameObject executeHelper;
	public GameObject throwHelper;
    public GameObject cloneExecute;
    public GameObject cloneNoCombo;
    public GameObject cloneRadial;
    public GameObject cloneThrow;
    public GameObject ragdoll;
	public GameObject executeParticle;
	public GameObject radialParticle;

	public LightningTrailScript lightningTrail;

	// Use this for initialization
	void Start () {
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
        // These lookups run in Start and overwrite any references assigned in the inspector.
        mainCamera = FindObjectOfType<CameraController>();
        player = FindObjectOfType<PlayerController_v2>();
        enemyManager = FindObjectOfType<EnemyManager>();
		cloneManager = FindObjectOfType<CloneManager>();

		if (enemyManager == null) {
			Debug.Log ("enemy manager is not getting set");
		}
		// instance is set only after the lookups, at the end of Start.
		instance = this;
        
    }

	public void ScreenShake(float duration, float magnitude){
		StartCoroutine(mainCamera.Shake(duration, magnitude));
	}

    public void MicroPause (float duration)
    {
        StartCoroutine(StartMicroPause(duration));
    }
    public IEnumerator StartMicroPause (float duration)
    {
        Time.timeScale = 0.02f;
        // WaitForSeconds runs on scaled time. With duration 10 it waits 0.01 scaled seconds, which
        // at a time scale of 0.02 lasts 0.5 real seconds before the normal speed returns.
        yield return new WaitForSeconds(duration * 0.001f);
        Time.timeScale = 1;
    }

	public PlayerController_v2 GetNearestPlayerObject (Vector3 position) {
		CloneController nearestClone = cloneManager.GetNearestClone (position);
		// The comparison is strict, so a clone at the same distance as the player loses and the
		// player is returned.
		if (nearestClone != null && Vector3.Distance (nearestClone.transform.position, position) < Vector3.Distance (player.transform.position, position)) {
			return nearestClone;
		} else {
			return player;
		}
	}

}
