/*
 * Persistent store of play statistics and unlockable equipment. Other scripts report kills,
 * combos, clones and mushrooms through its methods, and those calls bump counters. Each frame it
 * checks the three per-level mushroom flags that MushroomManager sets, and unlocks the mushroom
 * head once all three are true. HamHandTimer unlocks the ham hand if the player stays still for 20
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class StatsManager : MonoBehaviour {
	public static StatsManager instance;
	// Number of types of enemies killed
	public int enemiesKilled, lightningbugsKilled, beesKilled, 
	hivesKilled, beetlesKilled, spidersKilled, scorpionsKilled, 
	mosquitosKilled, combosPerformed, executesPerformed, 
	radialPerformed, rangedPerformed, wavesSurvived, 
	clonesSummoned, clonesMurdered, mushroomsCollected, totalMushrooms;

	[Header ("Mushroom Stats")]
	public bool collectedTutorialMushrooms, 
		collectedMainMushrooms, 
		collectedFinalMushrooms;

    [Header("Heads")]
    public Equipment bamberJackHead;
    public Equipment murderBeeHead;
    public Equipment radicallyInclinedHead;
    public Equipment druggyShroomHead;
    public Equipment headInAJarHead;

    public Equipment spiderHead;
    public Equipment scorpionHead;
    public Equipment mosquitoHead;

    [Header("Hands")]
    public Equipment hamHand;
    public Equipment radicallyInclinedHand;
    public Equipment handInAJarHand;
    public Equipment iceBoxHand;
    public Equipment cookedChackingHand;

    public Equipment lightningBugHand;
    public Equipment chackinHand;

    internal Equipment currentlyEquippedHead;
    internal Equipment currentlyEquippedHand;

    void Start () {
        // Only the first StatsManager becomes the persisted instance; a later copy still runs this
        // Start and its own Update.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }

        // These flags start false on every StatsManager that starts, including copies.
        collectedTutorialMushrooms = false;
        collectedMainMushrooms = false;
        collectedFinalMushrooms = false;
    }

	void Update () {
        CheckMushrooms();
    }

    public void UnlockEquipment (Equipment unlockThis){
        unlockThis.Unlock();
    }

    public void EnemyKilled(EnemyBaseScript enemy)
    {
        // The checks are independent, so an enemy carrying several of these components counts
        // toward each matching counter, while enemiesKilled rises exactly once per call.
        if (enemy.GetComponent<EnemyMiniBeeScript>() != null)
        {
            lightningbugsKilled++;
        }
        if (enemy.GetComponent<EnemyBeeScript>() != null)
        {
            beesKilled++;
        }
        if (enemy.GetComponent<EnemyHiveScript>() != null)
        {
            hivesKilled++;
        }
        if (enemy.GetComponent<EnemyBeetleScript>() != null)
        {
            beetlesKilled++;
        }
        if (enemy.GetComponent<EnemySpiderScript>() != null)
        {
            spidersKilled++;
        }
        if (enemy.GetComponent<EnemyScorpionScript>() != null)
        {
            scorpionsKilled++;
        }
        if (enemy.GetComponent<EnemyMosquitoScript>() != null)
        {
            mosquitosKilled++;
        }

        enemiesKilled++;
    }

    public void ExecutePerformed()
    {
        // Every combo kind also raises the shared combosPerformed total; RadialPerformed and
        // RangedPerformed follow the same pattern.
        executesPerformed++;
        combosPerformed++;
    }
    public void RadialPerformed()
    {
        radialPerformed++;
        combosPerformed++;
    }
    public void RangedPerformed()
    {
        rangedPerformed++;
        combosPerformed++;
    }
    public void CloneMurder()
    {
        clonesMurdered++;
    }
    public void CloneSummoned()
    {
        clonesSummoned++;
    }
	public void OnDestroy () {
	
	}

	public void MushroomCollected () {
		mushroomsCollected++;
	}

	public void CheckMushrooms () {
		// Checking isLocked avoids calling Unlock again each frame once the head reports unlocked.
		if (collectedTutorialMushrooms && collectedMainMushrooms && collectedFinalMushrooms && druggyShroomHead.isLocked) {
			druggyShroomHead.Unlock ();
		}
	}

    public IEnumerator HamHandTimer ()
    {
        float timer = Time.time;
        bool moved = false;
        // Polls each frame for 20 seconds from the call; a player speed of 0.1 or more ends the
        // wait early without unlocking.
        while (timer + 20f > Time.time)
        {
            if (GameManager.instance.player.GetComponent<Rigidbody>().velocity.magnitude >= 0.1f)
            {
                moved = true;
                break;
            }
            yield return null;
        }
        if (!moved)
        {
            // Unlocks through the static instance rather than this object.
            instance.UnlockEquipment(hamHand);
        }
        yield return null;
    }

    public void ResetStats ()
    {
        // Resets only the counters; the mushroom flags and equipment state are left untouched.
        enemiesKilled = 0;
        lightningbugsKilled = 0;
        beesKilled = 0;
        hivesKilled = 0;
        beetlesKilled = 0;
        spidersKilled = 0;
        scorpionsKilled = 0;
        mosquitosKilled = 0;
        combosPerformed = 0;
        executesPerformed = 0;
        radialPerformed = 0;
        rangedPerformed = 0;
        wavesSurvived = 0;
        clonesSummoned = 0;
        clonesMurdered = 0;
        mushroomsCollected = 0;
        totalMushrooms = 0;
    }
}
