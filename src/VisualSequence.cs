/*
 * Collection component backed by a Sequence, which is created before the base Awake fills it.
 */
using Tween;
using UnityEngine;

public class VisualSequence : VisualPlayableCollection
{
    public override void Awake()
    {
        this._PlayableCollection = new Sequence();
        base.Awake();
    }
}
