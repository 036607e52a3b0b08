/*
 * Passes any damage it receives to the EnemyBaseScript found among its parents at Start.
 */
using UnityEngine;

public class WeakPoint : MonoBehaviour 
{
	internal EnemyBaseScript enemy;
	// Use this for initialization
	public void Start () 
	{
		enemy = GetComponentInParent<EnemyBaseScript> ();	
	}
	
	public void TakeDamage (int damage) 
	{
		enemy.TakeDamage (damage);
	}
}
