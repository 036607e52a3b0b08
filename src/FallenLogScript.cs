/*
 * Handles a hit on a fallen log: sparks spawn at every emission point, a random axe clip plays,
 * and damage lowers health until the log leaves the enemy manager and is destroyed.
 */
using UnityEngine;

public class FallenLogScript : EnemyBaseScript {
    public AudioClip[] axeHits;
    public Transform[] emissionPoints;

    public override void TakeDamage(int damage) {

        foreach (Transform emitter in emissionPoints) { //start particle effect
            for (int i = 0; i < hitSparks.Length; i++) {
                // Each emitter gets one copy of every hitSparks prefab, so two emitters and three
                // prefabs give six instances.
                Instantiate(hitSparks[i], emitter.transform.position, hitSparks[i].transform.rotation);
            }
        }

        enemyAudio.clip = axeHits[Random.Range(0, axeHits.Length)];
        if(enemyAudio.isActiveAndEnabled) { //check if this is active, else its a prefab
            enemyAudio.Play();
        }

        health -= damage;
        if(health <= 0) {
            EnemyManager.instance.RemoveEnemy(this);
            Destroy(this.gameObject);
        }
    }
}
