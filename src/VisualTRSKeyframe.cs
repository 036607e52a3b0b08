/*
 * Base TRS keyframe whose flags choose local or world space for each part it reads.
 */
using UnityEngine;

public abstract class VisualTRSKeyframe : VisualKeyframe<TRS>
{
    public bool LocalPosition = false;
    public bool LocalRotation = false;

    public bool LocalScale = true;
}
