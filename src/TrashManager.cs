using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tracks the debris in the current level so it can all be faded out at once.
/// </summary>
public class TrashManager : MonoBehaviour {

	public static TrashManager instance;
	internal List <Trash> levelTrash;

	void Awake () {
		instance = this;
		// Created in Awake, so Trash that starts before this manager still finds the list.
		levelTrash = new List<Trash> ();
	}

	// Use this for initialization
	void Start () {
	}
		
	public void AddTrash (Trash trash) {
		levelTrash.Add (trash);
	}

	public void RemoveTrash (Trash trash) {
		levelTrash.Remove (trash);
	}

	/// <summary>
	/// Each piece fades on its own coroutine. It leaves the list straight away, so a second call
	/// will not fade it again.
	/// </summary>
	public void ClearAllTrash () {
		while (levelTrash.Count > 0) {
			StartCoroutine (levelTrash[0].FadeTrash ());
			levelTrash.RemoveAt (0);
		}

	}
}
