using UnityEngine;
using System.Collections.Generic;

public class CloneManager : MonoBehaviour { 
	public static CloneManager instance;

	/// <summary>
	/// May hold entries for clones that were destroyed; GetNearestClone prunes them while it
	/// searches.
	/// </summary>
	internal List<CloneController> clones;

	// Use this for initialization
	void Start () {
		instance = this;
		clones = new List<CloneController> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void AddClone (CloneController newClone) {
		clones.Add (newClone);
	}
		
	/// <summary>
	/// Returns null when there are no clones. Entries that have been destroyed are removed as the
	/// list is walked.
	/// </summary>
	public CloneController GetNearestClone (Vector3 position) {
		if (clones.Count <= 0) {
			return null;
		} else {
			CloneController nearestClone = null;
			for (int i = 0; i < clones.Count; i++) {
				if (clones [i] == null) {
					clones.RemoveAt (i); 
					// Steps back so the element that shifted into the removed slot is not skipped.
					i--;
				} else if (nearestClone == null || Vector3.Distance (position, nearestClone.transform.position) > Vector3.Distance (position, clones [i].transform.position)) {
					nearestClone = clones [i];
				}
			}
			return nearestClone;
		}
	}

	public void Remove (CloneController clone) {
		clones.Remove (clone);
	}

	public void Dodge () {
		foreach (CloneController clone in clones) {
			clone.Dodge ();
		}
	}

	/// <summary>
	/// Always removes index 0 and steps back, so the loop ends once the list is empty. An entry
	/// for a clone already destroyed is only removed.
	/// </summary>
	public void ClearAllClones () {
		CloneController clone;
		for (int i = 0; i < clones.Count; i++) {
			clone = clones [i];
			clones.RemoveAt (i);
			if (clone != null)
				Destroy (clone.gameObject);
			i--;
		}
	}

}
