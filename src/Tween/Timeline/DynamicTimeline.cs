/*
 * Keeps a timeline's keyframes in a doubly linked list ordered by time, so keys can be inserted,
 * moved and removed without rebuilding an array. Every insert or removal adjusts Count, and
 * changes at the tail also move LastNode and Duration, which is the last key's time. ToStatic and
 * StaticTimeline.ToDynamic convert between the two forms, and lookups walk the list from
 * FirstNode.
 */
using System;
using System.Linq;

namespace Tween.Timeline
{
    public class DynamicTimeline<T> : ITimeline<T>
    {
        /// <summary>
        /// Starts with one key at time zero; Duration keeps its default of zero until a later key
        /// is appended.
        /// </summary>
        public DynamicTimeline(T startingValue)
        {
            this.FirstNode = new DynamicTimelineNode<T>(startingValue);
            this.LastNode = this.FirstNode;
            this.Count = 1;
        }

        /// <summary>
        /// Construct a dynamic timeline from a static one.
        /// </summary>
        /// <param name="keyframes"></param>
        internal DynamicTimeline(Keyframe<T>[] keyframes)
        {
            // Needs at least one keyframe and relies on the array already being in time order;
            // keyframe ends on the last element, which becomes Duration.
            var keyframe = keyframes[0];
            this.FirstNode = new DynamicTimelineNode<T>(keyframe.Time, keyframe.Value);
            this.Count = keyframes.Length;

            var previousNode = this.FirstNode;
            for(int i = 1; i < this.Count; ++i)
            {
                keyframe = keyframes[i];
                previousNode.Next = new DynamicTimelineNode<T>(keyframe.Time, keyframe.Value, previousNode);
                previousNode = previousNode.Next;
            }
            this.LastNode = previousNode;
            this.Duration = keyframe.Time;
        }

        public DynamicTimelineNode<T> FirstNode { get; private set; }

        public DynamicTimelineNode<T> LastNode { get; private set; }

        public int Count
        {
            get;
            private set;
        }

        public float Duration
        {
            get;
            private set;
        }

        public StaticTimeline<T> ToStatic()
        {
            var keyframes = new Keyframe<T>[this.Count];
            var node = this.FirstNode;
            for (int i = 0; i < this.Count; ++i)
            {
                keyframes[i] = node.Keyframe;
                node = node.Next;
            }
            return new StaticTimeline<T>(keyframes);
        }

        /// <summary>
        /// An index of zero or below returns the first keyframe, and an index at or past Count
        /// walks onto a null node and throws.
        /// </summary>
        public Keyframe<T> GetKeyframeByIndex(int index)
        {
            var node = this.FirstNode;
            for(int i = 0; i < index; ++i)
            {
                node = node.Next;
            }
            return node.Keyframe;
        }

        public void SetKeyframeValueByIndex(int index, T value)
        {
            var node = this.FirstNode;
            for (int i = 0; i < index; ++i)
            {
                node = node.Next;
            }
            // The key is rebuilt with its old time, so the node keeps its place in the order.
            node.Keyframe = new Keyframe<T>(node.Keyframe.Time, value);
        }

        /// <summary>
        /// Stops at the first pair whose right key is at or after time, and past the end keeps the
        /// last pair: with keys at 0, 1 and 3, time 2 gives (1, 3), time 5 also gives (1, 3), and a
        /// one-key list returns that key twice.
        /// </summary>
        public void FindFromAndTo(float time, out Keyframe<T> from, out Keyframe<T> to)
        {
            var left = this.FirstNode;
            var right = left.Next;
            while (true)
            {
                if (right == null)
                {
                    right = left;
                    break;
                }
                if (right.Keyframe.Time >= time)
                {
                    break;
                }
                if (right.Next == null)
                {
                    break;
                }
                left = right;
                right = left.Next;
            }
            from = left.Keyframe;
            to = right.Keyframe;
        }

        /// <summary>
        /// An exact time match overwrites the value, so times stay unique; otherwise the key is
        /// appended or linked in before the first later node. With keys at 0 and 2, time 1 inserts
        /// between them and time 5 appends and sets Duration to 5.
        /// </summary>
        public void SetKeyframe(float time, T value)
        {
            if (time < 0f)
                throw new ArgumentException();
            var node = this.FirstNode;
            while(true)
            {
                if (node.Keyframe.Time == time)
                {
                    node.Keyframe = new Keyframe<T>(time, value);
                    break;
                }
                if (node.Next == null)
                {
                    var next = new DynamicTimelineNode<T>(time, value, node);
                    node.Next = next;
                    this.LastNode = next;
                    this.Duration = time;
                    this.Count += 1;
                    break;
                }
                if (node.Next.Keyframe.Time > time)
                {
                    var next = new DynamicTimelineNode<T>(time, value, node, node.Next);
                    // The later node's back-link must change before node.Next does, because
                    // afterwards node.Next is the new node itself.
                    node.Next.Previous = next;
                    node.Next = next;
                    this.Count += 1;
                    break;
                }
                node = node.Next;
            }
        }

        /// <summary>
        /// Matches time exactly and returns the removed value; time zero throws straight away and
        /// an unknown time throws ArgumentException. Removing the tail moves LastNode and Duration
        /// back to the previous key.
        /// </summary>
        public T RemoveKeyframeByTime(float time)
        {
            if(time == 0f)
                throw new UnauthorizedAccessException();
            var node = this.FirstNode;
            while (node != null && node.Keyframe.Time != time)
                node = node.Next;
            if (node == null)
                throw new ArgumentException();

            if(node.Next == null)
            {
                this.LastNode = node.Previous;
                this.Duration = this.LastNode.Keyframe.Time;
            }
            else
            {
                node.Next.Previous = node.Previous;
            }
            
            node.Previous.Next = node.Next;
            this.Count -= 1;
            return node.Keyframe.Value;
        }

        /// <summary>
        /// Removes first, then re-inserts. A negative newTime is refused before the old key is
        /// removed.
        /// </summary>
        public void MoveKeyframe(float oldTime, float newTime)
        {
            if (newTime < 0f)
                throw new ArgumentException();
            // If newTime already holds a key, that key takes the moved value, so Count ends one
            // lower; an oldTime of zero throws before anything changes.
            SetKeyframe(newTime, RemoveKeyframeByTime(oldTime));
        }
    }
}
