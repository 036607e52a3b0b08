/*
 * Runs a fleeing enemy as a coroutine state machine in which SetState stops the current coroutine
 * and starts the next. It waits until the player comes within detectionRange, then navigates to an
 * escape goal, by default the nearest EnemyMosquitoEscapePoint in the scene. On arrival it shakes
 * harder and faster for escapeDelay seconds, then launches upward on fire and removes itself. If
 * it is killed first, it powers up the GameManager's player and leaves a corpse.
 */
using UnityEngine;
using System.Collections;

public class EnemyMosquitoScript : EnemyBaseScript
{
	enum MosquitoStates
	{
		Idle,
		Run,
		Escaped,
		Dead
	}

	MosquitoStates currentState;

	public Transform mosquitoGoal;
	public float hitOffset = 0.1f;
	public float escapeDelay = 2.0f;
	Material baseMaterial;
	public Color flashColor;

	public GameObject deadPrefab;
	public GameObject fireParticle;
	
	// Use this for initialization
	public override void Start()
	{
		base.Start();

		if(mosquitoGoal == null)
		{
			// Runs only when no goal was assigned in the inspector, and picks the escape point
			// closest to the mosquito's starting position.
			EnemyMosquitoEscapePoint[] escapePoints = FindObjectsOfType<EnemyMosquitoEscapePoint>();
			EnemyMosquitoEscapePoint closest = null;
			for(int i = 0; i < escapePoints.Length; i++)
			{
				if(closest == null)
				{
					closest = escapePoints[i];
				}
				if(Vector3.Distance(transform.position, closest.transform.position) > Vector3.Distance(transform.position, escapePoints[i].transform.position))
				{
					closest = escapePoints[i];
				}
			}
			mosquitoGoal = closest.transform;
		}

		SetState(MosquitoStates.Idle);


		// Renderer.material returns a per-instance copy, so changes to it would not affect other
		// mosquitoes.
		baseMaterial = GetComponentInChildren<Renderer>().material;
	}

	//#Region State Control
	void SetState(MosquitoStates newState)
	{
		currentState = newState;
		StopAllCoroutines();

		switch(currentState)
		{
		case MosquitoStates.Idle:
			StartCoroutine(OnIdleState());
			break;
		case MosquitoStates.Run:
			StartCoroutine(OnRunState());
			break;
		case MosquitoStates.Escaped:
			StartCoroutine(OnEscapedState());
			break;
		case MosquitoStates.Dead:
			StartCoroutine(OnDeadState());
			break;
		}
	}
	//#EndRegion

	//#Region ITakeDamage Interface
	public override void TakeDamage(int damage)
	{
		base.TakeDamage(damage);
		// The Hurt animation plays on every hit, lethal or not.
		animator.Play("Hurt");
		health -=damage;
		// Only the hit that takes health to zero or below kills, so two hits in one frame die once.
		if(health <= 0 && health + damage > 0)
		{
			SetState(MosquitoStates.Dead);
		}
	}
	//#EndRegion
	//#Region State Loops
	IEnumerator OnIdleState()
	{
		animator.Play("idle");
		while((transform.position - player.transform.position).magnitude > detectionRange)
		{
			yield return null;
		}
		SetState(MosquitoStates.Run);
	}

	IEnumerator OnRunState()
	{
		animator.Play("run");
		while(currentState == MosquitoStates.Run)
		{
			// The destination is re-sent each frame in case the goal moves.
			navAgent.destination = mosquitoGoal.transform.position;
			// The nav agent halts stoppingDistance short of the goal; hitOffset allows for float
			// error and a goal a little off the ground.
			if((transform.position - mosquitoGoal.transform.position).magnitude <= navAgent.stoppingDistance + hitOffset)
			{
				SetState(MosquitoStates.Escaped);
				break;
			}
			yield return null;
		}

		yield return null;
	}

	IEnumerator OnEscapedState()
	{
		navAgent.enabled = false;
		animator.Play("idle");
		transform.LookAt(player.transform.position); 
		float shakeAmount = 0.005f;
		float shakeSwitch = 0.1f;
		float endEscapeTime = Time.time + escapeDelay;
		Vector3 direction = transform.right;
		// Each step flips direction and grows the offset by 0.004 from 0.005, while the wait
		// shrinks by 0.01 from 0.1 (the first wait is 0.09) to a floor of 0.001, so the jitter
		// widens and speeds up; animator speed also rises by 0.01 per step.
		while(Time.time < endEscapeTime)
		{
			animator.speed += 0.01f;
			transform.Translate(direction*shakeAmount);
			direction *= -1;
			shakeAmount += 0.004f;
			shakeSwitch = Mathf.Clamp(shakeSwitch - 0.01f, 0.001f, 0.1f);
			yield return new WaitForSeconds(shakeSwitch);
		}

		GetComponent<Rigidbody>().isKinematic = false;
		GameObject particle = Instantiate(fireParticle, transform.position, transform.rotation);
		particle.transform.SetParent(transform);

		GetComponent<Rigidbody>().AddForce(transform.up * 5000.0f);

		yield return new WaitForSeconds(0.3f);
		
		// Unparented before the mosquito is destroyed so the fire effect outlives it.
		particle.transform.SetParent(null);
		EnemyManager.instance.RemoveEnemy(this);
		Destroy(gameObject);
	}

	IEnumerator OnDeadState()
	{
		GameManager.instance.player.PowerUp();
		EnemyManager.instance.RemoveEnemy(this);

		GameObject dead = Instantiate(deadPrefab, transform.position, transform.rotation);
		dead.GetComponent<Rigidbody>().AddForce((transform.position - GameManager.instance.player.transform.position).normalized * 1000.0f);

		Destroy(gameObject);
		yield return null;
	}
	//#EndRegion
}
