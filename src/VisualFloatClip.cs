/*
 * Animates a float timeline with the library's linear value interpolation.
 */
using Tween;
using Tween.Timeline;
using UnityEngine;

public class VisualFloatClip : VisualClip<float, float>
{
    protected override System.Func<ITimeline<float>, float, float> Interpolation 
        => Tween.Interpolation.Linear.Value;
}
