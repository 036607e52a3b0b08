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
	}

	// Use this for initialization
	void Start () {
		// Created in Start, so AddTrash calls made from other objects' Awake would hit a null
		// list.
		levelTrash = new List<Trash> ();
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
