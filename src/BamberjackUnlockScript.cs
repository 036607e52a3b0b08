/*
 * Unlocks the bamberJackHead equipment once, when a projectile enters this trigger while any
 * DeerScript exists.
 */
using UnityEngine;

public class BamberjackUnlockScript : MonoBehaviour {

    bool triggered = false;

    public void OnTriggerEnter(Collider col)
    {
        if (!triggered)
        {
            if (col.GetComponent<ProjectileObjectScript>() != null)
            {
                if (FindObjectsOfType<DeerScript>().Length > 0)
                {
                    // Latched first, so later projectiles skip the unlock.
                    triggered = true;
                    StatsManager.instance.UnlockEquipment(StatsManager.instance.bamberJackHead);
                }
            }
        }
    }
}
