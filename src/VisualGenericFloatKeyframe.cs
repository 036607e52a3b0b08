/*
 * Keyframe whose float content is simply the Value set in the inspector.
 */
using UnityEngine;

public class VisualGenericFloatKeyframe : VisualFloatKeyframe
{
    public override float Content
        => Value;

    public float Value;
}
