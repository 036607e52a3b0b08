using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemySpiderScript : EnemyBaseScript
{
    private const float groundOffset = 0.5f;

    // The course of the attack in seconds
    private float attackTime;
    private LayerMask mask;
    // Dust particles for optical effect
    public ParticleSystem[] dustParticles;
    // Collision for player when invulnerability frame
    public Collider damageCollider;

    // Armor related variables
    [Header("Armor Settings")]
    public float loseArmorThreshold;
    public float loseBladesThreshold;
    public float speedMultiplier;
    public GameObject rightArmor;
    public GameObject leftArmor;
    public GameObject blades;
    public GameObject bladeHolder;
    public GameObject explosion;

    // Ramp up curve when about to attack
    public AnimationCurve chargeCurve;
    private float curveDelta; 

    // Audio related
    [Header("Audio Settings")]
    public AudioClip bombClip;
    public AudioClip explosionClip;
    public AudioClip idleClip;
    public AudioClip chargeClip;

    internal enum SpiderStates
    {
        Idle,
        Chase,
        Turn,
        Charge,
        Attack,
        Cooldown,
        Bomb,
    };
    // State
    internal SpiderStates currentState;

    [Header("Attack Settings")]
    // For how many seconds the enemy idles before moving
    public float turnTime = 3.0f;
    // The speed at which the enemy lunges towards the player
    public float attackSpeed = 1.0f;
    public float attackAccel = 0.1f;
    // The distance at which the enemy should be for it to launch - the bigger the number, the farther the enemy will go
    public float attackDistance = 10.0f;
    // How much the enemy cools down when he attacks
    public float cooldownTime = 3.0f;
    // When charging for an attack, time he waits
    public float chargeTime = 1.0f;

    // How quickly the enemy rotates while idle
    public float turnLerp = 0.02f;
    // Adjusts the hit zone of the enemy when looking at the player (Basically the distance between which the enemy should be for it to consider attacking)
    public float hitOffset = 2.0f;

    [Header("Bomb Settings")]
    // Time that the bomb stays after the enemy is defeated
    public float bombLifetime = 5.0f;
    public float bombDelay = 1.0f;
    // The range of attack that the bomb has when it goes off after the enemy is defeated
    public float bombImpactRadius = 5.0f;
    // The damage that the enemy does with his explosion
    public int bombDamage = 50;
    public float explosionShakeDuration = 0.3f;
    public float explosionShakeMagnitude = 0.3f;

    // Animation curve settings
    [Header("Animation Curve Settings")]
    public float rampSpeed = 0.1f;

    public override void Start()
    {
        base.Start();
        navAgent.enabled = false;
        SetState(SpiderStates.Idle);
    }

    // Set the state that in which the enemy should be
    internal void SetState(SpiderStates newState)
    {
        // Every state is a coroutine; stopping all first ensures only one state loop runs at a
        // time.
        StopAllCoroutines();
        currentState = newState;
        switch (currentState)
        {
            case SpiderStates.Idle:
                StartCoroutine(OnIdleState());
                break;
            case SpiderStates.Chase:
                StartCoroutine(OnChaseState());
                break;
            case SpiderStates.Turn:
                StartCoroutine(OnTurnState());
                break;
            case SpiderStates.Charge:
                StartCoroutine(OnChargeState());
                break;
            case SpiderStates.Attack:
                StartCoroutine(OnAttackState());
                break;
            case SpiderStates.Cooldown:
                StartCoroutine(OnCooldownState());
                break;
            case SpiderStates.Bomb:
                StartCoroutine(OnBombState());
                break;
            default:
                break;
        }
    }

    // Idle state => Waiting for the player
    private IEnumerator OnIdleState()
    {
        enemyAudio.clip = idleClip;
        enemyAudio.loop = true;
        enemyAudio.Play();
        animator.Play("Idle");
        foreach (ParticleSystem particle in dustParticles)
            particle.enableEmission = false;
        while ((transform.position - player.transform.position).magnitude > detectionRange)
            yield return null;
        SetState(SpiderStates.Chase);
    }

    // Chase state => Chasing the player until it's close enough
    private IEnumerator OnChaseState()
    {
        enemyAudio.clip = idleClip;
        enemyAudio.loop = true;
        enemyAudio.Play();
        animator.Play("Idle");
        navAgent.enabled = true;
        // The body is made kinematic while the nav agent steers, and is handed back to physics
        // before the turn and lunge.
        GetComponent<Rigidbody>().isKinematic = true;
        while ((player.transform.position - transform.position).magnitude > attackDistance)
        {
            if (navAgent.isActiveAndEnabled) navAgent.SetDestination(player.transform.position);
            yield return null;
        }
        navAgent.enabled = false;
        GetComponent<Rigidbody>().isKinematic = false;
        SetState(SpiderStates.Turn);
    }

    // Turn state => turn the enemy to face the player
    private IEnumerator OnTurnState()
    {
        animator.Play("Turn Lift");
        foreach (ParticleSystem particle in dustParticles)
            particle.enableEmission = true;
        float turnTimer = Time.time;
        // Runs for turnTime seconds; the Lerp factor is per frame, so turn speed depends on frame
        // rate.
        while (turnTimer + turnTime >= Time.time)
        {
            Vector3 direction = player.transform.position - transform.position;
            direction.y = 0;

            Quaternion targetRotation = Quaternion.LookRotation(direction, Vector3.up);
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, turnLerp);

            yield return null;
        }
        animator.Play("Turn Drop");
        SetState(SpiderStates.Charge);
    }

    // Charge state => Wind up for attack
    private IEnumerator OnChargeState()
    {
        foreach (ParticleSystem particle in dustParticles)
            particle.Stop();
        enemyAudio.clip = chargeClip;
        enemyAudio.loop = false;
        enemyAudio.Play();
        float timer = Time.time + chargeTime;
        while (Time.time < timer)
        {
            // Animation speed climbs by 0.2 every frame of the charge; cooldown walks it back down
            // to a floor of 1.
            animator.speed += 0.2f;
            yield return null;
        }
        SetState(SpiderStates.Attack);
    }

    // Attack state => attack player using physics
    private IEnumerator OnAttackState()
    {
        animator.Play("Idle", -1, 0);//Charging Pose
        foreach (ParticleSystem particle in dustParticles)
            particle.Play();
        // The whole spider is moved to the Player layer during the lunge; SetLayerTo puts the
        // damage collider and weak point back on their own layers.
        SetLayerTo(LayerMask.NameToLayer("Player"));
        // From d = a*t*t/2: with attackDistance 10 and attackAccel 0.1, attackTime = sqrt(200) ≈
        // 14.1 seconds of acceleration.
        attackTime = Mathf.Sqrt(2 * attackDistance / attackAccel);
        float attackTimer = Time.time + attackTime;
        float newVelocity = 0.0f;
        Vector3 velocity;
        while (Time.time < attackTimer)
        {
            
            velocity = transform.forward * newVelocity;
            // Keeps the body's own vertical speed so gravity still acts during the lunge.
            velocity.y = GetComponent<Rigidbody>().velocity.y;
            GetComponent<Rigidbody>().velocity = velocity;
            newVelocity += Time.deltaTime * attackSpeed * attackAccel;
            yield return null;
        }
        yield return null;
        // Decelerates at the same rate it accelerated, so the slowdown takes about as long as the
        // speed-up.
        while( newVelocity > 0 )
        {
            velocity = transform.forward * newVelocity;
            velocity.y = GetComponent<Rigidbody>().velocity.y;
            GetComponent<Rigidbody>().velocity = velocity;
            newVelocity -= Time.deltaTime * attackSpeed * attackAccel;
            yield return null;
        }

        SetLayerTo(LayerMask.NameToLayer("Enemies"));
        SetState(SpiderStates.Cooldown);
    }

    private IEnumerator OnBombState()
    {
        // Layer is restored here because entering Bomb stops the attack coroutine before it can
        // reset it.
        SetLayerTo(LayerMask.NameToLayer("Enemies"));
        SetParticlesActive(true);
        enemyAudio.clip = bombClip;
        enemyAudio.loop = true;
        enemyAudio.Play();
        float bombTimer = Time.time;
        navAgent.enabled = true;
        GetComponent<Rigidbody>().isKinematic = true;

        while (bombTimer + bombLifetime >= Time.time)
        {
            navAgent.destination = this.player.transform.position;
            yield return null;
        }
        enemyAudio.Stop();

        yield return new WaitForSeconds(bombDelay);

        // Only non-trigger colliders count, so a player is hit through its solid collider and not
        // through trigger volumes.
        Collider[] colliders = Physics.OverlapSphere(transform.position, bombImpactRadius);
        for (int i = 0; i < colliders.Length; ++i)
        {
            if (!colliders[i].isTrigger)
            {
                PlayerController_v2 player = colliders[i].gameObject.GetComponent<PlayerController_v2>();
                if (player != null)
                {
                    player.TakeDamage(bombDamage, gameObject);
                }
            }
        }

        AudioSource.PlayClipAtPoint(explosionClip, transform.position);
        Instantiate(explosion, transform.position, explosion.transform.rotation);
        GameManager.instance.ScreenShake(explosionShakeDuration, explosionShakeMagnitude);
        // Unregistered before destruction so the manager does not keep a destroyed enemy.
        EnemyManager.instance.RemoveEnemy(this);
        Destroy(gameObject);
    }

    public IEnumerator OnCooldownState()
    {
        SetParticlesActive(false);
        float timer = Time.time + cooldownTime;
        while (Time.time < timer)
        {
            animator.speed -= 0.2f;
            if (animator.speed < 1.0f) animator.speed = 1.0f;
            yield return null;
        }
        SetState(SpiderStates.Chase);
    }

    public void IncreaseSpeed(float speedMultiplier)
    {
        attackSpeed *= speedMultiplier;
    }

    public override void TakeDamage(int damage)
    {
        base.TakeDamage(damage);
        // Health is reduced here as well as in the base call.
        health -= damage;
        // Runs once, on the hit that first takes health to the threshold or below.
        if (health <= loseArmorThreshold && health + damage > loseArmorThreshold)
        {
			IncreaseSpeed(speedMultiplier);
            LoseArmor();
        }
        // The Bomb check stops repeat hits from restarting the bomb countdown.
        if (currentState != SpiderStates.Bomb && health <= loseBladesThreshold)
        {
            IncreaseSpeed(speedMultiplier);
            LoseBlades();
            //Bomb Time!
            SetState(SpiderStates.Bomb);
        }
    }

    // Lose right and left armor plates
	public void LoseArmor()
	{
		rightArmor .transform.parent = null;
		rightArmor.GetComponent<Rigidbody> ().useGravity = true;
		rightArmor.GetComponent<Rigidbody> ().isKinematic = false;
        rightArmor.GetComponent<BoxCollider>().isTrigger = false;
		rightArmor.GetComponent<Rigidbody> ().AddForce ((rightArmor.transform.position - transform.position).normalized * 300 + Vector3.up * 300);
		rightArmor.layer = LayerMask.NameToLayer ("Trash");

		leftArmor.transform.parent = null;
		leftArmor.GetComponent<Rigidbody> ().useGravity = true;
		leftArmor.GetComponent<Rigidbody> ().isKinematic = false;
		leftArmor.GetComponent<BoxCollider> ().isTrigger = false;
		leftArmor.GetComponent<Rigidbody> ().AddForce ((leftArmor.transform.position - transform.position).normalized * 300 + Vector3.up * 300);
		leftArmor.layer = LayerMask.NameToLayer ("Trash");
	}

    public void LoseBlades()
    {
        blades.transform.parent = null;

        blades.GetComponent<Collider>().isTrigger = false;
        blades.GetComponent<Rigidbody>().useGravity = true;
        blades.GetComponent<Rigidbody>().isKinematic = false;
        blades.layer = LayerMask.NameToLayer("Trash");

        bladeHolder.transform.parent = null;
        bladeHolder.GetComponent<Rigidbody>().useGravity = true;
        bladeHolder.GetComponent<Rigidbody>().isKinematic = false;
        bladeHolder.layer = LayerMask.NameToLayer("Trash");
    }

    /// <summary>
    /// Children get the given layer first, then the damage collider and weak point are forced back
    /// to their fixed layers.
    /// </summary>
    public void SetLayerTo(int layerNumber)
    {
		foreach (Transform child in GetComponentsInChildren<Transform>())
			child.gameObject.layer = layerNumber;
        damageCollider.gameObject.layer = LayerMask.NameToLayer("Enemies"); 
		GetComponentInChildren<WeakPoint>().gameObject.layer = LayerMask.NameToLayer("Weakpoint");
    }

    public void SetParticlesActive(bool active)
    {
    foreach (ParticleSystem particle in dustParticles)
        particle.enableEmission = active;
    }
}
