using UnityEngine;

/// <summary>
/// Detaches from the parent at start so the object keeps its own world position from then on.
/// </summary>
public class Unparent : MonoBehaviour {

	// Use this for initialization
	void Start () {
		transform.SetParent(null);
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
