/*
 * Defines four Bezier handle types for use within the Tween.Bezier namespace.
 */
using UnityEngine;

namespace Tween.Bezier
{
    public enum BezierHandleType { Free, Aligned, Vector, Auto }
}
