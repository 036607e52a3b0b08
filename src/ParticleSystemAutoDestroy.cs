using UnityEngine;

public class ParticleSystemAutoDestroy : MonoBehaviour 
{
	private ParticleSystem particle;
	// Use this for initialization
	private void Start () 
	{
		particle = GetComponent<ParticleSystem> ();
	}
	
	// Update is called once per frame
	private void Update () 
	{
		// Checked only once a ParticleSystem exists; the object is removed after its last particle
		// dies.
		if (particle && !particle.IsAlive ())
			Destroy (gameObject);
	}
}
