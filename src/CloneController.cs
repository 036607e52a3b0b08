 /*
  * Drives a computer-controlled copy of the player that reuses the player's movement settings and
  * a ComboSystemScript. Each state runs as a coroutine started by SetState. Searching follows the
  * player until an enemy comes within targetAcquisitionRange. Chasing moves the NavMeshAgent until
  * the target is within the combo system's attackRange, and attacking plays one step of a
  * three-attack light string. A coroutine ends on its own once cloneCurrentState no longer names
  * its state; Dodging and Summoning stop all coroutines, while Grabbed and Flying set the state
  * directly.
  */
 using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class CloneController : PlayerController_v2 {
    /// <summary>
    /// Index into cloneAttackString of the next attack to play; it reaches totalAttacks after the
    /// last one and is reset when the next search begins.
    /// </summary>
    int attackCounter;
    int totalAttacks;
    /// <summary>
    /// Read by every state loop; a coroutine keeps looping only while this still names its own
    /// state.
    /// </summary>
    private CloneStates cloneCurrentState;
    private NavMeshAgent navAgent;
    private Rigidbody rigidbody;
    /// <summary>
    /// Filled in Start with three Light entries, so the clone's string is light, light, light.
    /// </summary>
    private List<ComboSystemScript.AttackType> cloneAttackString;
    /// <summary>
    /// Set by the killing hit and read by SpawnRagdoll to push the ragdoll away from it.
    /// </summary>
    private GameObject killSource;

    // Enemy search variables
    public float targetAcquisitionRange = 5f;    // How far away the clone will look for enemies
    public float playerFollowDistance = 3f;
    /// <summary>
    /// Seconds canAttack stays false after a full string; with 0.5 the clone waits half a second
    /// before it may start the next string.
    /// </summary>
    public float attackCooldown = 0.5f;
    private bool canAttack = true;

    internal enum CloneStates { LookingForTarget, ChasingTarget, Attacking, Grabbed, Flying, Summoning, Dodging };

	// Use this for initialization
	protected override void Start () {
        // add for battle report
        StatsManager.instance.CloneSummoned();

        // base variables
        movementSpeed = GameManager.instance.player.walkMovementSpeed;  // Clones should have the same move speed as player
        autoTargetAngle = GameManager.instance.player.autoTargetAngle;
        dodgeRollCurve = GameManager.instance.player.dodgeRollCurve;
        rampSpeed = GameManager.instance.player.rampSpeed;
        dodgeBaseSpeed = GameManager.instance.player.dodgeBaseSpeed;

        // this script variables
        cloneAttackString = new List<ComboSystemScript.AttackType>(3);
        // Three entries, so totalAttacks below becomes 3.
        for (int i = 0; i < 3; i++)
        {
            cloneAttackString.Add(ComboSystemScript.AttackType.Light);
        }
        navAgent = GetComponent<NavMeshAgent>();
        rigidbody = GetComponent<Rigidbody>();
        // Kinematic while the NavMeshAgent moves the clone; ActivateRigidBody turns this off for
        // the physics-driven states.
        rigidbody.isKinematic = true;
        comboSystem = GetComponent<ComboSystemScript>();

        currentHealth = maxHealth;
        attackCounter = 0;
        totalAttacks = cloneAttackString.Count;
        animator = GetComponentInChildren<Animator>();

        // Registered here and removed again in DestroyClone.
        CloneManager.instance.AddClone(this);

        // for laughs, add lightning
        LightningTrailScript lt = Instantiate(GameManager.instance.lightningTrail, transform.position + Vector3.up * 15f, transform.rotation);
        lt.SetTarget(this.gameObject);
        // Random.Range with int bounds excludes the upper bound, so every index it gives is valid;
        // cloneSounds needs at least one clip.
        GetComponent<AudioSource>().clip = AudioManager.instance.cloneSounds[Random.Range(0, AudioManager.instance.cloneSounds.Length)];
        if (GetComponent<AudioSource>().isActiveAndEnabled)
        {
            GetComponent<AudioSource>().Play();
        }

        // Starts the state loop; Update is empty, so behaviour comes from these coroutines.
        SetState(CloneStates.LookingForTarget);
	}

    private void SetState(CloneStates newState)
    {
        cloneCurrentState = newState;
        // LookingForTarget, ChasingTarget and Attacking leave other coroutines running; each older
        // loop sees the new state on its next check and exits. Grabbed and Flying have no case
        // here.
        switch (cloneCurrentState)
        {
            case CloneStates.LookingForTarget:
                StartCoroutine(OnLookingForTargetState());
                break;
            case CloneStates.ChasingTarget:
                StartCoroutine(OnChasingTargetState());
                break;
            case CloneStates.Attacking:
                StartCoroutine(OnAttackingState());
                break;
            case CloneStates.Dodging:
                // Dodging and Summoning stop every running coroutine, including a pending
                // AttackCooldown, so canAttack is set back to true.
                StopAllCoroutines();
                canAttack = true;
                StartCoroutine(OnDodgingState());
                break;
            case CloneStates.Summoning:
                StopAllCoroutines();
                canAttack = true;
                StartCoroutine(OnSummoningState());
                break;
        }
    }

    public override void SetStateToIdle()
    {
        SetState(CloneStates.LookingForTarget);
    }

    public override void SetStateToAttacking()
    {
        SetState(CloneStates.Attacking);
    }

    public override void SetStateToFlying(Vector3 force)
    {
        // specifically not using SetState in function that can be interrupted by anything
        cloneCurrentState = CloneStates.Flying;
        StartCoroutine(OnFlyingState(force));
    }

    /// <summary>
    /// Like flying, this bypasses SetState, so no coroutine is stopped; a running chase or dodge
    /// ends when it sees Grabbed.
    /// </summary>
    public override void SetStateToGrabbed(GameObject holder)
    {
        cloneCurrentState = CloneStates.Grabbed;
        StartCoroutine(OnGrabbedState(holder));
    }

    public void SetStateToSummoning()
    {
        SetState(CloneStates.Summoning);
    }

    public IEnumerator OnLookingForTargetState()
    {
        // A finished string, e.g. attackCounter 3 of 3, is reset here and starts the cooldown. The
        // chase that follows therefore cannot attack until AttackCooldown clears canAttack.
        if (attackCounter == totalAttacks)
        {
            attackCounter = 0;
            StartCoroutine(AttackCooldown());
        }

        if(navAgent.isActiveAndEnabled)
            navAgent.Stop();

        // A grab or launch ends the search, and the chase is then not started.
        while (attackTarget == null && cloneCurrentState == CloneStates.LookingForTarget)
        {
            if (navAgent.isActiveAndEnabled) { 
                navAgent.SetDestination(GameManager.instance.player.transform.position);
                navAgent.Resume();
            }

            // standstill if too close to player
            if(Vector3.Distance(GameManager.instance.player.transform.position, transform.position) < playerFollowDistance)
            {
                animator.Play("Idle");
                
                if(navAgent.isActiveAndEnabled) { 
                    navAgent.Stop();
                }

                // While near the player the loop checks only about every 0.2 seconds plus a frame;
                // farther away it checks every frame.
                yield return new WaitForSeconds(0.2f);
            } else
            {
                animator.Play("Run");
            }
            
            // The nearest enemy is the only candidate, and it is taken once it is closer than
            // targetAcquisitionRange.
            EnemyBaseScript newTarget = EnemyManager.instance.GetNearestEnemy(transform.position);

            if (newTarget != null && Vector3.Distance(transform.position, newTarget.transform.position) < targetAcquisitionRange)
            {
                attackTarget = newTarget;
            }

            yield return null;
        }

        // Skipped when another state took over during the search, so that state's coroutine is not
        // replaced.
        if (cloneCurrentState == CloneStates.LookingForTarget)
            SetState(CloneStates.ChasingTarget);
    }

    protected IEnumerator OnChasingTargetState()
    {
        if (navAgent.isActiveAndEnabled)
            navAgent.Resume();

        while (cloneCurrentState == CloneStates.ChasingTarget)
        {
            if (attackTarget != null)
            {
                // Range is measured to the target's reference point, while the agent below steers
                // to its transform position.
                if (Vector3.Distance(transform.position, attackTarget.GetReferencePoint()) < comboSystem.attackRange)
                {
                    if (navAgent.isActiveAndEnabled)
                        navAgent.Stop();

                    // With canAttack false, the clone stays stopped in range and retries each
                    // frame until AttackCooldown sets it back.
                    if (canAttack)
                    {
                        // OnAttackingState runs up to its first yield inside this call; this loop
                        // then exits on its next check, because the state is now Attacking.
                        SetStateToAttacking();
                    }
                }
                else
                {
                    animator.Play("Run");
                    if (navAgent.isActiveAndEnabled)
                        navAgent.SetDestination(attackTarget.transform.position);
                }

                // Retargets to the nearest enemy every frame with no range limit; when none is
                // left, attackTarget becomes null and the next pass returns to searching.
                EnemyBaseScript nearestEnemy = EnemyManager.instance.GetNearestEnemy(transform.position);
                if (nearestEnemy != attackTarget)
                {
                    attackTarget = nearestEnemy;
                }
            }
            else
            {
                SetState(CloneStates.LookingForTarget);
            }

            yield return null;
        }
    }

    // similar to player attack
    // sets the list of attacks the clone will peform and wait until clone is idle against to start next join in the chain
    protected override IEnumerator OnAttackingState()
    {
        FaceTarget();

        if (navAgent.isActiveAndEnabled) { 
            navAgent.Stop();
        }

        // Primes the combo system with the attacks already done and sets the last-attack time to
        // now, so AddAttackToList does not reset the chain as stale. With attackCounter 2 the list
        // is [Light, Light]; the light press makes it three long and ComboSystemScript plays
        // LightAttack1 again. Counters 0 and 1 give LightAttack1 and LightAttack2.
        List<ComboSystemScript.AttackType> newAttackList = new List<ComboSystemScript.AttackType>();
        for (int i = 0; i < attackCounter; i++)
        {
            newAttackList.Add(cloneAttackString[i]);
        }

        comboSystem.SetAttackList(newAttackList);
        comboSystem.SetTimeOfLastAttack(Time.time);

        // attackCounter must be below totalAttacks here; it is set back to 0 at the start of a
        // search that follows a full string.
        if (cloneAttackString[attackCounter] == ComboSystemScript.AttackType.Light)
        {
            comboSystem.LightAttack();
        }
        else
        {
            comboSystem.HeavyAttack();
        }

        attackCounter++;

        // This coroutine never leaves Attacking itself; it waits until a call such as
        // SetStateToIdle changes the state.
        while (cloneCurrentState == CloneStates.Attacking)
        {
            yield return null;
        }
    }

    protected override IEnumerator OnGrabbedState(GameObject holder)
    {
        animator.Play("Anim_Jack_Run");
        // The collider is off while the clone is carried and comes back on when the hold ends for
        // any reason.
        GetComponent<Collider>().enabled = false;

        while (holder != null && cloneCurrentState == CloneStates.Grabbed)
        {
            // Kept 1.5 units below the holder each frame.
            transform.position = new Vector3(holder.transform.position.x, holder.transform.position.y - 1.5f, holder.transform.position.z);
            yield return null;
        }

        GetComponent<Collider>().enabled = true;

        // Only a destroyed holder sends the clone back to searching; any other state change is
        // left to that state.
        if (holder == null)
        {
            SetStateToIdle();
        }
    }

    protected override IEnumerator OnFlyingState(Vector3 force)
    {
        ActivateRigidBody();
        GetComponent<Rigidbody>().AddForce(force);

        // The nav agent is turned back on only once the clone is on the ground again and no longer
        // rises, after the physics step that applies the force.
        yield return null;
        while (!IsGrounded() || GetComponent<Rigidbody>().velocity.y > 0f)
        {
            yield return null;
        }

        // Control returns to the agent only after landing, and then searching restarts.
        ActivateNavAgent();

        SetStateToIdle();

        yield return null;
    }

    protected IEnumerator OnDodgingState()
    {
        ActivateRigidBody();
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        animator.Play("Dodge", -1, 0f);

        curveDelta = 0;

        // curveDelta goes from 0 to just past 1 at rampSpeed per second. For example, a rampSpeed
        // of 2 makes the dodge last about half a second. A grab or launch ends it, and that
        // state's coroutine takes over.
        while (curveDelta <= 1 && cloneCurrentState == CloneStates.Dodging)
        {
            curveDelta += Time.deltaTime * rampSpeed;

            Vector3 newVelocity = dodgeRollCurve.Evaluate(curveDelta) * dodgeBaseSpeed * transform.forward;
            // Keeps the current vertical velocity so gravity still acts, while the curve sets the
            // speed along the facing direction.
            newVelocity.y = GetComponent<Rigidbody>().velocity.y;
            GetComponent<Rigidbody>().velocity = newVelocity;

            yield return null;
        }

        // Only a dodge that ran to the end turns the agent back on here and resumes searching.
        if (cloneCurrentState == CloneStates.Dodging)
        {
            ActivateNavAgent();
            SetStateToIdle();
        }
    }

    IEnumerator OnSummoningState()
    {
        ActivateRigidBody();
        // Drops the current target and stays physics-driven until another state is set; the agent
        // is then switched back on.
        attackTarget = null;
        while (cloneCurrentState == CloneStates.Summoning)
        {
            yield return null;
        }
        ActivateNavAgent();
    }

    IEnumerator AttackCooldown()
    {
        canAttack = false;
        yield return new WaitForSeconds(attackCooldown);
        canAttack = true;
    }

    /// <summary>
    /// Empty override, so the base controller's per-frame update does not run for clones.
    /// </summary>
    protected override void Update () {
    }

    public void RotateTowardPlayer()
    {
        // Flattened to the ground plane so the clone turns only about its vertical axis; a zero
        // vector is skipped because LookRotation needs a direction.
        Vector3 motion = GameManager.instance.player.transform.position - transform.position;
        motion.y = 0;

        if (motion != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(motion, Vector3.up);
        }
        // Clears any spin left by physics so the new facing holds.
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
    }

    public void FaceTarget()
    {
        // Same flattening as RotateTowardPlayer, aimed at attackTarget, which must be set.
        Vector3 motion = attackTarget.transform.position - transform.position;
        motion.y = 0;

        if (motion != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(motion, Vector3.up);
        }
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
    }

    /// <summary>
    /// The hit that takes health to zero or below destroys the clone at once, so two hits in one
    /// frame destroy it once. There is no death animation; a ragdoll takes its place.
    /// </summary>
    public override void TakeDamage(int amount, GameObject source)
    {
        // For example, with health 10 a hit of 15 leaves -5, and -5 + 15 = 10 > 0, so the clone
        // dies. A further hit of 3 leaves -8, and -8 + 3 = -5 fails the check.
        currentHealth -= amount;

        if (currentHealth <= 0 && currentHealth + amount > 0)
        {
            killSource = source;
            DestroyClone();
        }
    }

    public void DestroyClone()
    {
        // Falls back to the player so the ragdoll push below has a source to push away from.
        if(killSource == null)
        {
            killSource = GameManager.instance.player.gameObject;
        }

        // Removed from CloneManager before the object is destroyed.
        CloneManager.instance.Remove(this);
        SpawnRagdoll();

        Destroy(gameObject);
    }

    internal bool CanSummon()
    {
        // Only a held clone refuses to summon.
        if (cloneCurrentState != CloneStates.Grabbed)
        {
            return true;
        }
        return false;
    }

    public void Dodge()
    {
        if (cloneCurrentState != CloneStates.Grabbed)
        {
            // Each call starts its own delayed dodge; the grab check is repeated after the delay
            // in WaitDodge.
            StartCoroutine(WaitDodge());
        }
    }

    IEnumerator WaitDodge()
    {

        // The direction is read from the player at call time, before the random 0.2 to 0.5 second
        // delay. The clone therefore dodges the way the player faced when the dodge was ordered.
        Vector3 motionDirection = GameManager.instance.player.transform.forward;
        yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));
        // A clone grabbed during the delay stays held, as Dodge leaves a held clone alone.
        if (cloneCurrentState == CloneStates.Grabbed)
            yield break;

        if (motionDirection != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(motionDirection, Vector3.up);
        }
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        SetState(CloneStates.Dodging);
    }

    /// <summary>
    /// Agent and physics take turns: the agent is on with a kinematic body, or off with a dynamic
    /// one.
    /// </summary>
    public void ActivateNavAgent()
    {
        navAgent.enabled = true;
        rigidbody.isKinematic = true;
    }

    public void ActivateRigidBody()
    {
        navAgent.enabled = false;
        rigidbody.isKinematic = false;
    }

    private void SpawnRagdoll()
    {
        GameObject ragdoll = Instantiate(GameManager.instance.ragdoll, transform.position, transform.rotation);

        // copy 
        SkinnedMeshRenderer[] skinnedRendererPlayer = GetComponentsInChildren<SkinnedMeshRenderer>();
        SkinnedMeshRenderer[] skinnedRendererRagdoll = ragdoll.GetComponentsInChildren<SkinnedMeshRenderer>();

        // Renderers and material slots are matched by index, so the ragdoll's renderers must line
        // up with the clone's and have no more materials in any slot.
        for (int j = 0; j < skinnedRendererRagdoll.Length; j++)
        {
            for (int k = 0; k < skinnedRendererRagdoll[j].materials.Length; k++)
            {
                skinnedRendererRagdoll[j].materials[k].CopyPropertiesFromMaterial(skinnedRendererPlayer[j].materials[k]);
            }
        }

        // push ragdoll
        Rigidbody[] rigidBodyList = ragdoll.GetComponentsInChildren<Rigidbody>();
        // The push points away from the killer with strength 1000. For a spider or scorpion source
        // it is lifted and doubled: an away direction of (1, 0, 0) becomes (1000, 600, 0) times 2,
        // or (2000, 1200, 0).
        Vector3 direction = (transform.position - killSource.transform.position).normalized * 1000f;
        if (killSource.GetComponent<EnemySpiderScript>() != null || killSource.GetComponent<EnemyScorpionScript>() != null)
        {
            direction = (direction + Vector3.up * 600f) * 2f;
        }

        // Every ragdoll body gets the same force.
        foreach (Rigidbody body in rigidBodyList)
        {
            body.AddForce(direction);
        }
    }
}
