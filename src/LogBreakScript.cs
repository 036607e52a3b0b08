/*
 * Handles hits on a breakable log: each hit lowers health, plays a random wood clip and spawns
 * splinters at the emission point; at zero health it breaks, leaves the enemy manager and is
 * destroyed.
 */
using UnityEngine;

public class LogBreakScript : EnemyBaseScript { //enemy that is used in the final battle. Breaks after taking 2 hits
    public AudioClip[] woodHitsClips;
    public AudioClip logBreakClip;

    public GameObject splintersParticle;
    public GameObject logBreakParticle;

    public override void TakeDamage(int damage) {
        health -= damage;
        enemyAudio.clip = woodHitsClips[Random.Range(0, woodHitsClips.Length)];
        Instantiate(splintersParticle, emissionPoint.transform.position, splintersParticle.transform.rotation);
        enemyAudio.Play();
        if (health <= 0) { //break after 2 hits
            // The break sound goes through AudioManager instead of enemyAudio, which is destroyed
            // with this object.
            AudioManager.instance.PlayClipAt(logBreakClip, transform.position);
            Instantiate(logBreakParticle, transform.position, logBreakParticle.transform.rotation);
            EnemyManager.instance.RemoveEnemy(this);
            Destroy(this.gameObject);
        }
    }
}
