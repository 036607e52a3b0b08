using UnityEngine;

/// <summary>
/// Hidden at start when the scene has a WaveSpawner, so the panel fades in only during enemy waves.
/// </summary>
public class DashPanelScript : MonoBehaviour {

	void Start()
	{
		// When the enemy area triggers we show a fade panel
		// So if there isn't an enemy wave, don't fade panel out
		if (FindObjectOfType<WaveSpawner>() != null)
			gameObject.SetActive(false);
	}
}
