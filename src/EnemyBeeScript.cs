/*
 * Drives a melee bee as a coroutine state machine. SetState stops every running coroutine and
 * starts the coroutine for the new state. Idle waits for a target inside detectionRange. Chasing
 * follows the target and claims a free TargetPoint from its EnemyTargets. Attacking damages the
 * target every attackCooldown seconds while the bee stays on that point. HitStun knocks the bee
 * back and then returns to Idle. Attacking, HitStun and Dead give a claimed point back through
 * ReleaseTargetPoint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyBeeScript : EnemyBaseScript
{
    enum BeeStates
    {
        Idle,
        Chasing,
        Attacking,
        HitStun,
        Dead
    }
    BeeStates currentState;
    /// <summary>
    /// Clone or player being chased or attacked; when it is null, Chasing falls back to Idle.
    /// </summary>
    PlayerController_v2 attackTarget;


    public AudioClip deathClip;
    public AudioClip idleClip;
    public AudioClip attackClip;
    public float attackCooldown = 1f;
    public float attackAcceptanceRange = 0.5f;
    /// <summary>
    /// Slot on the target's EnemyTargets that the bee is heading for or holds; the slot's enemy
    /// field names whoever holds it.
    /// </summary>
    TargetPoint targetPoint;

    public GameObject deadPrefab;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        SetState(BeeStates.Idle);
    }

    private void SetState(BeeStates newState)
    {
        currentState = newState;
        // A coroutine that calls SetState keeps running until its next yield and is stopped there,
        // so only the new state's coroutine continues.
        StopAllCoroutines();
        switch (currentState)
        {
            case BeeStates.Idle:
                StartCoroutine(OnIdleState());
                break;
            case BeeStates.Chasing:
                StartCoroutine(OnChasingState());
                break;
            case BeeStates.Attacking:
                StartCoroutine(OnAttackingState());
                break;
            case BeeStates.HitStun:
                StartCoroutine(OnHitStunState());
                break;
            case BeeStates.Dead:
                StartCoroutine(OnDeadState());
                break;
        }
    }

    IEnumerator OnIdleState()
    {
        enemyAudio.clip = idleClip;
        enemyAudio.loop = true;
        enemyAudio.Play();

        // If attackTarget is already set on entry, the loop is skipped and the bee goes straight
        // to Chasing.
        PlayerController_v2 newTarget = attackTarget;

        while (attackTarget == null)
        {
            newTarget = FindNewTarget();
            // FindNewTarget already falls back to the player; this check adds detectionRange, so a
            // player 20 units away with the default 17 is ignored.
            if (newTarget != null && Vector3.Distance(transform.position, newTarget.transform.position) < detectionRange)
            {
                attackTarget = newTarget;
            }
            yield return null;
        }
        SetState(BeeStates.Chasing);
    }

    IEnumerator OnChasingState()
    {
        // While only following, the bee stops 5 units short of the target. Once it has a free
        // point the stopping distance drops to 0, so it reaches the point itself.
        navAgent.stoppingDistance = 5f;
        while (attackTarget != null && targetPoint == null)
        {

            PlayerController_v2 nearestTarget = FindNewTarget();
            if (nearestTarget.GetInstanceID() != attackTarget.GetInstanceID())
            {
                attackTarget = nearestTarget;
                SetState(BeeStates.Chasing);
                yield return null;
            }

            navAgent.SetDestination(attackTarget.transform.position);
            targetPoint = attackTarget.GetComponentInChildren<EnemyTargets>().GetClosestAvailableTarget(this);

            // A point another enemy already holds is dropped, so the loop asks again each frame
            // until a free one turns up.
            if (targetPoint != null && targetPoint.enemy != null)
            {
                targetPoint = null;
            }
            yield return null;
        }
        navAgent.stoppingDistance = 0;
        yield return null;

        if (attackTarget == null)
        {
            targetPoint = null;
            SetState(BeeStates.Idle);
        }
        // Second phase: walk onto the free point, and go back to Chasing if another enemy takes it
        // first.
        while (attackTarget != null && targetPoint != null)
        {
            navAgent.SetDestination(targetPoint.transform.position);
            if (targetPoint.enemy != null)
            {
                targetPoint = null;
                SetState(BeeStates.Chasing);
                break;
            }
            // if close to player, move to attacking state and attack
            if (Vector3.Distance(transform.position, targetPoint.transform.position) <= attackAcceptanceRange)
            {
                // take up targetpoint spot
                targetPoint.SetTarget(this);
                // Within attackAcceptanceRange of the point (0.5 by default), the bee claims it
                // and switches to Attacking, which only keeps attacking inside that same range.
                SetState(BeeStates.Attacking);
            }

            PlayerController_v2 nearestTarget = FindNewTarget();
            // When a different target is now nearest, the claimed point is released first, because
            // it belongs to the old target.
            if (nearestTarget != attackTarget)
            {
                attackTarget = nearestTarget;
                ReleaseTargetPoint();
                SetState(BeeStates.Chasing);
            }

            yield return null;

        }
        SetState(BeeStates.Idle);
    }

    IEnumerator OnAttackingState()
    {
        StartCoroutine(RotateTowardPlayer());

        // Attacking ends when the target or the point is lost or the bee drifts out of range. With
        // the default cooldown of 1, the target takes damage once per second.
        while (attackTarget != null && targetPoint != null && Vector3.Distance(transform.position, targetPoint.transform.position) <= attackAcceptanceRange)
        {
            // "bop player on head"
            animator.Play("Hurt");
            enemyAudio.clip = attackClip;
            enemyAudio.loop = false;
            enemyAudio.Play();
            attackTarget.TakeDamage(damage, gameObject);
            yield return new WaitForSeconds(attackCooldown);
        }
        StopCoroutine(RotateTowardPlayer());
        ReleaseTargetPoint();
        // spot on player got taken up, look for new spot
        SetState(BeeStates.Idle);
    }

    IEnumerator RotateTowardPlayer()
    {
        while (true)
        {
            // Each frame the rotation moves 30 percent of the remaining way toward facing the
            // player's position.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(player.transform.position - transform.position), .3f);
            yield return null;
        }
    }

    IEnumerator OnDeadState()
    {
        // Unregisters, spawns the dead prefab pushed away from the player with a force of 1200,
        // releases the point and destroys this object, all before the first yield; the base
        // OnDestroy then reports the kill.
        EnemyManager.instance.RemoveEnemy(this);
        GameObject dead = Instantiate(deadPrefab, transform.position, deadPrefab.transform.rotation);
        dead.GetComponent<Rigidbody>().AddForce((transform.position - GameManager.instance.player.transform.position).normalized * 1200f);
        ReleaseTargetPoint();
        Destroy(gameObject);
        yield return null;

    }

    IEnumerator OnHitStunState()
    {
        // turn off navagent stuff
        navAgent.enabled = false;
        // With navigation off and a non-kinematic rigidbody, the knockback velocity can move the
        // bee. Both settings are restored 0.7 seconds later, after waits of 0.2 and 0.5 seconds.
        GetComponent<Rigidbody>().isKinematic = false;

        // get knockback info
        Vector3 newVel = (transform.position - GameManager.instance.player.transform.position);
        // Zeroing y keeps the push horizontal. A bee 3 units east of and 4 units above the player
        // is pushed east at 10 units per second.
        newVel.y = 0;

        ReleaseTargetPoint();


        // apply knockback with rigidbodies
        GetComponent<Rigidbody>().velocity = newVel.normalized * 10;
        animator.speed = 1f;

        // wait amount of time
        yield return new WaitForSeconds(0.2f);

        GetComponent<Rigidbody>().velocity = Vector3.zero;

        yield return new WaitForSeconds(0.5f);

        // return navagent stuff
        navAgent.enabled = true;
        GetComponent<Rigidbody>().isKinematic = true;
        SetState(BeeStates.Idle);
    }

    public override void TakeDamage(int damage)
    {
        base.TakeDamage(damage);

        // health + damage is the health before this hit. At 5 health a 10 damage hit gives -5, and
        // -5 + 10 = 5, so Dead runs. A later hit from -5 gives -15 + 10 = -5, so it is skipped.
        health -= damage;
        // Dead is set first, but the HitStun call below then overrides it, because SetState stops
        // the Dead coroutine before it runs past its first yield. Only the hit that takes health to
        // zero or below kills, so two hits in one frame die once.
        if (health <= 0 && health + damage > 0)
        {
            SetState(BeeStates.Dead);
        }
        SetState(BeeStates.HitStun);
    }

    /// <summary>
    /// Returns the nearest clone if CloneManager finds one closer than 17 units, otherwise the
    /// player, so the result is null only when player is.
    /// </summary>
    PlayerController_v2 FindNewTarget()
    {
        // returns the closest clone to this enemy
        PlayerController_v2 target = CloneManager.instance.GetNearestClone(transform.position);
        //return the the player if target is null
        if (target == null || Vector3.Distance(target.transform.position, transform.position) >= 17f)
            target = player;
        return target;
    }

    /// <summary>
    /// Releases the point only when this bee holds it, so a point held by another enemy is left
    /// alone; the local reference is cleared either way.
    /// </summary>
    private void ReleaseTargetPoint()
    {
        if (targetPoint != null)
        {
            if (targetPoint.enemy == this)
                targetPoint.ReleaseTarget();
            targetPoint = null;
        }
    }

}
