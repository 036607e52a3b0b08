/*
 * Moves a lobbed projectile along an arc. Update eases it toward the point given to SetTarget
 * while its height follows an animation curve, and once it nears the ground it leaves a fire pit,
 * shakes the screen and stops moving.
 */
using UnityEngine;

public class EnemyProjectileScript : MonoBehaviour 
{
	public AnimationCurve projectileArc;
	public float curveDelta = 1.0f;
	public float rampSpeed = 5.0f;
	public float maxHeight = 3.0f;
	Vector3 targetPos;
	protected const float isGroundedRayLength = 0.01f;
	float yOffset;
	public float speed = 3.0f;
	public GameObject firePitPrefab;

	public GameObject tarBall;
	public ParticleSystem smokeTrail;

	public float screenShakeDuration = 0.2f;
	public float screenShakeMagnitude = 0.2f;
	
	// Use this for initialization
	void Start () 
	{
		GetComponent<Rigidbody>().isKinematic = true;
		// curveDelta restarts at 0 whatever the inspector holds, and the starting height becomes
		// the arc's base.
		curveDelta = 0.0f;
		yOffset = transform.position.y;
	}

	// Update is called once per frame
	void Update () 
	{
		curveDelta += Time.deltaTime * rampSpeed;
		// With rampSpeed 5 the curve runs to 1.5 in 0.3 s; horizontally each frame covers
		// speed*0.1 of the remaining distance, which is 30% at speed 3.
		if(curveDelta <= 1.5f)
		{
			Vector3 adjust = Vector3.Lerp(transform.position, targetPos, speed*0.1f);
			adjust.y = (projectileArc.Evaluate(curveDelta) * maxHeight) + yOffset;
			transform.position = (adjust);
			if(IsGrounded())
			{
				RaycastHit hit;
				Physics.Raycast(transform.position, Vector3.down, out hit);
				Instantiate(firePitPrefab, hit.point + (Vector3.up * 0.1f), firePitPrefab.transform.rotation);
				GameManager.instance.ScreenShake(screenShakeDuration, screenShakeMagnitude);
				// Removes only this component, so the object stays while its smoke trail stops
				// emitting.
				Destroy(this);
				Destroy(tarBall);
				smokeTrail.enableEmission = false;
			}
		}
		else
		{
			Destroy(gameObject);
		}

	}

	protected bool IsGrounded()
	{
		LayerMask mask = LayerMask.GetMask("Default", "IgnoreTransparency");
		RaycastHit hit;
		Physics.Raycast(transform.position, Vector3.down, out hit, 100.0f, mask);
		if(hit.collider != null)
		{
			// Grounded means a hit on the Default or IgnoreTransparency layer within 1 unit below.
			if(hit.distance <= 1.0f)
			{
				return true;
			}
		}
		
		return false;
	}

	public void SetTarget(Vector3 target)
	{
		targetPos = target;
	}

	public void SetYOffset(float offset)
	{
		yOffset = offset;
	}
}
