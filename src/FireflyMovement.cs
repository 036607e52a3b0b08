/*
 * Makes an object hover around where it started, with a sine swing on x and Perlin noise for
 * height.
 */
using UnityEngine;

public class FireflyMovement : MonoBehaviour {

    private Vector3 startPosition;
    private float flyHeight;
    private float flyXPos;

    private float randomFloat;
    private float heightScale = 1.0f; 
    private float xScale = 1.0f;


	// Use this for initialization
	void Start() {
        startPosition = transform.position;
        // A random phase for each instance keeps copies from moving in step.
        randomFloat = Random.Range(0.0f, 5.0f);
	}
	
	// Update is called once per frame
	void Update() {
        flyHeight = heightScale * Mathf.PerlinNoise((Time.time + randomFloat) * xScale, 0.0f);
        // The x offset stays between -1 and +1 units.
        transform.position = startPosition + new Vector3(Mathf.Sin(Time.time + randomFloat), flyHeight, 0.0f);
	}
}
