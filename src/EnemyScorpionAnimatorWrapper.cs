using UnityEngine;

/// <summary>
/// Sits beside the Animator so that animation events can call into the parent scorpion.
/// </summary>
public class EnemyScorpionAnimatorWrapper : MonoBehaviour 
{
	EnemyScorpionScript scorpion;
	
	// Use this for initialization
	void Start () 
	{
		scorpion = GetComponentInParent<EnemyScorpionScript>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void BeginGrab()
	{
		scorpion.BeginGrab();
	}

	public void EndGrab()
	{
		scorpion.EndGrab();
	}
	
	/// <summary>
	/// The name is spelled this way, and animation events look it up by name.
	/// </summary>
	public void GroundPount()
	{
		scorpion.GroundPound();
	}
}
