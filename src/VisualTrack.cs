/*
 * Supplies a Tween.Track as the playable collection before base Awake runs.
 */
using Tween.Timeline;
using UnityEngine;

public class VisualTrack : VisualPlayableCollection
{
	public override void Awake ()
	{
		this._PlayableCollection =  new Tween.Track();
		base.Awake ();
	}


}
