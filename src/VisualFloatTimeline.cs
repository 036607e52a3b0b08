/*
 * Float visual timeline that calls Awake on each gizmo pass outside play mode and draws a line
 * between each pair of neighbouring keyframe positions.
 */
using Tween.Timeline;
using UnityEngine;

public class VisualFloatTimeline : VisualTimeline<float>
{
    public void OnDrawGizmos()
    {
        if (Application.isPlaying == false)
        {
            Awake();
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
