using UnityEngine;

/// <summary>
/// Plays every child particle system at once when J is pressed.
/// </summary>
public class ZalriroParticleTest : MonoBehaviour {
	ParticleSystem[] particles;
	// Use this for initialization
	void Start () {
		// Children are collected once here; systems added later are not played.
		particles = GetComponentsInChildren<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.J))
		{
			for(int i=0; i<particles.Length; i++)
			{
				particles[i].Play();
			}
		}
	}
}
