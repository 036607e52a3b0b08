/*
 * Moves one bird of a BirdScript flock: an idle random yaw, then a four-second flight toward a
 * random target of the parent BirdScript, after which the bird is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlightScript : MonoBehaviour 
{
	private BirdScript controller;
	private Transform currentRotation;
	private Quaternion targetRotation;

	// Use this for initialization
	private void Start () 
	{
		// BirdFlight reads targets and lerp factors from this parent, so Start must run before the
		// flight begins.
		controller = GetComponentInParent < BirdScript > ();
		targetRotation = Quaternion.identity;
	}
	public IEnumerator BirdRotate()
	{
		while (this != null) 
		{
			// Each frame turns the bird by a random yaw of up to 5 degrees per second.
			transform.Rotate( new Vector3( 0, Random.Range (-5.0f,5.0f)) * Time.deltaTime );
			yield return null;
		}
	}
	public IEnumerator BirdFlight()
	{
		StopAllCoroutines ();
		GetComponent<Animator>().SetTrigger("TakeOff");
		float birdTimer = Time.time;
		// Pick a new random destination from the bird's destination list
		Transform target = controller.birdTargets[Random.Range (0, controller.birdTargets.Length)];
		
		Vector3 direction = target.position - transform.position;
		direction.y = 0;
		Quaternion targetRotation = Quaternion.LookRotation(direction, Vector3.up);	
		// Each frame moves the bird a fixed fraction of the remaining way, so the speed changes
		// with frame rate.
		while (birdTimer + 4f > Time.time)
		{
			//Rotate the bird
			transform.rotation = Quaternion.Lerp (transform.rotation, targetRotation, controller.rotationLerp);
			//Translate the bird
			transform.position = Vector3.Lerp (transform.position, target.position, controller.movementLerp);

			yield return null;
		}
		StopAllCoroutines ();
		Destroy (gameObject);
	}
}
