using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns one enemy per SpawnPoint at first player entry and keeps them so they can be removed on
/// reload.
/// </summary>
public class SpawnTrigger : MonoBehaviour {
    public SpawnPoint[] spawnPoints; //spawn points
    internal bool hasSpawned; //has enemies spawned?
    public List<GameObject> spawnedEnemies; //keep track of all enemies spawned in case they need to be reset

    // Use this for initialization
	public void Start () {
        hasSpawned = false;
        spawnedEnemies = new List<GameObject>();
	}
	
    //detect if player ran into spawntrigger
    public void OnTriggerEnter(Collider col) {
        if (col.GetComponent<PlayerController_v2>() != null && !hasSpawned) {
            hasSpawned = true;

            foreach(SpawnPoint spawn in spawnPoints) {
                GameObject enemy = Instantiate(spawn.enemyType, spawn.transform.position, spawn.transform.rotation);
                spawnedEnemies.Add(enemy);
            }
        }
    }

    public void ReloadSpawnTrigger() {
        Debug.Log("Resetting spawn trigger");

        // Count is read before the null test, so a null list throws here.
        if (spawnedEnemies.Count != 0 && spawnedEnemies != null) {
            for (int i = 0; i < spawnedEnemies.Count; i++) {
                if (spawnedEnemies[i] != null) {
                    Debug.Log("Destroyed an enemy");
                    Destroy(spawnedEnemies[i]);
                }
            }

            // Re-arms only when something spawned; an empty list leaves hasSpawned as is.
            hasSpawned = false;
            spawnedEnemies.Clear();
        }
    }
}
