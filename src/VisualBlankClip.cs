/*
 * Exposes a BlankClip of Wait seconds as a component and forwards every progress query and move to
 * it; the clip exists only after Start, and changing Wait afterwards has no effect.
 */
using Tween;
using UnityEngine;

public class VisualBlankClip : VisualPlayable
{
    public float Wait;

    private BlankClip _BlankClip;

    public void Start()
    {
        this._BlankClip = new BlankClip(this.Wait);
    }

    public override float Progress
        => this._BlankClip.Progress;

    public override float Duration
        => this._BlankClip.Duration;

    public override void MoveTo(float time, out PlayableInfo info)
        => this._BlankClip.MoveTo(time, out info);

    public override void MoveTo(float time)
        => this.MoveTo(time, out _);

    public override void Step(float time, out PlayableInfo info)
        => this._BlankClip.Step(time, out info);

    public override void Step(float time)
        => this.Step(time, out _);
}
