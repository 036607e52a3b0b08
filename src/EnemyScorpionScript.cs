/*
 * Drives a large enemy through a coroutine state machine where SetState stops the running
 * coroutine and starts the next. After the player enters detectionRange it chases, and when its
 * trigger box reports grab targets it halts and plays a grab. BeginGrab and EndGrab, which
 * EnemyScorpionAnimatorWrapper can forward, carry out the seize and the throw before a cooldown.
 * With three or more player colliders in groundPoundRadius it charges a ground pound whose impact
 * is GroundPound. Damage swaps particle sets at three health thresholds and kills at zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class EnemyScorpionScript : EnemyBaseScript 
{
	enum ScorpionStates
	{
		IdleState,
		ChasingState,
		GrabbingState,
		CooldownState,
		GroundPoundState,
		DeathState
	}

	ScorpionStates currentState;

	PlayerController_v2 grabTarget;
	EnemyScorpionTriggerBox grabBox;

	[Header("Audio Settings")]
	public AudioClip idleClip;
	public AudioClip groundPoundClip;
	public AudioClip grabClip;

	//Particle systems, these effects are toggled nased on the health of the enemy to show the player the effects of their damage
	public ParticleSystem[] basicParticles;
	public ParticleSystem[] hurtParticles;
	public ParticleSystem[] darkSmokeParticles;
	public ParticleSystem[] fireHurtParticles;

	public GameObject deadPrefab;

	public GameObject claw;

	//Grab attack variables
	public int grabDamage = 10;
	[Header("Grab Settings")]
	public float grabRange = 3.0f;
	public float cooldownDuration = 2.0f;
	public int throwForce = 10000;

	//Ground pound variables
	[Header("Ground Pound Settings")]
	public float groundPoundRadius = 5.0f;
	public int groundPoundDamage = 10;
	public float poundCameraShakeDuration = 0.2f;
	public float poundCameraShakeMagnitude = 2.0f;

	public float poundPause = 0.2f;

	public float poundCooldown = 1.0f;
	public float groundPoundCycle = 10.0f;
	public float poundChargeTime = 1.0f;

	//For different damage states of the enemy model
	[Header("Damage Settings")]
	public int firstHurtThreshold = 400;
	public int secondHurtThreshold = 300;
	public int thirdHurtThreshold = 200;

	public GameObject groundPoundParticle;

	float groundPoundTimer = 0.0f;

	public override void Start()
	{
		base.Start();
		// The Animator is looked up on this object or its children.
		animator = GetComponentInChildren<Animator>();
		grabBox = GetComponentInChildren<EnemyScorpionTriggerBox>();
		// Only the damaged effects are switched off at start; basicParticles keep their own
		// emission setting.
		foreach(ParticleSystem particle in hurtParticles)
		{
			particle.enableEmission = false;
		}
		foreach(ParticleSystem particle in darkSmokeParticles)
		{
			particle.enableEmission = false;
		}
		foreach(ParticleSystem particle in fireHurtParticles)
		{
			particle.enableEmission = false;
		}
		SetState(ScorpionStates.IdleState);
	}

	//#Region State Control
	void SetState(ScorpionStates newState)
	{
		currentState = newState;
		StopAllCoroutines();

		switch(currentState)
		{
		case ScorpionStates.IdleState:
			StartCoroutine(OnIdleState());
			break;
		case ScorpionStates.ChasingState:
			StartCoroutine(OnChasingState());
			break;
		case ScorpionStates.CooldownState:
			StartCoroutine(OnCooldownState());
			break;
		case ScorpionStates.GrabbingState:
			StartCoroutine(OnGrabbingState());
			break;
		case ScorpionStates.GroundPoundState:
			StartCoroutine(OnGroundPoundState());
			break;
		case ScorpionStates.DeathState:
			StartCoroutine(OnDeathState());
			break;
		}
	}

	public IEnumerator OnIdleState()
	{
		enemyAudio.clip = idleClip;
		enemyAudio.loop = true;
		enemyAudio.Play();
		while(currentState == ScorpionStates.IdleState)
		{
			if((transform.position - player.transform.position).magnitude < detectionRange)
			{
				// Records when the chase starts; OnGroundPoundState records it again after each
				// pound.
				groundPoundTimer = Time.time;
				SetState(ScorpionStates.ChasingState);
			}
			yield return null;
		}
	}

	public IEnumerator OnChasingState()
	{
		enemyAudio.clip = idleClip;
		enemyAudio.loop = true;
		enemyAudio.Play();

		navAgent.Resume();

		PlayerController_v2 newTarget = player;

		animator.Play("Run");

		while(currentState == ScorpionStates.ChasingState)
		{
			// Three or more matching colliders in the pound radius end the chase in a ground
			// pound; the check returns null when the sphere touches nothing.
			if(CheckForGroundPound() != null && CheckForGroundPound().Count >= 3)
			{
				break;
			}

			//Don't chase a new target if already grabbing player
			if(grabBox.grabTargets.Count > 0)
			{
				navAgent.Stop();
				animator.Play("Grab");
			}
			else
			{
				newTarget = player;
			}

			if(newTarget != null)
			{
				navAgent.destination = (newTarget.transform.position);
			}

			yield return null;
		}
		SetState(ScorpionStates.GroundPoundState);
	}

	public IEnumerator OnCooldownState()
	{
		yield return new WaitForSeconds(cooldownDuration);
		SetState(ScorpionStates.ChasingState);
	}

	public IEnumerator OnGrabbingState()
	{
		if(grabBox.grabTargets.Count > 0)
		{
			// Picks one held target at random and takes it off the box's list before seizing it
			// with the claw.
			grabTarget = grabBox.grabTargets[Random.Range(0, grabBox.grabTargets.Count)];
			grabBox.grabTargets.Remove(grabTarget);
			grabTarget.SetStateToGrabbed(claw);
		}

		// Idles until EndGrab or another SetState replaces this state.
		while(currentState == ScorpionStates.GrabbingState)
		{
			yield return null;
		}
	}

	public IEnumerator OnGroundPoundState()
	{
		navAgent.Stop();
		animator.Play("Idle");
		// Charge pause; the GroundPound animation then gets poundCooldown seconds before the
		// cooldown state.
		yield return new WaitForSeconds(poundChargeTime);


		enemyAudio.clip = groundPoundClip;
		enemyAudio.loop = false;
		enemyAudio.Play();

		animator.Play("GroundPound");
		yield return new WaitForSeconds(poundCooldown);
		groundPoundTimer = Time.time;
		SetState(ScorpionStates.CooldownState);
	}

	public IEnumerator OnDeathState()
	{
		enemyAudio.Stop();
		GameObject dead = Instantiate(deadPrefab, transform.position, transform.rotation);
		dead.GetComponentInChildren<Animator>().Play("Death");
		EnemyManager.instance.RemoveEnemy(this);
		// The spawned corpse plays the Death animation in place of this object.
		Destroy(gameObject);
		yield return null;
	}

	public void BeginGrab()
	{
		enemyAudio.clip = grabClip;
		enemyAudio.loop = false;
		enemyAudio.Play();
		SetState(ScorpionStates.GrabbingState);
	}
	
	public void EndGrab()
	{
		if(grabTarget != null)
		{
			// The throw vector is throwForce both forward and up, so with 10000 the player leaves
			// at 45 degrees above the scorpion's facing.
			grabTarget.SetStateToFlying((transform.forward * throwForce) + (transform.up * throwForce));
			grabTarget.TakeDamage(grabDamage, gameObject);
			grabTarget = null;
		}
		SetState(ScorpionStates.CooldownState);
	}
	//#EndRegion
	
	//#Region ITakeDamage Interface
	public override void TakeDamage(int damage)
	{
		base.TakeDamage(damage);
		health -=damage;

		// The checks cascade so each lower threshold undoes the one before: with 400/300/200 and
		// health at 250, the first block shows hurtParticles and the second swaps them for
		// darkSmokeParticles.
		if(health <= firstHurtThreshold)
		{
			foreach(ParticleSystem particle in basicParticles)
			{
				particle.enableEmission = false;
			}
			foreach(ParticleSystem particle in hurtParticles)
			{
				particle.enableEmission = true;
			}
		}
		if(health <= secondHurtThreshold)
		{
			foreach(ParticleSystem particle in hurtParticles)
			{
				particle.enableEmission = false;
			}
			foreach(ParticleSystem particle in darkSmokeParticles)
			{
				particle.enableEmission = true;
			}
		}
		if(health <= thirdHurtThreshold)
		{
			foreach(ParticleSystem particle in darkSmokeParticles)
			{
				particle.enableEmission = false;
			}
			foreach(ParticleSystem particle in fireHurtParticles)
			{
				particle.enableEmission = true;
			}
		}
		// Only the hit that takes health to zero or below kills, so two hits in one frame die once.
		if(health <= 0 && health + damage > 0)
		{
			SetState(ScorpionStates.DeathState);
		}
	}
	//#EndRegion

	public void GroundPound()
	{
		//Attack that adds damage to the player if they are still in the detection radius on impact
		//Also adds a screenshake for when the attack hits the player
		Instantiate(groundPoundParticle, transform.position, groundPoundParticle.transform.rotation);
		// Each non-trigger collider whose GameObject has a PlayerController_v2 deals damage, so a
		// player is hit once per such collider.
		Collider[] hits = Physics.OverlapSphere(transform.position, groundPoundRadius);
		for(int i = 0; i < hits.Length; i++)
		{
			//Only deal damgae to non-trigger objects
			if(!hits[i].isTrigger)
			{
				PlayerController_v2 thisPlayer = hits[i].gameObject.GetComponent<PlayerController_v2>();
				
				if(thisPlayer != null)
				{
					thisPlayer.TakeDamage(groundPoundDamage, gameObject);
				}
			}
		}
		GameManager.instance.ScreenShake(poundCameraShakeDuration, poundCameraShakeMagnitude);
		// The shake and micro pause run even when no player was hit.
		GameManager.instance.MicroPause(poundPause);
	}

	public List<PlayerController_v2> CheckForGroundPound()
	{
		// Returns null only when the sphere touches no collider; otherwise the list may be empty,
		// and it holds a player once for each collider on that player's GameObject.
		Collider[] hits = Physics.OverlapSphere(transform.position, groundPoundRadius);
		//If the array of colliders is greater than zero, there are targets in range
		if(hits.Length > 0)
		{
			List<PlayerController_v2> retList = new List<PlayerController_v2>();
			for(int i = 0; i < hits.Length; i++)
			{
				PlayerController_v2 thisPlayer = hits[i].gameObject.GetComponent<PlayerController_v2>();
				
				if(thisPlayer != null)
				{
					retList.Add(thisPlayer);
				}
			}
			return retList;
		}

		return null;
	}
}
