/*
 * Binds the visual timeline to Bezier control points; outside play mode each gizmo pass calls
 * Awake, so edits in the editor are picked up.
 */
using Tween;
using Tween.Bezier;
using UnityEngine;

public class VisualBezierControlPointTimeline : VisualTimeline<BezierControlPoint>
{
    public void OnDrawGizmos()
    {
        if(Application.isPlaying == false)
        {
            this.Awake();
        }
    }

    public void OnDrawGizmosSelected()
    {
    }
}
