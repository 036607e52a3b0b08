using UnityEngine;
using System.Collections.Generic;

public class FirePitScript : MonoBehaviour 
{
	private List<PlayerController_v2> damageList;

	public float lifetime = 5;
	public float damageFrequency = 0.5f;
	public int damage = 2;

	// Use this for initialization
	private void Start () 
	{
		GetComponent<AudioSource> ().Play ();
		damageList = new List<PlayerController_v2>();
		// Damage ticks start at once and repeat every damageFrequency seconds until the pit is
		// destroyed after lifetime.
		InvokeRepeating("DamageList", 0, damageFrequency);
		Destroy (gameObject, lifetime);
	}
	
	// Update is called once per frame
	private void Update () 
	{
		
	}

	public void OnTriggerEnter( Collider col )
	{
		PlayerController_v2 newTarget = col.GetComponent<PlayerController_v2>();
		if(newTarget != null)
		{
			damageList.Add(newTarget);
		}
	}
	public void OnTriggerExit( Collider col )
	{	
		PlayerController_v2 oldTarget = col.GetComponent<PlayerController_v2>();
		if(oldTarget != null)
		{
			damageList.Remove(oldTarget);
		}
	}

	public void DamageList()
	{
		for( int i = 0; i < damageList.Count; ++i )
		{
			if( damageList[i] == null )
			{
				// Steps back so the entry that shifted into the removed slot is not skipped.
				damageList.RemoveAt(i);
				--i;
				continue;
			}
			damageList[i].TakeDamage( damage, gameObject );
		}
	}
}
