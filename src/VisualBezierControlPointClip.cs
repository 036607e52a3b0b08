/*
 * Animates a Bezier control point timeline and turns it into a curve point each frame through the
 * library's Bezier interpolation.
 */
using System;
using Tween;
using Tween.Bezier;
using Tween.Timeline;
using UnityEngine;

public class VisualBezierControlPointClip : VisualClip<BezierControlPoint, BezierCurvePoint>
{
    protected override Func<ITimeline<BezierControlPoint>, float, BezierCurvePoint> Interpolation 
        => Tween.Interpolation.Bezier.Transform;
}
