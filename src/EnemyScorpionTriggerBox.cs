/*
 * Keeps a list of player controllers inside this trigger. Each frame, entries for destroyed
 * players are dropped, but only while the object still has a parent. A player entering with
 * several colliders is added once per collider.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyScorpionTriggerBox : MonoBehaviour 
{
	public List<PlayerController_v2> grabTargets;

	public void Start()
	{
		StartCoroutine(CheckTargets());
	}

	public void OnTriggerEnter( Collider col )
	{
		PlayerController_v2 newTarget = col.GetComponent<PlayerController_v2>();
		if(newTarget != null)
		{
			grabTargets.Add(newTarget);
		}
	}
	public void OnTriggerExit( Collider col )
	{	
		PlayerController_v2 oldTarget = col.GetComponent<PlayerController_v2>();
		if(oldTarget != null)
		{
			grabTargets.Remove(oldTarget);
		}
	}

	IEnumerator CheckTargets()
	{
		while( transform.parent != null )
		{
			for( int i = 0; i < grabTargets.Count; ++i )
			{
				if( grabTargets[i] == null)
				{
					grabTargets.RemoveAt(i);
					--i;
				}
			}
			yield return null;
		}
	}
}
