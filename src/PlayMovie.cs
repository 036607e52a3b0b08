/*
 * Loops and starts the movie texture on this object's renderer material.
 */
using UnityEngine;

public class PlayMovie : MonoBehaviour {

	public MovieTexture myMovie;

	// Use this for initialization
	void Start () {
		((MovieTexture)GetComponent<Renderer>().material.mainTexture).loop = true;
		((MovieTexture)GetComponent<Renderer>().material.mainTexture).Play();
	}
}
