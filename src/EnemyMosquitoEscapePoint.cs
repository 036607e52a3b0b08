using UnityEngine;

/// <summary>
/// A marker component: mosquitoes with no goal set run to the nearest object that carries it.
/// </summary>
public class EnemyMosquitoEscapePoint : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
