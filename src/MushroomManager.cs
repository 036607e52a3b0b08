/*
 * Counts the mushroom pickups in the scene at Start and adds that count to the persistent total in
 * StatsManager. When currentMushrooms reaches the count, it sets the flag for currentLevel and
 * destroys itself.
 */
using UnityEngine;

public class MushroomManager : MonoBehaviour {

	public enum Levels { Tutorial, MainLevel, FinalLevel };

	public static MushroomManager instance;
	int levelMushroomsCount;
	public int currentMushrooms;
	public Levels currentLevel;
	// Use this for initialization
	void Start () {
		instance = this;
		levelMushroomsCount = FindObjectsOfType<MushroomPickupScript> ().Length;
		StatsManager.instance.totalMushrooms += levelMushroomsCount;
		currentMushrooms = 0;
		Debug.Log (levelMushroomsCount);
	}

	// Update is called once per frame
	void Update () {
		// Only an exact match triggers this; with no pickups in the scene, both values are 0 and
		// it fires on the first frame.
		if (currentMushrooms == levelMushroomsCount) {
			switch (currentLevel) {
			case Levels.Tutorial:
				StatsManager.instance.collectedTutorialMushrooms = true;
				// Destroying the manager makes the flag get set only once.
				Destroy (this.gameObject);
				break;
			case Levels.MainLevel:
				StatsManager.instance.collectedMainMushrooms = true;
				Destroy (this.gameObject);
				break;
			case Levels.FinalLevel:
				StatsManager.instance.collectedFinalMushrooms = true;
				Destroy (this.gameObject);
				break;
			default:
				break;
			}
		}
	}
}
