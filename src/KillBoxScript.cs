/*
 * Deals 2000 damage to the player on contact, passing along this box's object.
 */
using UnityEngine;

public class KillBoxScript : MonoBehaviour
{
    void OnTriggerEnter(Collider col) { //kill player if they enter
        if (col.gameObject == GameManager.instance.player.gameObject) {
            GameManager.instance.player.TakeDamage(2000, this.gameObject);
        }
    }
}
