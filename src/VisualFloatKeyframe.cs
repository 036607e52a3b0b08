/*
 * Abstract base for keyframe components whose content is a float.
 */
using UnityEngine;

public abstract class VisualFloatKeyframe : VisualKeyframe<float>
{
}
