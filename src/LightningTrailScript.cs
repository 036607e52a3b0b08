using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LightningTrailScript : MonoBehaviour
{
	private GameObject target;                      // The location that the trail is trying to reach
	private LineRenderer lineRenderer;		// The trail that the Lightning takes to reach the target

	public	float	speed		= .1f;     // The lightning's speed
	public  float arcLength=2;							//The distance between subdivisions
	public float	arcVariation	= 2;				//The amount of variation in arcLength
	public	float 	inaccuracy	= 1.0f;			//The amount of variation in the angle at which the lightning moves
	public float 	lifetime = .1f;					//How long the lightning stays


	void Start() 
	{
		lineRenderer = GetComponent < LineRenderer >();
		lineRenderer.SetPosition(0, transform.position);				//base vertex = transform.position
		// SetTarget must be called before Start runs, or target is null here.
		lineRenderer.SetPosition(1, target.transform.position);	//target vertex = target.transform.position
		StartCoroutine(Countdown(lifetime));
	}

	void Update() 
	{
		Vector3 nextTarget = transform.position;
		int nextIndex = 1;
		lineRenderer.SetPosition (0, transform.position);
		// Rebuilds the whole bolt every frame, stepping until a point lands on the target.
		while( target != null && Vector3.Distance( target.transform.position, nextTarget ) > 0.5f )
		{
			//Set the vertex count to make a new point
			lineRenderer.SetVertexCount(nextIndex +1);

			//Move new point towards the location we'd be at next
			Vector3 directionVector = target.transform.position - nextTarget;
			directionVector.Normalize();
			directionVector = Randomize(directionVector, inaccuracy);
			// With arcLength 2 and arcVariation 2 each step is between 2 and 4 units; a target within
			// the step is taken as the last point.
			float step = Random.Range( arcLength*arcVariation, arcLength );
			directionVector = Vector3.Distance( target.transform.position, nextTarget ) > step ? directionVector * step + nextTarget : target.transform.position;
			lineRenderer.SetPosition( nextIndex, directionVector );
			++nextIndex;
			nextTarget = directionVector;
		}
	}

	public void SetTarget( GameObject newTarget) { target = newTarget; }

	private Vector3 Randomize( Vector3 vector, float inaccuracy2  )
	{
		vector += new Vector3( Random.Range( -1f, 1f ), Random.Range( -1f, 1f ), Random.Range( -1f, 1f ) ) * inaccuracy2;
		vector.Normalize();
		return vector;
	}

	private IEnumerator Countdown( float countdown )
	{
		yield return new WaitForSeconds (countdown);
		Destroy (gameObject);
	}
}
