/*
 * Base for scene keyframes; ToKeyframe pairs Time with Content, and a negative Time throws.
 */
using Tween;
using UnityEngine;

public abstract class VisualKeyframe<T> : MonoBehaviour
{
    public float Time;
    public abstract T Content { get; }

    public Tween.Timeline.Keyframe<T> ToKeyframe()
        => new Tween.Timeline.Keyframe<T>(this.Time, this.Content);
}
