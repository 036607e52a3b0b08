/*
 * Receives each interpolated Bezier curve point and copies its world position, its rotation or
 * both onto the assigned Transform, as Mode chooses; a Mode outside the three cases leaves the
 * Transform untouched.
 */
using Tween.Bezier;
using UnityEngine;

public class BezierCurvePointListener : VisualListener<BezierCurvePoint>
{
    public Transform Transform;
    public CopyMode Mode;

    public override void Refresh(BezierCurvePoint value)
    {
        switch (this.Mode)
        {
            case CopyMode.Position: 
                this.Transform.position = value.Position;
                break;
            case CopyMode.Rotation:
                this.Transform.rotation = value.Rotation;
                break;
            case CopyMode.Both:
                this.Transform.position = value.Position;
                this.Transform.rotation = value.Rotation;
                break;
        }
    }

    public enum CopyMode
    {
        Position,
        Rotation,
        Both
    }
}
