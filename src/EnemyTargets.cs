using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the TargetPoint children, hands each enemy the nearest unclaimed one and keeps its own
/// world rotation fixed.
/// </summary>
public class EnemyTargets : MonoBehaviour 
{
	private List<TargetPoint> targets;
	private List<EnemyBaseScript> enemies;

	private void Start () 
	{
		targets = new List<TargetPoint>(GetComponentsInChildren<TargetPoint>());
		enemies = new List<EnemyBaseScript> (targets.Count);
		for (int i = 0; i < enemies.Capacity; i++)
			enemies.Add (null);
	}

	private void Update () 
	{
		// Resetting the rotation every frame keeps the target points at fixed world offsets
		// however the parent turns.
		transform.rotation = Quaternion.identity;
	}

    /// <summary>
    /// Scans points whose enemy is null and keeps the one nearest the asking enemy. Example: free
    /// points 3 and 7 units away give the first. Returns null when none is free.
    /// </summary>
    public TargetPoint GetClosestAvailableTarget(EnemyBaseScript enemy)
    {
        int closestTarget = -1;
        for (int i = 0; i < targets.Capacity; ++i)
        {
            {
                if (targets[i].enemy == null)
                {
                    if (closestTarget == -1)
                    {
                        closestTarget = i;
                    }
                    else
                    {
                        if (Vector3.Distance(enemy.transform.position, targets[closestTarget].transform.position) > Vector3.Distance(targets[i].transform.position, enemy.transform.position))
                            closestTarget = i;
                    }
                }
            }
        }
        if (closestTarget >= 0)
            return targets[closestTarget];
        else
            return null;
    }
}
