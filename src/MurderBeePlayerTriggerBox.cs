/*
 * Keeps the linked MurderBeeUnlockScript's playerInBox flag true while the GameManager's player
 * stays in this trigger, and false after it leaves.
 */
using UnityEngine;

public class MurderBeePlayerTriggerBox : MonoBehaviour {

    public MurderBeeUnlockScript murderBeeBox;

    public void OnTriggerStay(Collider col)
    {
        if (col.gameObject == GameManager.instance.player.gameObject)
        {
            murderBeeBox.playerInBox = true;
        }
    }

    public void OnTriggerExit(Collider col)
    {
        if (col.gameObject == GameManager.instance.player.gameObject)
        {
            murderBeeBox.playerInBox = false;
        }
    }
}
