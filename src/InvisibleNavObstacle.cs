using UnityEngine;

public class InvisibleNavObstacle : MonoBehaviour {

    /// <summary>
    /// Runs before any Start, so the obstacle never shows, even for one frame.
    /// </summary>
    void Awake() {
        // Hide the Nav Mesh Obstacle object at the very start of the game
        gameObject.SetActive(false);
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
