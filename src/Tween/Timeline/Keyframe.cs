using System;

namespace Tween.Timeline
{
    /// <summary>
    /// Represents a checkpoint in a timeline.
    /// Time represents the delay of the keyframe in complete progress.
    /// Value is what the data of the timeline should be at this time.
    /// </summary>
    /// <param name="Time">The delay to reach this keyframe in seconds.</param>
    /// <param name="Value">The intended value for this keyframe.</param>
    public struct Keyframe<T>
    {
        public Keyframe(T value) { this.Time = 0; this.Value = value; }
        public Keyframe(float time, T value) 
        { 
            if(time < 0)
            {
                throw new ArgumentException();
            }
            this.Time = time;
            this.Value = value;
        }

        public float Time { get; private set; }
        /// <summary>
        /// Value is a public field, so an element of an array of keyframes can be changed in place.
        /// </summary>
        public T Value;
    }
}
