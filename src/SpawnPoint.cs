/*
 * Marks where SpawnTrigger spawns enemyType, using this transform's position and rotation.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour {
    public GameObject enemyType;
}
