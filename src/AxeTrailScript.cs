/*
 * Shrinks a TrailRenderer to nothing and then destroys its GameObject, starting 0.3 seconds after
 * Start puts the trail on the Background sorting layer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AxeTrailScript : MonoBehaviour {
	TrailRenderer trail;
	public float fadeRate = .07f;

	// Use this for initialization
	void Start () {
		trail = GetComponent<TrailRenderer>();

		trail.sortingLayerName = "Background";
		trail.sortingOrder = 2;

		StartCoroutine(FadeTrail());
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator FadeTrail(){
		yield return new WaitForSeconds(.3f);

		// Widths drop by fadeRate once per frame, not per second, so a start width of 0.2 with
		// fadeRate .07 goes 0.13, 0.06, -0.01 and ends after three frames.
		while(trail.startWidth > 0)
		{
			if(trail.endWidth>0f)
				trail.endWidth -= fadeRate;
			trail.startWidth -= fadeRate;
			yield return null;
		}
		Destroy(gameObject);
	}

}
