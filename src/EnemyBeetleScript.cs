/*
 * Drives a ranged beetle as a coroutine state machine, where SetState stops all running coroutines
 * before starting the new state's coroutine. The beetle idles until the player is within
 * detectionRange and follows until the player is within attackRange. It backs away at double speed
 * when the player is closer than minPlayerDistance. It then turns to face the player, fires one
 * EnemyProjectileScript from cannon and waits attackCooldown before following again. Hits knock it
 * back in HitStun. A hit that takes health to zero or below starts Dead, whose steps before its
 * first yield unregister, replace and destroy the beetle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyBeetleScript : EnemyBaseScript
{
    enum BeetleStates
    {
        Idle,
        Follow,
        RunAway,
        Attack,
        Cooldown,
        HitStun,
        Dead
    }

    private BeetleStates currentState;

    [Header("Attack Settings")]
    public float minPlayerDistance = 5f;
    /// <summary>
    /// Between minPlayerDistance and attackRange (5 to 15 by default), Follow switches to Attack;
    /// beyond that range the beetle walks toward the player.
    /// </summary>
    public float attackRange = 15f;
    public float attackCooldown = 3f;

    [Header("Projectile Settings")]
    float curveDelta;
    public EnemyProjectileScript projectilePrefab;

    public Transform cannon;

    /// <summary>
    /// The agent's starting speed, used to undo the doubling in RunAway.
    /// </summary>
    private float baseSpeed;

    public GameObject deadPrefab;

    [Header("Audio Settings")]
    public AudioClip projectileLaunchClip;
    public AudioClip idleClip;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        animator.Play("Idle");
        // Read after base.Start, which is where navAgent is fetched.
        baseSpeed = navAgent.speed;
        SetState(BeetleStates.Idle);
    }

    // Update is called once per frame
    void Update()
    {
      
    }

    private void SetState(BeetleStates newState)
    {
        // Stops the calling state's coroutine at its next yield, along with RotateTowardPlayer, so
        // only the new state keeps running.
        StopAllCoroutines();

        currentState = newState;
        switch (currentState)
        {
            case BeetleStates.Idle:
                StartCoroutine(OnIdleState());
                break;
            case BeetleStates.Follow:
                StartCoroutine(OnFollowState());
                break;
            case BeetleStates.RunAway:
                StartCoroutine(OnRunAwayState());
                break;
            case BeetleStates.Attack:
                StartCoroutine(OnAttackState());
                break;
            case BeetleStates.Cooldown:
                StartCoroutine(OnCooldownState());
                break;
            case BeetleStates.HitStun:
                StartCoroutine(OnHitStunState());
                break;
            case BeetleStates.Dead:
                StartCoroutine(OnDeathState());
                break;

        }

    }

    IEnumerator OnIdleState()
    {
        enemyAudio.clip = idleClip;
        enemyAudio.loop = true;
        enemyAudio.Play();

        // With detectionRange 17, a player 17 or more units away keeps the beetle idling; distance
        // is measured to the player only, never to clones.
        while (Vector3.Distance(transform.position, player.transform.position) >= detectionRange) {
            yield return null;
        }
        SetState(BeetleStates.Follow);
    }

    IEnumerator OnFollowState()
    {
        enemyAudio.clip = idleClip;
        enemyAudio.loop = true;
        enemyAudio.Play();

        navAgent.Resume();
        while (currentState == BeetleStates.Follow)
        {
            // Example with the defaults: a player 3 units away triggers RunAway, 10 units away
            // triggers Attack, and 20 units away keeps the beetle following.
            if (Vector3.Distance(transform.position, player.transform.position) <= attackRange)
            {
                if (Vector3.Distance(transform.position, player.transform.position) <= minPlayerDistance)
                {
                    SetState(BeetleStates.RunAway);
                }
                else
                {
                    
                    SetState(BeetleStates.Attack);
                }
            }
            else
            {
                navAgent.SetDestination(player.transform.position);
            }

            yield return null;
        }
        SetState(BeetleStates.Idle);
    }

    IEnumerator OnRunAwayState()
    {
        // run away from the player
        navAgent.speed = baseSpeed * 2;
        // RunAway lasts until the beetle is farther than minPlayerDistance or 5 seconds pass, and
        // it always ends in Attack.
        float timer = Time.time + 5f;

        while (Vector3.Distance(transform.position, player.transform.position) <= minPlayerDistance && Time.time < timer)
        {
            Vector3 destination = MoveBackwards();
            navAgent.SetDestination(destination);
           
            yield return null;
        }
        navAgent.speed = baseSpeed;
        SetState(BeetleStates.Attack);

    }

    /// <summary>
    /// Aims 5 units straight away from the player and snaps that point to the NavMesh within 10
    /// units. The point is used only if the agent can compute a path to it.
    /// </summary>
    Vector3 MoveBackwards()
    {
        // When no point is found or it has no valid path, the beetle stays where it is.
        Vector3 newDest = transform.position;
        //behind enemy
        Vector3 moveDirection = (transform.position - player.transform.position).normalized;
        // y is zeroed after normalizing, so height shortens the step. A player 3 units away
        // horizontally and 4 below gives 0.6 times 5, which is a 3 unit step.
        moveDirection.y = 0;
        NavMeshHit navHit;
        NavMesh.SamplePosition(transform.position + moveDirection * 5, out navHit, 10, NavMesh.AllAreas);
        if (navHit.hit && navAgent.CalculatePath(navHit.position, new NavMeshPath()))
        {
            newDest = navHit.position;
        }
        return newDest;
    }

    IEnumerator OnAttackState()
    {
        // Halts path following so the beetle stands still while it turns; Resume below restarts
        // it.
        navAgent.Stop();

        enemyAudio.clip = projectileLaunchClip;
        enemyAudio.loop = false;
        enemyAudio.Play();

        StartCoroutine(RotateTowardPlayer());
        Vector3 angleToPlayer = player.transform.position - transform.position;
        angleToPlayer.y = 0;
        // The shot is held until the beetle faces within 5 degrees of the player, measured on the
        // horizontal plane, as the beetle also pitches toward a player above or below it.
        while (Vector3.Angle(new Vector3(transform.forward.x, 0f, transform.forward.z), angleToPlayer) >= 5f)
        {
            angleToPlayer = player.transform.position - transform.position;
            angleToPlayer.y = 0;
            yield return null;
        }

        // attack player
        EnemyProjectileScript newProj = Instantiate(projectilePrefab, cannon.position, transform.rotation);
        // The projectile is given the player's position at the moment of firing.
        newProj.SetTarget(player.transform.position);
        


        StopCoroutine(RotateTowardPlayer());
        navAgent.Resume();

        yield return null;
        SetState(BeetleStates.Cooldown);
    }

    IEnumerator RotateTowardPlayer()
    {
        while (true)
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(player.transform.position - transform.position), .1f);
            yield return null;
        }
    }
    IEnumerator OnCooldownState()
    {
        // Cooldown lasts attackCooldown seconds (3 by default), backing away whenever the player
        // comes within minPlayerDistance, then returns to Follow.
        float timer = Time.time + attackCooldown;

        while (Time.time < timer)
        {

            if (Vector3.Distance(transform.position, player.transform.position) <= minPlayerDistance)
            {
                Vector3 destination = MoveBackwards();
                navAgent.SetDestination(destination);
            }
            yield return null;
        }
        SetState(BeetleStates.Follow);
    }

    IEnumerator OnDeathState()
    {
        EnemyManager.instance.RemoveEnemy(this);
        GameObject dead = Instantiate(deadPrefab, transform.position, transform.rotation);
        // The dead copy keeps the beetle's rotation and is pushed away from the player with a
        // force of 300.
        dead.GetComponent<Rigidbody>().AddForce((transform.position - GameManager.instance.player.transform.position).normalized * 300f);

        Destroy(gameObject);

        yield return null;

    }

    IEnumerator OnHitStunState()
    {

        // Same knockback as the bee at half the speed: 5 units per second for 0.2 seconds, then
        // 0.5 seconds standing still before navigation resumes.
        navAgent.enabled = false;
        GetComponent<Rigidbody>().isKinematic = false;

        // get knockback info
        Vector3 newVel = (transform.position - GameManager.instance.player.transform.position);
        newVel.y = 0;

        GetComponent<Rigidbody>().velocity = newVel.normalized * 5;
        yield return new WaitForSeconds(0.2f);
        GetComponent<Rigidbody>().velocity = Vector3.zero;


        // wait amount of time

        yield return new WaitForSeconds(0.5f);

        // return navagent stuff
        navAgent.enabled = true;
        GetComponent<Rigidbody>().isKinematic = true;
        // Needed because a hit during RunAway stops that coroutine before it can reset the doubled
        // speed.
        navAgent.speed = baseSpeed;
        SetState(BeetleStates.Idle);
    }

    public override void TakeDamage(int damage)
    {
        base.TakeDamage(damage);

        // Example: at 5 health a hit of 10 gives -5, and -5 + 10 = 5 is above zero, so Dead runs
        // once.
        health -= damage;
        // The HitStun call below overrides Dead, because SetState stops Dead's coroutine. Only the
        // hit that takes health to zero or below kills, so two hits in one frame die once.
        if (health <= 0 && health + damage > 0)
        {
            SetState(BeetleStates.Dead);
        }
        SetState(BeetleStates.HitStun);
    }

}
