/*
 * Links a timeline component to listener components: Start finds the VisualTimeline and every
 * VisualListener on the same object and builds a Clip from the timeline, the easing and the
 * subclass's Interpolation. Each Step or MoveTo advances the clip and, only when its progress
 * changed, hands the clip's current value to every listener.
 */
using System;
using Tween;
using Tween.Timeline;
using UnityEngine;

public abstract class VisualClip<TInput, TOutput> : VisualPlayable
{
    public VisualEasing Easing;

    protected VisualTimeline<TInput> _VisualTimeline;
    protected VisualListener<TOutput>[] _VisualListeners;

    protected abstract Func<ITimeline<TInput>, float, TOutput> Interpolation
    { get; }

    public Clip<TInput, TOutput> Clip { get; protected set; }

    public void Start()
    {
        this._VisualTimeline = this.GetComponent<VisualTimeline<TInput>>();
        this._VisualListeners = this.GetComponents<VisualListener<TOutput>>();

        this.Clip = new Clip<TInput, TOutput>(this._VisualTimeline.Timeline, this.Easing.Function(), this.Interpolation);
        // Placing the clip at zero right away gives it a defined progress before the first Step.
        this.Clip.MoveTo(0f);
    }

    public override float Progress
        => this.Clip.Progress;

    public override float Duration
        => this.Clip.Duration;

    public override void Step(float time, out PlayableInfo info)
    {
        this.Clip.Step(time, out info);
        if (info.ProgressChanged)
        {
            int i = 0;
            for (; i < this._VisualListeners.Length; ++i)
            {
                this._VisualListeners[i].Refresh(this.Clip.Value);
            }
        }
    }

    public override void Step(float time)
        => this.Step(time, out _);

    public override void MoveTo(float time, out PlayableInfo info)
    {
        this.Clip.MoveTo(time, out info);
        if (info.ProgressChanged)
        {
            int i = 0;
            for (; i < this._VisualListeners.Length; ++i)
            {
                this._VisualListeners[i].Refresh(this.Clip.Value);
            }
        }
    }

    public override void MoveTo(float time)
        => this.MoveTo(time, out _);
}
