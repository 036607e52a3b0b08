/*
 * Drives a stationary hive that spawns EnemyMiniBeeScript children while the player is within
 * detectionRange. Update recounts the live bugs each frame. Idle waits until that count is under
 * maxBugs and the player is near. Spawn then creates one bug per spawnDelay, parented to the hive
 * and aimed at a random spawn point. A hit that takes health to zero or below runs DestroyHive,
 * which replaces every child bug and the hive with dead prefabs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyHiveScript : EnemyBaseScript
{

    enum HiveStates
    {
        Idle,
        Spawn,
        Dead
    }

    private HiveStates currentState;
    int bugCount;
    public int maxBugs = 20;
    public float spawnDelay = 1;
    public GameObject deadPrefab;

    public EnemyMiniBeeScript bugPrefab;
    public Transform[] spawnPoints;


    public AudioClip hiveIdleClip;

    EnemyMiniBeeScript[] childBugs;


    public override void Start()
    {
        base.Start();
        // Set to 17 here, so it overrides any inspector value.
        this.detectionRange = 17;
        SetState(HiveStates.Idle);
    }

    private void DestroyHive()
    {
        // Only bugs still parented to the hive are collected. Each one is unregistered, replaced
        // by its deadPrefab turned 10 degrees around the hive about the world z axis, and
        // destroyed.
        childBugs = GetComponentsInChildren<EnemyMiniBeeScript>();

        foreach (EnemyMiniBeeScript bug in childBugs)
        {
            EnemyManager.instance.RemoveEnemy(bug);
            GameObject dead = Instantiate(bug.deadPrefab, bug.transform.position, bug.transform.rotation);
            dead.transform.RotateAround(transform.position, Vector3.forward, 10f);
            Destroy(bug.gameObject);
        }

        EnemyManager.instance.RemoveEnemy(this);
        GameObject mainDead = Instantiate(deadPrefab, transform.position, transform.rotation);
        mainDead.GetComponentInChildren<Animator>().SetTrigger("Dead");
        Destroy(gameObject);
    }

    public override void TakeDamage(int damage)
    {
        base.TakeDamage(damage);
        health -= damage;
        // Only the hit that takes health to zero or below starts the Dead coroutine, so later hits
        // do not destroy the hive again.
        if (health <= 0 && health + damage > 0)
        {
            SetState(HiveStates.Dead);
        }
    }

    // Update is called once per frame
    void Update()
    {

        // The hive's own EnemyBaseScript is included, hence the minus one: 4 bugs give 5
        // components and a count of 4.
        bugCount = GetComponentsInChildren<EnemyBaseScript>().Length - 1;

    }

    private void SetState(HiveStates newState)
    {
        // No coroutine is stopped here; Idle and Spawn each call SetState as their last step, so
        // only one of them runs at a time.
        currentState = newState;
        switch (currentState)
        {
            case HiveStates.Idle:
                StartCoroutine(OnIdleState());
                break;
            case HiveStates.Spawn:
                StartCoroutine(OnSpawnState());
                break;
            case HiveStates.Dead:
                StartCoroutine(OnDeadState());
                break;
        }
    }

    IEnumerator OnIdleState()
    {
        enemyAudio.clip = hiveIdleClip;
        enemyAudio.loop = true;
        enemyAudio.Play();

        while (bugCount >= maxBugs || Vector3.Distance(transform.position, player.transform.position) > detectionRange)
        {

            yield return null;
        }
        SetState(HiveStates.Spawn);

    }

    IEnumerator OnSpawnState()
    {
        enemyAudio.clip = hiveIdleClip;
        enemyAudio.loop = true;
        enemyAudio.Play();

        // bugCount updates only in Update.
        while (bugCount < maxBugs)
        {
            if (Vector3.Distance(transform.position, player.transform.position) > detectionRange)
            {
                break;
            }
            // With maxBugs 20 and spawnDelay 1, a hive with no bugs spawns its last bug about 19
            // seconds in; each wait also lets Update count the new bug.
            EnemyMiniBeeScript bugClone = Instantiate(bugPrefab, transform.position, transform.rotation);
            bugClone.transform.parent = transform;
            bugClone.TurnOffColliders();
            // spawnPoints must not be empty, because a random index into it is read for every bug.
            bugClone.spawnTarget = spawnPoints[Random.Range(0, spawnPoints.Length)];
            yield return new WaitForSeconds(spawnDelay);
        }
        yield return null;
        SetState(HiveStates.Idle);

    }

    IEnumerator OnDeadState()
    {
        DestroyHive();
        yield return null;
    }



}
