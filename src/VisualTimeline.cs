using System;
using Tween.Timeline;
using UnityEngine;

/// <summary>
/// Class to visualize a time line composed of <see cref="VisualKeyframe{T}"/>s.
/// </summary>
/// <typeparam name="T">
/// Type of the value of this timeline.
/// </typeparam>
public abstract class VisualTimeline<T> : MonoBehaviour
{
	// Properties

	/// <summary>
	/// The root timeline of the <see cref="VisualTimeline{T}"/>.
	/// </summary>
	public StaticTimeline<T> Timeline { get; protected set; }

	public VisualKeyframe<T>[] VisualKeyframes { get; protected set; }
	public int VisualKeyframesLength { get; protected set; }

	// Options

	/// <summary>
	/// If set, the <see cref="VisualKeyframe{T}"/>s are observed every frame
	/// for changes (to update the property label e.g. in the editor) and
	/// dragged along in the editor.
	/// </summary>
	public bool UpdateKeyframes = true;

	// MonoBehaviour Methods

	public void Awake()
	{
		// Gathers keyframes from this object and all its children; the array is then sorted and
		// compacted in place.
		VisualKeyframes = gameObject.GetComponentsInChildren<VisualKeyframe<T>>();
		// With no keyframes there is nothing to build, so Timeline stays null and
		// VisualKeyframesLength stays 0, which keeps Update's loop from running.
		if (VisualKeyframes.Length == 0)
		{
			Timeline = null;
			return;
		}
		// Sorts by Time in ascending order, equal times kept in the order gathered, so that
		// neighbouring duplicates can be merged below.
		VisualKeyframe<T>[] gathered = (VisualKeyframe<T>[])VisualKeyframes.Clone();
		Array.Sort(VisualKeyframes, delegate(VisualKeyframe<T> a, VisualKeyframe<T> b)
		{
			if (a.Time < b.Time)
			{
				return -1;
			}
			if (a.Time > b.Time)
			{
				return 1;
			}
			return Array.IndexOf(gathered, a).CompareTo(Array.IndexOf(gathered, b));
		});
		VisualKeyframesLength = VisualKeyframes.Length;
		// Walks backwards so that a later keyframe with an equal time overwrites the earlier one.
		// For example, times 0, 1, 1, 2 leave the second 1 at index 1, the 2 at index 2, a null at
		// index 3, and a length of 3.
		for (int i = VisualKeyframes.Length - 1; i > 0; --i)
		{
			VisualKeyframe<T> visualKeyframe = VisualKeyframes[i];
			if (visualKeyframe.Time == VisualKeyframes[i - 1].Time)
			{
				VisualKeyframes[i - 1] = visualKeyframe;
				Array.Copy(VisualKeyframes, i + 1, VisualKeyframes, i, VisualKeyframes.Length - i - 1);
				VisualKeyframes[VisualKeyframes.Length - 1] = null;
				--VisualKeyframesLength; 
			}
		}
		// The first keyframe is always moved to time zero, so the timeline starts at 0 whatever
		// time the first child had.
		VisualKeyframe<T> firstKeyframe = VisualKeyframes[0];
		if (firstKeyframe.Time != 0.0f)
		{
			firstKeyframe.Time = 0.0f;
		}

		// Only the first VisualKeyframesLength entries are used; the nulled slots after them are
		// skipped.
		Keyframe<T>[] keyframes = new Keyframe<T>[VisualKeyframesLength];
		for (int i = 0; i < VisualKeyframesLength; ++i)
		{
			keyframes[i] = VisualKeyframes[i].ToKeyframe();
		}
		Timeline = new StaticTimeline<T>(keyframes);
	}

	public void Update()
	{
		if (UpdateKeyframes)
		{
			// Copies each keyframe's current Content into the timeline by index, so the indices
			// must still match the order sorted in Awake.
			for (int i = 0; i < VisualKeyframesLength; ++i)
			{
				Timeline.SetKeyframeByIndex(i, VisualKeyframes[i].Content);
			}
		}
	}
}
