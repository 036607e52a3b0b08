/*
 * Turns a run of light and heavy attack presses into animations, special moves and hit checks for
 * the character it sits on, player or clone. AddAttackToList keeps a chain of up to three presses,
 * which restarts once it is full, once maxDelay has passed since timeOfLastAttack, or after a lone
 * heavy. LightAttack and HeavyAttack read the chain: Light, Heavy, Light throws; Light, Light,
 * Heavy makes a radial attack; Light, Heavy, Heavy executes. The hit checks apply damage and, on a
 * non-clone, screen shake, a micro pause and optional clone spawning. Radial and execute helpers
 * are tracked, detached at the hit check and told to spawn on a hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComboSystemScript : MonoBehaviour {

    public enum AttackType { Null, Light, Heavy };

    [Header("Trail Renderer")]
    public Transform trailRendererParent;
    public GameObject axeTrail;
    /// <summary>
    /// Written by EndAttack or SetTimeOfLastAttack and compared with maxDelay in AddAttackToList.
    /// </summary>
    private float timeOfLastAttack;
    public float maxDelay = 0.5f;
    public float attackRange = 3f;
    public float radialAttackRange = 5f;

    [Header("Light Attack Settings")]
    public float lightAttackMaxAngle = 60f;
    public int lightAttackDamage = 10;
    public float lightAttackCamShakeDuration = 0.1f;
    public float lightAttackCamShakeIntensity = 0.1f;
    public float lightAttackMicroPauseDuration = 0.30f;
    public int lightAttackManaGain = 20;

    [Header("Heavy Attack Settings")]
    public int heavyAttackDamage = 25;
    public float heavyAttackCamShakeDuration = 0.1f;
    public float heavyAttackCamShakeIntensity = 0.17f;
    public float heavyAttackMicroPauseDuration = 1.0f;
    public int heavyAttackManaGain = 40;

    [Header("Execute Attack Settings")]
    public int executeAttackDamage = 50;
    public float executeAttackCamShakeDuration = 0.1f;
    public float executeAttackCamShakeIntensity = 0.17f;
    public float executeAttackMicroPauseDuration = 1.2f;
    public int executeAttackManaGain = 50;
 
    [Header("Radial Attack Settings")]
    public int radialAttackDamage = 25;
    public float radialAttackCamShakeDuration = 0.1f;
    public float radialAttackCamShakeIntensity = 0.17f;
    public float radialAttackMicroPauseDuration = 0.7f;
    public int radialAttackManaGain = 10;
    public float sphereCastRadius = 1f;

    private List<AttackType> attackList;
    private Animator animator;
    /// <summary>
    /// Set by PowerUp; while it is true, each hit by a non-clone spawns a basic clone.
    /// </summary>
    private bool powerUp;
    /// <summary>
    /// Clones skip the screen shake, micro pause and power-up spawning in the hit checks.
    /// </summary>
    private bool isClone;
    internal string lastAnimation;
    /// <summary>
    /// Radial and execute helpers still alive; destroyed ones are pruned in Update and
    /// ActivateHelpers.
    /// </summary>
    private List<HelperScript> helpers;
    private PlayerController_v2 player;
    // Use this for initialization
    void Start () {
        helpers = new List<HelperScript>();
        // Keeps a list already supplied through SetAttackList before Start ran.
        if (attackList == null)
        {
            attackList = new List<AttackType>();
        }

        animator = GetComponentInChildren<Animator>();

        if (GetComponent<CloneController>() != null)
        {
            isClone = true;
        }

        // CloneController derives from PlayerController_v2, so this is also non-null on clones,
        // and they rotate through it too.
        player = GetComponent<PlayerController_v2>();
	}
	
	// Update is called once per frame
	void Update () {
        // Stepping i back after RemoveAt keeps the next element from being skipped; Unity's null
        // comparison is true for destroyed objects.
        for (int i = 0; i < helpers.Count; i++)
        {
            if (helpers[i] == null)
            {
                helpers.RemoveAt(i);
                i--;
            }
        }
    }

    // animation, etc
    public void LightAttack()
    {
        StartCoroutine(AudioManager.instance.PlayWhoosh(0.2f));

        // The chain is updated first, so the count and entries read below already include this
        // press.
        AddAttackToList(AttackType.Light);

        if (attackList.Count == 1)
        {
            lastAnimation = "LightAttack1";
            if (player != null) player.RotateTowardTarget();
            // Normalized time 0 restarts the clip even if it is already playing; the LightAttack2
            // call below passes no start time.
            animator.Play("LightAttack1", -1, 0);
        } else if (attackList.Count == 2)
        {
            // AddAttackToList clears the chain after a lone heavy, so a two-entry chain built
            // through it starts with Light.
            if (attackList[0] == AttackType.Light)
            {
                lastAnimation = "LightAttack2";
                if (player != null) player.RotateTowardTarget();
                animator.Play("LightAttack2");
            }
        } else if (attackList.Count == 3)
        {
            if (attackList[0] == AttackType.Light)
            {
                if (attackList[1] == AttackType.Light)
                {
                    // Light, Light, Light loops back to LightAttack1 from its start.
                    lastAnimation = "LightAttack1";
                    if (player != null) player.RotateTowardTarget();
                    animator.Play("LightAttack1", -1, 0);
                } else
                {
                    if (attackList[1] == AttackType.Heavy)
                    {
                        StartCoroutine(AudioManager.instance.PlayWhistlePunkClip());
                        lastAnimation = "Throw";
                        if (player != null) player.RotateTowardTarget();
                        GameObject throwHelper = Instantiate(GameManager.instance.throwHelper, transform.position, transform.rotation);
                        // GetComponentInParent checks the object itself first, so this parents the
                        // new helper to the attacker; this helper is not added to helpers.
                        throwHelper.GetComponentInParent<Transform>().parent = transform;
                        StatsManager.instance.RangedPerformed();
                        animator.Play("Throw");
                    }
                }
            }
        }
    }

    public void HeavyAttack()
    {
        StartCoroutine(AudioManager.instance.PlayWhoosh(0.4f));

        AddAttackToList(AttackType.Heavy);

        if (attackList.Count == 1)
        {
            animator.Play("HeavyAttack", -1, 0);
            lastAnimation = "HeavyAttack";
        } else if (attackList.Count == 2)
        {
            if (attackList[0] == AttackType.Light)
            {
                animator.Play("HeavyAttack");
                lastAnimation = "HeavyAttack";
            } 
        } else if (attackList.Count == 3)
        {
            if (attackList[0] == AttackType.Light)
            {
                if (attackList[1] == AttackType.Light)
                {
                    lastAnimation = "RadialAttack";
                    if (player != null) player.RotateTowardTarget();

                    animator.Play("RadialAttack");
                    // The radial helper spawns 0.75 units behind the attacker, turned to face
                    // backwards, and is kept in helpers.
                    GameObject helperObject = Instantiate(GameManager.instance.radialHelper, transform.position - (transform.forward * 0.75f), transform.rotation);
                    helperObject.transform.Rotate(0f, 180f, 0f);

                    helperObject.GetComponentInParent<Transform>().parent = transform;
                    helpers.Add(helperObject.GetComponentInChildren<HelperScript>());
                    StartCoroutine(AudioManager.instance.PlayTimberBeastClip());
                    StatsManager.instance.RadialPerformed();
                } else
                {
                    if (attackList[1] == AttackType.Heavy)
                    {
                        if (GameManager.instance.player != null) GameManager.instance.player.playerAudio.Stop(); // cancel walking sound for execute

                        lastAnimation = "ExecuteAttack";
                        if (player != null) player.RotateTowardTarget();

                        animator.Play("ExecuteAttack");
                        // Two helpers spawn 1.5 units forward and 1.5 units to each side, each
                        // turned 30 degrees toward the centre line.
                        GameObject right = Instantiate(GameManager.instance.executeHelper, transform.position + (transform.right * 1.5f) + (transform.forward * 1.5f), transform.rotation);
                        right.gameObject.transform.Rotate(0f, -30f, 0f);
                        right.GetComponentInParent<Transform>().parent = transform;

                        GameObject left = Instantiate(GameManager.instance.executeHelper, transform.position - (transform.right * 1.5f) + (transform.forward * 1.5f), transform.rotation);
                        left.gameObject.transform.Rotate(0f, 30f, 0f);
                        left.GetComponentInParent<Transform>().parent = transform;

                        helpers.Add(right.GetComponentInChildren<HelperScript>());
                        helpers.Add(left.GetComponentInChildren<HelperScript>());
                        StartCoroutine(AudioManager.instance.PlayFoolKillerClip());
                        StatsManager.instance.ExecutePerformed();
                    }
                }
            }
        }
    }

    public void AxeThrow()
    {
    }

    void AddAttackToList(AttackType attackType)
    {
        // clear the list if the last attack was longer than maxDelay ago, or if the list is already 3 long
        if (attackList.Count == 3 || timeOfLastAttack + maxDelay <= Time.time)
        {
            // Example with maxDelay 0.5 and timeOfLastAttack 10: a press at 10.4 continues the
            // chain, and a press at 10.5 restarts it.
            attackList.Clear();
        }

        // A chain holding only a heavy is dropped, so a heavy never opens a combo; Heavy then
        // Light plays LightAttack1 as a new chain.
        if (attackList.Count == 1)
        {
            if (attackList[0] == AttackType.Heavy)
            {
                attackList.Clear();
            }
        }

        attackList.Add(attackType);
    }

    public void AttackSwingHitCheck(float maxAngle, int damage)
    {
        // Takes non-trigger colliders carrying an EnemyBaseScript and measures the angle to each
        // collider's own position; maxAngle counts from forward to either side.
        Collider[] cols = Physics.OverlapSphere(transform.position, attackRange);

        for (int i = 0; i < cols.Length; i++)
        {
            if (!cols[i].isTrigger)
            {
                Vector3 toTarget = cols[i].transform.position - transform.position;
                EnemyBaseScript enemy = cols[i].gameObject.GetComponent<EnemyBaseScript>();
                if (enemy != null && Vector3.Angle(transform.forward, toTarget) <= maxAngle)
                {
                    enemy.TakeDamage(damage);
                }
            }

        }
    }

    public void LightAttackHitCheck()
    {
        // Each weak point within attackRange counts, with the angle measured to its enemy's
        // reference point against lightAttackMaxAngle. Shake, pause and the power-up clone repeat
        // for every one hit.
        Collider[] cols = Physics.OverlapSphere(transform.position, attackRange);

        for (int i = 0; i < cols.Length; i++)
        {
            WeakPoint weakPoint = cols[i].gameObject.GetComponent<WeakPoint>();
            if (weakPoint != null && weakPoint.enemy != null)
            {
                if (Vector3.Angle(transform.forward, weakPoint.enemy.GetReferencePoint() - transform.position) <= lightAttackMaxAngle)
                {
                    weakPoint.enemy.TakeDamage(lightAttackDamage);
                    if (!isClone)
                    {
                        GameManager.instance.ScreenShake(lightAttackCamShakeDuration, lightAttackCamShakeIntensity);
                        GameManager.instance.MicroPause(lightAttackMicroPauseDuration);
                        if (powerUp)
                        {
                            SpawnBasicClone();
                        }
                    }
                }
            }
        }
    }

    public void HeavyAttackHitCheck()
    {
        // heavy attack hits three raycasts (forward, to the right, and to the left) that have a max distance of the player's attackRange
        Ray[] rays = new Ray[3];
        rays[0] = new Ray(transform.position, transform.forward);
        // transform.right is a unit vector, so the side rays run parallel, one unit to either
        // side.
        rays[1] = new Ray(transform.position + transform.right, transform.forward);
        rays[2] = new Ray(transform.position - transform.right, transform.forward);

        RaycastHit hit;

        // Only colliders on layer 11 are tested.
        int layerMask = 1 << 11;

        for (int i = 0; i < 3; i++)
        {
            if (Physics.Raycast(rays[i], out hit, attackRange, layerMask))
            {
                WeakPoint weakPoint = hit.collider.gameObject.GetComponent<WeakPoint>();

                if (weakPoint != null && weakPoint.enemy != null)
                {
                    weakPoint.enemy.TakeDamage(heavyAttackDamage);
                    if (!isClone)
                    {
                        GameManager.instance.ScreenShake(heavyAttackCamShakeDuration, heavyAttackCamShakeIntensity);
                        GameManager.instance.MicroPause(heavyAttackMicroPauseDuration);
                        if (powerUp)
                        {
                            SpawnBasicClone();
                        }
                    }

                    // Stops at the first weak point damaged, so one call hurts at most one enemy.
                    // A ray that hits a collider without a usable weak point falls through to the
                    // next ray.
                    return;
                }
            }
        }
    }

    public void RadialAttackHitCheck()
    {
        // Helpers are detached before the hit so they no longer follow the attacker.
        UnparentHelpers();

        Collider[] cols = Physics.OverlapSphere(transform.position, radialAttackRange);

        for (int i = 0; i < cols.Length; i++)
        {
            // Unlike the swing check, this takes only trigger colliders, within radialAttackRange.
            if (cols[i].isTrigger)
            {
                WeakPoint weakPoint = cols[i].gameObject.GetComponent<WeakPoint>();
                if (weakPoint != null && weakPoint.enemy != null)
                {
                    weakPoint.enemy.TakeDamage(radialAttackDamage);
                    if (!isClone)
                    {
                        GameManager.instance.ScreenShake(radialAttackCamShakeDuration, radialAttackCamShakeIntensity);
                        GameManager.instance.MicroPause(radialAttackMicroPauseDuration);
                        // ActivateHelpers runs once for each weak point hit.
                        ActivateHelpers();
                    }
                }
            }
        }
    }

    public void ExecuteAttackHitCheck()
    {
        // Detaches the helpers and spawns the execute particle; no damage is dealt here.
        UnparentHelpers();
        Instantiate(GameManager.instance.executeParticle, transform.position, transform.rotation);
    }

    public void ExecuteSuccess()
    {
        // Called by ExecuteAttackObject for each weak point it touches, with no clone check.
        GameManager.instance.ScreenShake(executeAttackCamShakeDuration, executeAttackCamShakeIntensity);
        GameManager.instance.MicroPause(executeAttackMicroPauseDuration);
        ActivateHelpers();
    }

    public void EndAttack()
    {
        // The maxDelay window in AddAttackToList counts from this moment.
        timeOfLastAttack = Time.time;
    }

    public List<AttackType> GetAttackList()
    {
        // Returns the live list, not a copy, so a caller's changes alter the chain.
        return attackList;
    }

    public float GetTimeOfLastAttack()
    {
        return timeOfLastAttack;
    }

    public void SetAttackList(List<AttackType> newList)
    {
        // Replaces the chain with the given list object; CloneController uses this to prime its
        // attack count.
        attackList = newList;
    }

    public void SetTimeOfLastAttack(float newTime)
    {
        timeOfLastAttack = newTime;
    }

    public bool AttackListIsEmpty()
    {
        if (attackList.Count == 0)
        {
            return true;
        }
        return false;
    }

    void ActivateHelpers()
    {
        for (int i = 0; i < helpers.Count; i++)
        {
            if (helpers[i] == null)
            {
                helpers.RemoveAt(i);
                i--;
            } else
            {
                helpers[i].SetWillSpawn();
            }
        }
    }

    public void StartTrailRender()
    {
        // The trail stays a child of trailRendererParent until StopTrailRender detaches it.
        GameObject trail = Instantiate(axeTrail, trailRendererParent.transform.position, transform.rotation);
        trail.transform.SetParent(trailRendererParent);
    }

    public void StopTrailRender()
    {
        TrailRenderer trailRenderer = GetComponentInChildren<TrailRenderer>();

        if (trailRenderer != null)
        {
            // Detaching leaves the trail in place instead of following the weapon, and a time of
            // 100 keeps its points for 100 seconds.
            trailRenderer.time = 100;
            trailRendererParent.DetachChildren();
        }
    }

    public void SpawnBasicClone()
    {
        Instantiate(GameManager.instance.cloneNoCombo, transform.position, transform.rotation);
    }

    public void PowerUp()
    {
        powerUp = true;
    }

    public void EndPowerUp()
    {
        powerUp = false;
    }

    public void UnparentHelpers()
    {
        // Detaches each helper's parent object, the spawned root, from the attacker; entries are
        // assumed live, as Update prunes destroyed ones.
        foreach (HelperScript helper in helpers)
        {
            helper.transform.parent.transform.parent = null;
        }
    }
}
