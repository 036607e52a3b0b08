using Tween;
using Tween.Bezier;
using UnityEngine;

public class VisualBezierControlPointTimeline : VisualTimeline<BezierControlPoint>
{
    public void OnDrawGizmos()
    {
        // Rebuilds the timeline in edit mode so gizmos use the current keyframes.
        if(Application.isPlaying == false)
        {
            this.Awake();
        }

        for (int i = this.VisualKeyframesLength - 2; i >= 0; --i)
        {
            Gizmos.DrawLine(
                this.VisualKeyframes[i].transform.position,
                this.VisualKeyframes[i + 1].transform.position
            );
        }
    }

    public void OnDrawGizmosSelected()
    {
    }
}
