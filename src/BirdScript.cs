using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BirdScript : MonoBehaviour 
{
	public FlightScript[] birds;
	public Transform[] birdTargets;
	private bool triggered = false;

	// 0 - 1 lower numbers are rounder curve, higher numbers are more angular
	public float movementLerp;

	// 0 - 1 the lower the more rounded
	public float rotationLerp;

	public void Start()
	{
		foreach (FlightScript bird in birds) 
			StartCoroutine (bird.BirdRotate ());
	}

	private void OnTriggerEnter( Collider col )
	{
		// The triggered flag makes the flight and audio start only once.
		if( col.GetComponent<PlayerController_v2> () != null && !triggered)
		{
			triggered = true;
			GetComponent<AudioSource> ().Play ();
			// Make the birds start flying away, but only once in case of reusing 
			foreach ( FlightScript bird in birds ) 
			{
				StartCoroutine (bird.GetComponent<FlightScript> ().BirdFlight ());

			}
			StartCoroutine (DestroyTrigger ());
		}
	}

	private IEnumerator DestroyTrigger()
	{
		float timer = Time.time;
		// Volume eases toward 0.2 for five seconds, then the trigger waits five more before it is
		// destroyed.
		while (timer + 5f > Time.time) 
		{
			GetComponent<AudioSource> ().volume = Mathf.Lerp (GetComponent<AudioSource> ().volume, 0.2f, 0.05f);
			yield return null;
		}
		yield return new WaitForSeconds(5f);
		Destroy (gameObject);
	}
}
