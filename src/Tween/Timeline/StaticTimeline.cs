/*
 * Stores a timeline as a fixed array of keyframes in time order, with Duration taken from the last
 * key; ToDynamic rebuilds it as a linked list for editing.
 */
namespace Tween.Timeline
{
    /// <summary>
    /// Act as the data be animated.
    /// </summary>
    public class StaticTimeline<T> : ITimeline<T>
    {
        private Keyframe<T>[] _Keyframes;

        internal StaticTimeline(Keyframe<T>[] keyframes)
        {
            // The array is kept as given, not copied, and an empty one throws when its last
            // element is read.
            _Keyframes = keyframes;
            this.Count = this._Keyframes.Length;
            this.Duration = _Keyframes[Count - 1].Time;
        }

        public int Count { get; private set; }

        public float Duration { get; private set; }

        public Keyframe<T> GetKeyframeByIndex(int index)
        {
            return _Keyframes[index];
        }

        public void SetKeyframeByIndex(int index, T value)
        {
            // Keyframe is a struct, so this writes into the array element itself and leaves its
            // time unchanged.
            _Keyframes[index].Value = value;
        }

        public void FindFromAndTo(float time, out Keyframe<T> left, out Keyframe<T> right)
        {
            if(this.Count == 1)
            {
                left = this._Keyframes[0];
                right = left;
                return;
            }

            left = default;
            right = default;
            for (int i = 0; i < this.Count - 1; ++i)
            {
                left = this._Keyframes[i];
                right = this._Keyframes[i + 1];
                if(right.Time >= time)
                {
                    return;
                }
            }
        }

        public DynamicTimeline<T> ToDynamic()
            => new DynamicTimeline<T>(this._Keyframes);
    }
}
