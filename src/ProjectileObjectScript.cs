/*
 * Thrown projectile pushed forward in Start. Each frame a downward raycast checks for ground. On
 * first landing it moves its animator child, plays the landing sound and animation, and one second
 * later spawns GameManager's cloneThrow at the nearest NavMesh point if it hit a WeakPoint in
 * flight, then destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProjectileObjectScript : MonoBehaviour {
	public AnimationCurve curve;
	public float curveDelta = 1f;
	public float rampSpeed = 5f;
	public float baseSpeed = 10f;
    public int damage = 25;
	private bool isGrounded;
	private bool willSpawn;

	protected float isGroundedRayLength = .04f;   // Length of the ray to check if the projectile is grounded.

	// Use this for initialization
	void Start () {
		// The inspector value is overwritten here, so curveDelta starts at 0.
		curveDelta = 0;
		GetComponent<Rigidbody>().AddForce(transform.forward*2000);
		StartCoroutine (RayLengthAdjust ());
	}
	
	// Update is called once per frame
	void Update () {

		// The isGrounded flag makes the landing run once, even though the raycast keeps hitting
		// afterwards.
		if (IsGrounded () && !isGrounded) {
			isGrounded = true;
            GetComponentInChildren<Animator>().gameObject.transform.position = transform.position - (transform.up * .75f);
			AudioManager.instance.PlayClipAt (AudioManager.instance.whistlePunkLanding, transform.position);
			GetComponentInChildren<Animator> ().Play ("Landing");
			StartCoroutine (DestroyAndSpawn ());
		}
	}

    //Draw a raycast to check if the projectile has struck the ground
    protected bool IsGrounded() {
		Vector3 start = transform.position;
		// The ray is twenty times the field, so the starting .04 casts 0.8 units and each second
		// in the air adds 2 more.
		return Physics.Raycast(start, Vector3.down, isGroundedRayLength*20);
	}

	public void OnTriggerEnter(Collider col) {
		WeakPoint cloneKnife = col.GetComponent<WeakPoint> ();
		// Hits after landing do no damage and do not mark a spawn.
		if(cloneKnife != null && !isGrounded) {
			ChangeColor ();
			willSpawn = true;
            cloneKnife.TakeDamage(damage);
		}
	}

	private IEnumerator RayLengthAdjust(){
		while (!isGrounded) {
			yield return new WaitForSeconds (1);
			isGroundedRayLength += .1f;
		}
	}

	private IEnumerator DestroyAndSpawn(){
		yield return new WaitForSeconds (1);
		NavMeshHit navHit;
		if (willSpawn && NavMesh.SamplePosition (transform.position, out navHit, 10, NavMesh.AllAreas)) {
			Instantiate (GameManager.instance.cloneThrow, navHit.position + transform.up*1.5f, transform.rotation);
		}
		Destroy (gameObject);
	}

	public void ChangeColor(){
        
	}
    protected virtual GameObject GetClonePrefab() {
        return GameManager.instance.cloneThrow;
    }
}
