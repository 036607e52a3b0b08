/*
 * Deals contact damage to any PlayerController_v2 whose collider enters this trigger. With an
 * EnemyBaseScript on a parent, every entry deals that enemy's damage value. With no such parent it
 * acts as a fire hazard: it deals fireDamage once, then waits until a player leaves before it can
 * hit again.
 */
using UnityEngine;

public class DamagePoint : MonoBehaviour
{
    EnemyBaseScript enemy;
    bool inFire;
    public int fireDamage = 1;
    
    // Start is called before the first frame update
    void Start()
    {
        enemy = GetComponentInParent<EnemyBaseScript>();
        inFire = false;
    }

    private void OnTriggerEnter(Collider col)
    {
        PlayerController_v2 target = col.gameObject.GetComponent<PlayerController_v2>();
        if (target != null)
        {
            if (enemy != null)
            {
                target.TakeDamage(enemy.damage, enemy.gameObject);
            }
            else
            {
                // inFire is one flag for all players, so while one player stands inside, a second
                // player entering takes no fire damage.
                if (!inFire)
                {
                    inFire = true;
                    target.TakeDamage(fireDamage, this.gameObject);
                }
            }
            
        }
    }

    private void OnTriggerExit(Collider col)
    {  
        PlayerController_v2 target = col.gameObject.GetComponent<PlayerController_v2>();
        if (target != null)
        {
            if (enemy == null)
            {
                inFire = false;
            }
            
        }
    }
}
