/*
 * Removes this object once the area within 70 units holds the player and no enemy, checked again
 * after three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireWallScript : MonoBehaviour {

    bool enemiesDead;
    bool playerInArea;

    void Update()
    {
        // Flags reset every frame to reflect only the current overlap.
        enemiesDead = true;
        playerInArea = false;
        Collider[] cols = Physics.OverlapSphere(transform.position, 70);
        foreach (Collider col in cols)
        {
            if (col.GetComponent<EnemyBaseScript>() != null)
            {
                enemiesDead = false;
            }
            if (col.GetComponent<PlayerController_v2>() != null)
            {
                playerInArea = true;
            }
        }
        if (enemiesDead && playerInArea)
        {
            StartCoroutine(ClearedLevel());
        }
    }

    public IEnumerator ClearedLevel()
    {
        yield return new WaitForSeconds(3);
        // Reads the flags as Update last set them, not as they were when the wait began.
        if (enemiesDead && playerInArea)
        {
            Destroy(gameObject);
        }
        
    }
}
