/*
 * Unlocks murderBeeHead when a projectile enters this trigger while the player is in the linked
 * box, murderBee is set and the head is still locked.
 */
using UnityEngine;

public class MurderBeeUnlockScript : MonoBehaviour {

    bool triggered = false;
    public bool playerInBox;
    public GameObject murderBee;

    void Start()
    {
        playerInBox = false;
    }

    public void OnTriggerEnter(Collider col)
    {
        if (col.GetComponent<ProjectileObjectScript>() != null)
        {
            if (playerInBox && murderBee != null && StatsManager.instance.murderBeeHead.isLocked == true)
            {
                StatsManager.instance.murderBeeHead.Unlock();
            }
        }
    }
}
