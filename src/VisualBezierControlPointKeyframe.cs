/*
 * Runs in the editor as well as in play mode and rebuilds its control point every frame from this
 * object's position and two handle transforms, which fall back to this object when unset.
 */
using Tween;
using Tween.Bezier;
using UnityEngine;

[ExecuteInEditMode]
public class VisualBezierControlPointKeyframe : VisualKeyframe<BezierControlPoint>
{
    public override BezierControlPoint Content 
        => this._ControlPoint;

    public Transform LeftHandle;
    public Transform RightHandle;
    public bool Mirror = true;

    private BezierControlPoint _ControlPoint;
    private Vector3 _PreviousLeftHandlePosition;

    public void Awake()
    {
        this.Update();
    }

    public void Update()
    {
        if (this.LeftHandle == null) this.LeftHandle = this.transform;
        if (this.RightHandle == null) this.RightHandle = this.transform;

        this._ControlPoint.Position = this.transform.position;

        // With Mirror on, only one handle is read: the left one if it has moved from where it was
        // last written, otherwise the right one.
        if (this.Mirror)
        {
            this._ControlPoint.HandleType = BezierHandleType.Auto;

            if (this.LeftHandle.position != this._PreviousLeftHandlePosition)
            {
                this._ControlPoint.LeftHandle = this.LeftHandle.position;
            }
            else
            {
                this._ControlPoint.RightHandle = this.RightHandle.position;
            }
        }
        else
        {
            this._ControlPoint.HandleType = BezierHandleType.Free;
            this._ControlPoint.LeftHandle = this.LeftHandle.position;
            this._ControlPoint.RightHandle = this.RightHandle.position;
        }
        
        // The handle transforms then show what the control point now holds, and the stored left
        // position lets the next frame tell whether that handle was dragged.
        this.LeftHandle.position = this._ControlPoint.LeftHandle;
        this.RightHandle.position = this._ControlPoint.RightHandle;
        
        this._PreviousLeftHandlePosition = _ControlPoint.LeftHandle;
    }
}
