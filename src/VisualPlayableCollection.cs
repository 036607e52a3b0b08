/*
 * Presents an array of VisualPlayable components as an IPlayableCollection by filling a wrapped
 * collection with them and forwarding every query and move to it.
 */
using System.Collections.Generic;
using Tween;
using UnityEngine;

public abstract class VisualPlayableCollection : VisualPlayable, IPlayableCollection
{
    public VisualPlayable[] Clips;

    protected IPlayableCollection _PlayableCollection;

    /// <summary>
    /// Subclasses must set _PlayableCollection before calling this; null entries in Clips are
    /// skipped, and the rest are added in Clips order.
    /// </summary>
    public virtual void Awake()
    {
        for (int i = 0; i < this.Clips.Length; ++i)
        {
            if (this.Clips[i] != null)
            {
                this._PlayableCollection.Animations.Add(this.Clips[i]);
            }
        }
    }

    #region Getters

    public List<IPlayable> Animations 
        => this._PlayableCollection.Animations;

    public override float Duration
        => this._PlayableCollection.Duration;

    public override float Progress
        => this._PlayableCollection.Progress;

    #endregion

    #region Functions

    public override void Step(float time, out PlayableInfo info)
        => this._PlayableCollection.Step(time, out info);

    public override void Step(float time)
        => this.Step(time, out _);

    public override void MoveTo(float time, out PlayableInfo info)
        => this._PlayableCollection.MoveTo(time, out info);

    public override void MoveTo(float time)
        => this.MoveTo(time, out _);
    #endregion
}
