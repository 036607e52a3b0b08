using Tween.Bezier;
using UnityEngine;

/// <summary>
/// Copies a curve point onto a Transform. Mode chooses which parts are written.
/// </summary>
public class BezierCurvePointListener : VisualListener<BezierCurvePoint>
{
    public Transform Transform;
    public Test Mode;

    public override void Refresh(BezierCurvePoint value)
    {
        switch (this.Mode)
        {
            case Test.Position: 
                this.Transform.position = value.Position;
                break;
            case Test.Rotation:
                this.Transform.rotation = value.Rotation;
                break;
            case Test.Both:
                this.Transform.position = value.Position;
                this.Transform.rotation = value.Rotation;
                break;
        }
    }

    public enum Test
    {
        Position,
        Rotation,
        Both
    }
}
