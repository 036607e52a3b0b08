/*
 * Drives a small flying enemy through a coroutine state machine: SetState stops the running
 * coroutine and starts the one for the new state, and each state loop ends by calling SetState
 * again. A bee parented to a hive first climbs and flies to a spawn point, then idles until a
 * player is close. It chases that player to claim a free target point on them and attacks from
 * there on a cooldown. Hits knock it into a short stun, and it releases any claimed point when it
 * leaves the chase or attack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyMiniBeeScript : EnemyBaseScript
{
	enum LightningBugStates
	{
		Idle,
		Spawning,
		Chasing,
		Attacking,
		HitStun,
		Dead
	}

	LightningBugStates currentState;

	PlayerController_v2 attackTarget;
	/// <summary>
	/// Slot on the player that this bee reserves; a point whose enemy field is set is held by
	/// another bee.
	/// </summary>
	internal TargetPoint targetPoint;

	public float attackCooldown = 1.0f;
	public float attackAcceptanceRange = 0.5f;

	public LightningTrailScript lightningTrail;

	public AudioClip deathClip;
	public AudioClip idleClip;
	public AudioClip attackClip;

	public GameObject deadPrefab;

	internal Transform spawnTarget;
	[Header("Spawning")]
	public AnimationCurve spawnPath;
	public float curveDelta = 0.0f;
	public float rampSpeed = 5.0f;
	public float maxHeight = 3.0f;
	public GameObject propellers;
	
	public override void Start()
	{
		base.Start();

		// Bees placed as children of a hive start by flying out; all others go straight to Idle.
		if(transform.parent != null && transform.parent.GetComponent<EnemyHiveScript>() != null)
		{
			SetState(LightningBugStates.Spawning);
		}
		else
		{
			SetState(LightningBugStates.Idle);
		}
	}

	//#Region State Control
	void SetState(LightningBugStates newState)
	{
		currentState = newState;
		StopAllCoroutines();

		switch(currentState)
		{
		case LightningBugStates.Idle:
			StartCoroutine(OnIdleState());
			break;
		case LightningBugStates.Spawning:
			StartCoroutine(OnSpawnState());
			break;
		case LightningBugStates.Chasing:
			StartCoroutine(OnChasingState());
			break;
		case LightningBugStates.Attacking:
			StartCoroutine(OnAttackingState());
			break;
		case LightningBugStates.HitStun:
			StartCoroutine(OnHitStunState());
			break;
		case LightningBugStates.Dead:
			StartCoroutine(OnDeadState());
			break;
		}
	}

	IEnumerator OnIdleState()
	{
		PlayerController_v2 newTarget = attackTarget;
		enemyAudio.clip = idleClip;
		enemyAudio.Play();
		enemyAudio.loop = true;
		navAgent.enabled = true;

		// Search for player
		while(attackTarget == null)
		{
			newTarget = GameManager.instance.GetNearestPlayerObject(transform.position);
			// Polls each frame, and a player counts as found only inside detectionRange.
			if(newTarget != null && Vector3.Distance(transform.position, newTarget.transform.position) < detectionRange)
			{
				attackTarget = newTarget;
			}
			yield return null;
		}
		// Transition to Chase when found
		SetState(LightningBugStates.Chasing);
	}

	public void SetSpawnState(Transform target)
	{
		spawnTarget = target;
		SetState(LightningBugStates.Spawning);
	}

	IEnumerator OnSpawnState()
	{
		// Propellers stay hidden during the straight climb and reappear for the flight to the
		// spawn target.
		propellers.GetComponentInChildren<MeshRenderer>().enabled = false;
		float yOffset = transform.position.y;
		navAgent.enabled = false;

		// Disable Bug's attack collider
		Collider[] cols = GetComponentsInChildren<Collider>();
		foreach(Collider col in cols)
		{
			col.enabled = false;
		}

		Vector3 startPos = transform.position;
		Vector3 endPos = spawnTarget.transform.position; 
		Vector3 upPos = transform.position + (Vector3.up * 6.0f);
		// The climb eases out: lerp starts at 0.01 and first grows by 0.03 per frame, each step
		// 0.0005 smaller down to a floor of 0.005 (reached after 50 frames), and it ends within
		// 0.1 of a point 6 units up.
		float lerp = 0.01f;
		float lerpDelta = 0.03f;
		while(Vector3.Distance(transform.position, upPos) > 0.1f)
		{
			transform.position = Vector3.Lerp(startPos, upPos, lerp);
			lerp += lerpDelta;
			lerpDelta -= 0.0005f;
			if(lerpDelta < 0.005f) { lerpDelta = 0.005f; }
			yield return null;
		}

		yield return null;

		propellers.GetComponentInChildren<MeshRenderer>().enabled = true;

		startPos = transform.position;
		// The flight to the spawn target is linear at 0.01 per frame, about 100 frames; Lerp
		// clamps t at 1, so the loop ends by the time t reaches 1.
		lerp = 0.01f;
		while(Vector3.Distance(transform.position, endPos) > 0.1f)
		{
			transform.position = Vector3.Lerp(startPos, endPos, lerp);
			lerp += 0.01f;
			yield return null;
		}

		// Renable Bug's attack collider
		navAgent.enabled = true;
		foreach(Collider col in cols)
		{
			col.enabled = true;
		}

		SetState(LightningBugStates.Idle);
	}

	IEnumerator OnChasingState()
	{
		// A 5-unit stopping distance keeps the bee short of the player while it tries to claim a
		// target point.
		navAgent.stoppingDistance = 5.0f;

		PlayerController_v2 nearestTarget;
		while(attackTarget != null && targetPoint == null)
		{
			// Attempt to find a target point.
			nearestTarget = GameManager.instance.GetNearestPlayerObject(transform.position);
			if(nearestTarget.GetInstanceID() != attackTarget.GetInstanceID()) 
			{
				attackTarget = nearestTarget;
				SetState(LightningBugStates.Chasing);
				yield return null;
			}
			navAgent.SetDestination(attackTarget.transform.position);
			// Needs an EnemyTargets component under the player; a point already held by another
			// bee is dropped and the search repeats next frame.
			targetPoint = attackTarget.GetComponentInChildren<EnemyTargets>().GetClosestAvailableTarget(this);
			// Garuntee that no one else the same enemy from getting a false positive
			if(targetPoint != null && targetPoint.enemy != null)
			{
				targetPoint = null;
			}
			yield return null;
		}

		// Zero stopping distance lets the agent drive right onto the claimed point.
		navAgent.stoppingDistance = 0.0f;
		yield return null;

		if(attackTarget == null) 
		{
			targetPoint = null;
			SetState(LightningBugStates.Idle);
		}

		while(attackTarget != null && targetPoint != null)
		{
			navAgent.SetDestination(targetPoint.transform.position);
			if(targetPoint.enemy != null)
			{
				targetPoint = null;
				SetState(LightningBugStates.Chasing);
				break;
			}
			// Within attackAcceptanceRange the bee registers itself on the point, which marks it
			// taken for other bees, and switches to attacking.
			if(Vector3.Distance(transform.position, targetPoint.transform.position) <= attackAcceptanceRange)
			{
				targetPoint.SetTarget(this);
				SetState(LightningBugStates.Attacking);
			}

			// Attempt to find a new target point.
			nearestTarget = GameManager.instance.GetNearestPlayerObject(transform.position);
			// If another player is now nearest, the claimed point is released and the chase
			// restarts on that player.
			if(nearestTarget != attackTarget)
			{
				attackTarget = nearestTarget;
				ReleaseTargetPoint();
				SetState(LightningBugStates.Chasing);
			}

			yield return null;
		}

		SetState(LightningBugStates.Idle);
	}

	IEnumerator OnAttackingState()
	{
		// Each pass spawns a lightning trail toward the player, deals damage and waits
		// attackCooldown seconds; the loop ends once the bee drifts out of range or loses its
		// target or point.
		while(attackTarget != null && targetPoint != null && Vector3.Distance(transform.position, targetPoint.transform.position) <= attackAcceptanceRange)
		{
			LightningTrailScript newTrail = Instantiate(lightningTrail, transform.position, transform.rotation);
			enemyAudio.clip = attackClip;
			enemyAudio.loop = false;
			// The clip restarts only when silent, so back-to-back attacks do not cut it off.
			if(!enemyAudio.isPlaying)
			{
				enemyAudio.Play ();
			}
			newTrail.SetTarget(attackTarget.gameObject);
			attackTarget.TakeDamage(damage, gameObject);
			yield return new WaitForSeconds(attackCooldown);
		}

		ReleaseTargetPoint();
		SetState(LightningBugStates.Idle);
	}

	IEnumerator OnDeadState()
	{
		EnemyManager.instance.RemoveEnemy(this);
		GameObject dead = Instantiate(deadPrefab, transform.position, deadPrefab.transform.rotation);
		dead.GetComponent<Rigidbody>().AddForce((transform.position - GameManager.instance.player.transform.position).normalized * 1000.0f);
		ReleaseTargetPoint();
		Destroy(gameObject);

		yield return null;
	}

	IEnumerator OnHitStunState()
	{
		navAgent.enabled = false;
		GetComponent<Rigidbody>().isKinematic = false;
		// Knockback is horizontal and away from the GameManager's player: 10 units per second for
		// 0.2 s, then 0.5 s at rest before navigation resumes.
		Vector3 newVel = (transform.position - GameManager.instance.player.transform.position);
		newVel.y = 0;
		ReleaseTargetPoint();
		GetComponent<Rigidbody>().velocity = (newVel.normalized * 10);
		yield return new WaitForSeconds(0.2f);
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		yield return new WaitForSeconds(0.5f);
		navAgent.enabled = true;
		GetComponent<Rigidbody>().isKinematic = true;
		SetState(LightningBugStates.Idle);
	}

	public override void TakeDamage(int damage)
	{
		base.TakeDamage(damage);
		health -=damage;
		// Only the hit that takes health to zero or below kills, so two hits in one frame die once.
		if(health <= 0 && health + damage > 0)
		{
			SetState(LightningBugStates.Dead);
		}

		SetState(LightningBugStates.HitStun);
	}
	//#EndRegion
	//#Region Helper Functions
	public void TurnOffColliders()
	{
		foreach(Collider c in GetComponentsInChildren<Collider>())
		{
			c.enabled = false;
		}
	}

	/// <summary>
	/// Frees the point on the player's side only if this bee owns it, but drops the local reference
	/// in either case.
	/// </summary>
	void ReleaseTargetPoint()
	{
		if(targetPoint != null)
		{
			if(targetPoint.enemy == this) { targetPoint.ReleaseTarget(); }
			targetPoint = null;
		}
	}
	//#EndRegion
}
