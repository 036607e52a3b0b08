/*
 * Binds the generic visual timeline to TRS values and adds nothing more.
 */
using Tween.Timeline;
using UnityEngine;
using UnityEngine.UI;

public class VisualTRSTimeline : VisualTimeline<TRS>
{
}
