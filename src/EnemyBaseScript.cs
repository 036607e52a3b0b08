/*
 * Common base for enemies. Start caches the NavMeshAgent, the player from GameManager, the child
 * Animator and both audio sources, then registers the enemy with EnemyManager. OnDestroy reports
 * the kill to StatsManager. The bee, beetle and hive subclasses call base.Start before setting up
 * their own states. They call base.TakeDamage for hit feedback and then subtract health
 * themselves, because this base method never changes health.
 */
using System.Collections;
using UnityEngine;

public class EnemyBaseScript : MonoBehaviour
{
    protected NavMeshAgent navAgent;
    protected PlayerController_v2 player;
    public GameObject emissionPoint;
    public Transform playerReferencePoint;

    protected Animator animator;

    public int health = 50;
    public int damage;
    public float detectionRange = 17f;
    public GameObject[] hitSparks;

    public ParticleSystem targetGlow;

    protected AudioSource enemyAudio;
    AudioSource playerAudio;


    // Start is called before the first frame update
    public virtual void Start()
    {
        navAgent = GetComponent<NavMeshAgent>();
        player = GameManager.instance.player;
        animator = GetComponentInChildren<Animator>();
        enemyAudio = GetComponent<AudioSource>();
        // GameManager.instance.player must already be set when Start runs, because its AudioSource
        // is fetched here and later plays the hit sounds.
        playerAudio = player.GetComponent<AudioSource>();

        EnemyManager.instance.AddEnemy(this);
    }

    /// <summary>
    /// Plays hit feedback: a HitFlash flash when one is attached, one copy of each hitSparks prefab
    /// at emissionPoint, and a random axe hit clip on the player's audio source.
    /// </summary>
    public virtual void TakeDamage(int damage)
    {
        // Play hit flash if this object has one
        if (GetComponent<HitFlash>() != null)
        {
            GetComponent<HitFlash>().StartCoroutine(GetComponent<HitFlash>().Flash());
        }

        // Instantiate all hit sparks passed in
        for (int i = 0; i < hitSparks.Length; ++i)
        {
            Instantiate(hitSparks[i], emissionPoint.transform.position, hitSparks[i].transform.rotation);
        }

        // Play a random hit noise
        playerAudio.clip = AudioManager.instance.axeHitSounds[Random.Range(0, AudioManager.instance.axeHitSounds.Length)];
        // The clip is assigned either way, but it only plays while the player's source is active
        // and enabled.
        if (playerAudio.isActiveAndEnabled)
            playerAudio.Play();
    }

    public virtual void Targeted()
    {
        targetGlow.Play();
    }

    public virtual void Untarget()
    {
        targetGlow.Stop();
    }

    public Vector3 GetReferencePoint()
    {
        if (playerReferencePoint != null)
            return playerReferencePoint.position;
        return transform.position;
    }

    /// <summary>
    /// Tints each child renderer red for 0.1 seconds, then white. Reading rend.material gives each
    /// renderer its own material instance, so other objects sharing the material are not tinted.
    /// </summary>
    public IEnumerator HitFlash()
    {
        foreach (Renderer rend in GetComponentsInChildren<Renderer>())
        {
            rend.material.SetColor("_Tint", Color.red);
        }
        yield return new WaitForSeconds(0.1f);
        foreach (Renderer rend in GetComponentsInChildren<Renderer>())
        {
            rend.material.SetColor("_Tint", Color.white);
        }
    }

    public void OnDestroy()
    {
        // No kill is reported when no StatsManager instance exists.
        if (StatsManager.instance != null)
        {
            StatsManager.instance.EnemyKilled(this);
        }
    }
}
