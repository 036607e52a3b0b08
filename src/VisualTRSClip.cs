/*
 * Animates a TRS timeline with the library's linear transform interpolation.
 */
using System;
using Tween;
using Tween.Timeline;
using UnityEngine;

public class VisualTRSClip : VisualClip<TRS, TRS>
{
    protected override Func<ITimeline<TRS>, float, TRS> Interpolation 
        => Tween.Interpolation.Linear.Transform;
}
