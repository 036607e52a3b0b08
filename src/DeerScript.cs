/*
 * Plays scripted deer sequences: the DeerLocation chosen in the inspector decides which coroutine
 * Start runs. Each coroutine plays animations, moves the deer with its NavMeshAgent and switches
 * the player between cutscene and idle through GameManager. Sequences that wait on triggered stay
 * put until that flag becomes true. Most sequences end by destroying the deer once its model is
 * within 5 units of deerDestination.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DeerScript : MonoBehaviour 
{
	public enum DeerLocation 
	{
		TutorialOpening,
		LightningBugEncounter,
		DeadDeer,
		SpiderDeer,
		FinalLevelDeer
	}

	private Animator animator;
	private AudioSource deerAudio;
	public Transform deerDestination;
	private NavMeshAgent navAgent;

	private GameObject deerModel;
	public EnemyBaseScript lightningBugModel;
	public LightningTrailScript lightningTrail;
	public AudioClip lightningBugAttackClip;
	public EnemyBaseScript spiderEnemy;
	public GameObject deerCorpse;
	internal bool triggered = false;
	private string[] attackClipNames;

	public GameObject movementTutorialPanel;
	public GameObject basicAttackTrigger;

	public int health = 50;
	public DeerLocation deerType;

	private void Awake()
	{
		// A LightningBugEncounter deer starts inactive, so its Start and its sequence only run
		// once something activates it.
		if (deerType == DeerLocation.LightningBugEncounter)
			gameObject.SetActive (false);
	}

	private void Start ()
	{
		triggered = false;
		animator = GetComponentInChildren<Animator> ();
		// Find returns null if no child has this exact name, and reading gameObject then throws.
		deerModel = transform.Find ("ANIM_Deer_Alert1_v1").gameObject;
		deerAudio = GetComponent<AudioSource> ();
		navAgent = GetComponent<NavMeshAgent>();

		attackClipNames = new string[2];
		attackClipNames [0] = "FrontKick";
		attackClipNames [1] = "HeadButt";

		// Only one sequence starts, picked by deerType; DeadDeer just holds the Dead animation.
		switch (deerType)
		{
			case DeerLocation.TutorialOpening:
				StartCoroutine (TutorialOpeningBehavior ());
				break;
			case DeerLocation.DeadDeer:
				StartCoroutine (DeadDeer());
				break;
			case DeerLocation.LightningBugEncounter:
				StartCoroutine (LightningBugEncounter());
				break;
			case DeerLocation.SpiderDeer:
				StartCoroutine (SpiderEncounter());
				break;
			case DeerLocation.FinalLevelDeer:
				StartCoroutine (FinalLevelDeer());
				break;
		}
	}

	private void TakeDamage( int damage )
	{
		
	}

	public IEnumerator TutorialOpeningBehavior()
	{
		GameManager.instance.player.SetStateToCutscene ();
		animator.Play ("Idle_01");
		yield return new WaitForSeconds (2);
		animator.Play ("Alerted");
		yield return new WaitForSeconds(1);
		// Drops the model 1.5 units before it starts running.
		deerModel.transform.position -= Vector3.up * 1.5f;
		animator.Play ("Run");
		navAgent.SetDestination (deerDestination.position);
		bool playerIdle = false;
		// deerType is never changed here, so this loop ends only when Destroy removes the object
		// and stops the coroutine with it.
		while( deerType == DeerLocation.TutorialOpening )
		{
			if( !playerIdle )
			{
				// Distances use the model child rather than the root; at 10 units the player
				// regains control once and the movement tutorial panel appears.
				if ((deerModel.transform.position - deerDestination.position).magnitude <= 10)
				{
					GameManager.instance.player.SetStateToIdle ();
					playerIdle = true;
					movementTutorialPanel.SetActive (true);
				}
			}
			if ((deerModel.transform.position - deerDestination.position).magnitude <= 5)
				Destroy (gameObject);
			yield return null;
		}
	}

	public IEnumerator LightningBugEncounter()
	{
		animator.Play ("Idle_02");
		// Polls once per frame until triggered is set to true.
		while (!triggered)
			yield return null;
		GameManager.instance.player.SetStateToCutscene ();
		yield return new WaitForSeconds (1);
		// The lightning runs from the bug to the deer; with no bug assigned, the deer idles
		// instead of being struck.
		if (lightningBugModel != null) {
			LightningTrailScript lightning = Instantiate (lightningTrail, lightningBugModel.transform.position, transform.rotation);
			lightning.SetTarget (gameObject);
			deerAudio.clip = lightningBugAttackClip;
			deerAudio.loop = false;
			deerAudio.Play ();
			animator.Play ("Hurt");

		}
		else
		{
			animator.Play("Idle_01");
		}
		yield return new WaitForSeconds (1);
		deerModel.transform.position -= Vector3.up * 1.5f;
		animator.Play ("Run");
		navAgent.SetDestination (deerDestination.position);
		bool playerIdle = false;
		while (deerType == DeerLocation.LightningBugEncounter)
		{
			if( !playerIdle )
			{
				// Here control returns at 50 units, far earlier than the tutorial's 10, and the
				// basic attack trigger is switched on.
				if ((deerModel.transform.position - deerDestination.position).magnitude <= 50)
				{
					GameManager.instance.player.SetStateToIdle ();
					playerIdle = true;
					basicAttackTrigger.SetActive (true);
				}
			}
			if ((deerModel.transform.position - deerDestination.position).magnitude <= 5)
				Destroy (gameObject);
			yield return null;
		}
	}

	public IEnumerator SpiderEncounter()
	{
		animator.Play ("AttackCycle");
		yield return new WaitForSeconds (3);
		// After three seconds of attacking, the spider takes 1000 damage, and the deer keeps
		// facing it for 3.5 seconds.
		spiderEnemy.TakeDamage (1000);
		float timer = Time.time;
		while( timer + 3.5f > Time.time )
		{
			transform.LookAt (spiderEnemy.transform.position);
			yield return null;
		}
		GameObject corpse = Instantiate (deerCorpse, transform.position, transform.rotation);
		// Example: with the spider level with the deer, the corpse is pushed 2000 away from the
		// spider and 1200 up.
		Vector3 force = (transform.position - spiderEnemy.transform.position).normalized * 1000;
		force = (force + Vector3.up * 600);
		force = force * 2;
		corpse.GetComponent<Rigidbody> ().isKinematic = false;
		corpse.GetComponent<Rigidbody> ().AddForce (force);
		Destroy (gameObject);
	}

	public IEnumerator DeadDeer()
	{
		animator.Play ("Dead");
		yield return null;
	}

	public IEnumerator FinalLevelDeer()
	{
		while (!triggered)
			yield return null;
		// Each deer waits its own random 0 to 1.2 seconds before running.
		yield return new WaitForSeconds (Random.Range (0, 1.2f));
		animator.Play ("Run");
		navAgent.SetDestination (deerDestination.position);
		while (deerType == DeerLocation.FinalLevelDeer)
		{
			if ((deerModel.transform.position - deerDestination.position).magnitude <= 5)
				Destroy (gameObject);
			yield return null;
		}
		yield return null;
	}
}
