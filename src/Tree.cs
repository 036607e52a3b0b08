/*
 * Power-up tree that applies its grantedPowerUp when the A key is pressed, through a timed
 * coroutine that changes the scene's PlayerController speed or ComboSystemScript damages. Start
 * caches the base speed and the four attack damages, so each timed boost ends by restoring those
 * values rather than reversing its own multiplication.
 */
using UnityEngine;
using System.Collections;

public class Tree : MonoBehaviour {
	public enum TreeType {NoBonus, DamageBonus, SpeedBonus, HalfDamage, PowerBonus};


	public float health;

	//Damage Bonus Variables
	public int damageModifier = 2;

	//Movement Bonus Variables
	public float movementModifier = 2f;

	//PowerBonus Variables
	public float powerModifier = 2f;
	public float powerDuration;

	//DamageReduction Variables
	public float damageReductionModifier = 2f;

	public TreeType grantedPowerUp;
	public float treeDestroyTime = 3f;

	PlayerController player;
	ComboSystemScript comboSystem;
	private float baseSpeed;
	private int baseLightAttack, baseHeavyAttack, baseExecuteAttack, baseRadialAttack;

	// Use this for initialization
	void Start () {
		player = FindObjectOfType<PlayerController>();
		comboSystem = FindObjectOfType<ComboSystemScript>();

		// Base values are read once here; any boost that ends resets to them, so two overlapping
		// speed boosts with modifier 2 give 4x speed until the first one ends and puts it back to
		// base.
		baseSpeed = player.speed;
		baseLightAttack = comboSystem.lightAttackDamage;
		baseHeavyAttack = comboSystem.heavyAttackDamage;
		baseExecuteAttack = comboSystem.executeAttackDamage;
		baseRadialAttack = comboSystem.radialAttackDamage;
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.A))
		{
			GrantPowerUp();
		}
	}

	void GrantPowerUp()
	{
		// NoBonus only logs. The other types each start a new coroutine, so repeated presses stack
		// effects.
		switch(grantedPowerUp)
		{
		case TreeType.NoBonus:
			Debug.Log("This tree grants no bonus");
			break;
		case TreeType.DamageBonus:
			StartCoroutine(IncreaseDamage());
			break;
		case TreeType.SpeedBonus:
			StartCoroutine(IncreaseSpeed());
			break;
		case TreeType.PowerBonus:
			StartCoroutine(IncreasePower());
			break;
		case TreeType.HalfDamage:
			StartCoroutine(ReduceDamage());
			break;
		}
	}
	public void TakeDamage(int damage)
	{
		health -= damage;
	}
	public IEnumerator IncreaseSpeed()
	{
		float powerTimer = Time.time;
		player.speed = player.speed * movementModifier;
		// Polls each frame until powerDuration has passed; started at 10 s with duration 5, speed
		// is restored on the first frame at or after 15 s. If the player is gone, the loop exits
		// without restoring.
		while (player != null) {
			if(powerTimer + powerDuration <= Time.time)
			{
				player.speed = baseSpeed;
				break;
			}
			yield return null;
		}

		Debug.Log("Power up over");
	}

	public IEnumerator IncreaseDamage()
	{
		float powerTimer = Time.time;
		comboSystem.lightAttackDamage *= damageModifier;
		comboSystem.heavyAttackDamage *= damageModifier;
		comboSystem.executeAttackDamage *= damageModifier;
		comboSystem.radialAttackDamage *= damageModifier;
		// Same timing as IncreaseSpeed; the integer damages are multiplied, so 15 with modifier 2
		// becomes 30 until the reset.
		while (player != null) {
			if(powerTimer + powerDuration <= Time.time)
			{
				comboSystem.lightAttackDamage = baseLightAttack;
				comboSystem.heavyAttackDamage = baseHeavyAttack;
				comboSystem.executeAttackDamage = baseExecuteAttack;
				comboSystem.radialAttackDamage = baseRadialAttack;
				break;
			}
			yield return null;
		}
	}

	public IEnumerator IncreasePower()
	{
		yield return null;
	}

	public IEnumerator ReduceDamage()
	{
		float powerTimer = Time.time;
		yield return null;
	}



}
