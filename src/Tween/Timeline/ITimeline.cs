/*
 * Declares a generic keyframe timeline with count, duration, indexed keyframe access, and a
 * from/to keyframe lookup for a time.
 */
using UnityEngine;

namespace Tween.Timeline {
    public interface ITimeline<T> {
        void FindFromAndTo(float time, out Keyframe<T> from, out Keyframe<T> to);
        Keyframe<T> GetKeyframeByIndex(int index);
        int Count { get; }
        float Duration { get; }
    }
}
