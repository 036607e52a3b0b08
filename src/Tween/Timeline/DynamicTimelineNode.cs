/*
 * Holds one keyframe and the links to its neighbours in a DynamicTimeline's list. The constructors
 * set only this node's own fields, so the caller must repoint the neighbours' links; the setters
 * are internal, so only this assembly can relink nodes or replace keys.
 */
namespace Tween.Timeline
{
    /// <summary>
    /// Represents a node or a keyframe in a linked list asscociated with a timeline.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class DynamicTimelineNode<T>
    {
        public DynamicTimelineNode(T value) { this.Keyframe = new Keyframe<T>(value); }
        public DynamicTimelineNode(float time, T value) { this.Keyframe = new Keyframe<T>(time, value); }
        public DynamicTimelineNode(float time, T value, DynamicTimelineNode<T> previous) { this.Keyframe = new Keyframe<T>(time, value); this.Previous = previous; }
        public DynamicTimelineNode(float time, T value, DynamicTimelineNode<T> previous, DynamicTimelineNode<T> next) { this.Keyframe = new Keyframe<T>(time, value); this.Previous = previous; this.Next = next; }

        public Keyframe<T> Keyframe { get; internal set; }
        public DynamicTimelineNode<T> Previous { get; internal set; }
        public DynamicTimelineNode<T> Next { get; internal set; }
    }
}
