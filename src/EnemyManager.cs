/*
 * Holds a scene-wide list of live enemies behind a static instance set in Awake; enemies add and
 * remove themselves, and callers ask for the nearest one or destroy them all.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour 
{
	public static EnemyManager instance;
	
	internal List<EnemyBaseScript> levelEnemies;

	void Awake()
	{
		instance = this;
		levelEnemies = new List<EnemyBaseScript>();
	}

	/// <summary>
	/// Linear scan by distance that returns null when the list is empty.
	/// </summary>
	public EnemyBaseScript GetNearestEnemy(Vector3 position)
	{
		if(levelEnemies.Count > 0)
		{
			EnemyBaseScript nearest = levelEnemies[0];
			for (int i = 1; i < levelEnemies.Count; i++) 
			{
				if(Vector3.Distance(position, nearest.transform.position) > Vector3.Distance(position, levelEnemies[i].transform.position))
				{
					nearest = levelEnemies[i];
				}
			}
			return nearest;
		}

		return null;
	}

	public void AddEnemy(EnemyBaseScript newEnemy)
	{
		levelEnemies.Add(newEnemy);
	}

	public void RemoveEnemy(EnemyBaseScript enemy)
	{
		levelEnemies.Remove(enemy);
	}

	public void ClearAllEnemies()
	{
		for (int i = 0; i < levelEnemies.Count; i++) 
		{
			EnemyBaseScript enemy = levelEnemies[i];
			levelEnemies.RemoveAt(i);
			Destroy(enemy.gameObject);
			// Steps back so the element that shifted into slot i is not skipped.
			i--;
		}
	}
}
