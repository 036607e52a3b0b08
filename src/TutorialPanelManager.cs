using UnityEngine;

/// <summary>
/// Hides listed panels at start; a null entry throws.
/// </summary>
public class TutorialPanelManager : MonoBehaviour {
    public GameObject[] deactivatedPanels;

	// Use this for initialization
	void Start ()
    {
        if(deactivatedPanels.Length > 0) {
            foreach(GameObject g in deactivatedPanels) {
                g.SetActive(false);
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
