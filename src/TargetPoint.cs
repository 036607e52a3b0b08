using UnityEngine;

/// <summary>
/// Holds the enemy currently bound to this point; null means the point is free.
/// </summary>
public class TargetPoint : MonoBehaviour {
    internal EnemyBaseScript enemy;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetTarget(EnemyBaseScript newEnemy) {
        enemy = newEnemy;
    }

    public void ReleaseTarget() {
        enemy = null;
    }
}
