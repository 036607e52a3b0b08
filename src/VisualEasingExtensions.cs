/*
 * Turns a VisualEasing value into an easing function by using the enum's number as an index into
 * Functions, so the enum's order must match this list entry for entry.
 */
using System;
using Tween;
using UnityEngine;

public static class VisualEasingExtensions
{
    /// <summary>
    /// Thirty-one entries: Linear first, then In, Out and InOut for each of ten easing families.
    /// </summary>
    public static Func<float, float>[] Functions = new Func<float, float>[] {
        Easing.Linear,
        Easing.Quadratic.In, Easing.Quadratic.Out, Easing.Quadratic.InOut,
        Easing.Cubic.In, Easing.Cubic.Out, Easing.Cubic.InOut,
        Easing.Quartic.In, Easing.Quartic.Out, Easing.Quartic.InOut,
        Easing.Quintic.In, Easing.Quintic.Out, Easing.Quintic.InOut,
        Easing.Sine.In, Easing.Sine.Out, Easing.Sine.InOut,
        Easing.Exponential.In, Easing.Exponential.Out, Easing.Exponential.InOut,
        Easing.Circular.In, Easing.Circular.Out, Easing.Circular.InOut,
        Easing.Elastic.In, Easing.Elastic.Out, Easing.Elastic.InOut,
        Easing.Back.In, Easing.Back.Out, Easing.Back.InOut,
        Easing.Bounce.In, Easing.Bounce.Out, Easing.Bounce.InOut
    };

    public static Func<float, float> Function(this VisualEasing visualEasing)
    {
        return Functions[(int)visualEasing];
    }
}
