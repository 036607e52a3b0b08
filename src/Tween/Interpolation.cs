using UnityEngine;

using Tween.Timeline;
using Tween.Bezier;

namespace Tween
{
	/// <summary>
	/// Interpolation functions used by tweens.
	/// </summary>
	public static class Interpolation
	{	
		/// <summary>
		/// Linear interpolation.
		/// </summary>
		public static class Linear
		{
			/// <summary>
			/// Interpolates a float value.
			/// </summary>
			/// <param name="timeline">Timeline.</param>
			/// <param name="progress">Progress.</param>
			public static float Value (ITimeline<float> timeline, float progress)
			{
				// Progress in 0 to 1 is scaled to timeline time to look up the surrounding
				// keyframes.
				float time = progress * timeline.Duration;

				Keyframe<float> from, to;

				timeline.FindFromAndTo (time, out from, out to);

				float duration = to.Time - from.Time;

				// Equal keyframe times give the later value instead of dividing by zero.
				if (duration == 0f) {
					return to.Value;
				} else {
					// Local progress between the keyframes, e.g. keys at 1 and 3 with time 2 give
					// 0.5.
					return Mathf.Lerp (from.Value, to.Value, (time - from.Time) / duration);
				}
			}

			/// <summary>
			/// Interpolates a 3D vector value.
			/// </summary>
			/// <param name="timeline">Timeline.</param>
			/// <param name="progress">Progress.</param>
			public static Vector3 Position (ITimeline<Vector3> timeline, float progress)
			{
				float time = progress * timeline.Duration;

				Keyframe<Vector3> from, to;

				timeline.FindFromAndTo (time, out from, out to);

				float duration = to.Time - from.Time;

				if (duration == 0f) {
					return to.Value;
				} else {
					return Vector3.Lerp (from.Value, to.Value, (time - from.Time) / duration);
				}
			}

			/// <summary>
			/// Interpolates a 2D vector value.
			/// </summary>
			/// <param name="timeline">Timeline.</param>
			/// <param name="progress">Progress.</param>
			public static Vector2 Position2D (ITimeline<Vector2> timeline, float progress)
			{
				float time = progress * timeline.Duration;

				Keyframe<Vector2> from, to;

				timeline.FindFromAndTo (time, out from, out to);

				float duration = to.Time - from.Time;

				if (duration == 0f) {
					return to.Value;
				} else {
					return Vector2.Lerp (from.Value, to.Value, (time - from.Time) / duration);
				}
			}

			/// <summary>
			/// Interpolates a quaternion value.
			/// </summary>
			/// <param name="timeline">Timeline.</param>
			/// <param name="progress">Progress.</param>
			public static Quaternion Rotation (ITimeline<Quaternion> timeline, float progress)
			{
				float time = progress * timeline.Duration;

				Keyframe<Quaternion> from, to;

				timeline.FindFromAndTo (time, out from, out to);

				float duration = to.Time - from.Time;

				if (duration == 0f) {
					return to.Value;
				} else {
					// Quaternion.Lerp normalizes the result but does not keep a constant angular
					// speed.
					return Quaternion.Lerp (from.Value, to.Value, (time - from.Time) / duration);
				}
			}

			/// <summary>
			/// Interpolates a transform.
			/// </summary>
			/// <param name="timeline">Timeline.</param>
			/// <param name="progress">Progress.</param>
			public static TRS Transform (ITimeline<TRS> timeline, float progress)
			{
				float time = progress * timeline.Duration;

				Keyframe<TRS> from, to;

				timeline.FindFromAndTo (time, out from, out to);

				float duration = to.Time - from.Time;

				if (duration == 0f) {
					return to.Value;
				} else {
					return TRS.Lerp (from.Value, to.Value, (time - from.Time) / duration);
				}
			}
		}

		/// <summary>
		/// Bezier interpolation.
		/// </summary>
		public static class Bezier
		{
			/// <summary>
			/// Interpolates a Bezier control point.
			/// </summary>
			/// <param name="timeline">Timeline.</param>
			/// <param name="progress">Progress.</param>
			public static Vector3 Position (ITimeline<BezierControlPoint> timeline, float progress) 
			{
				float time = progress * timeline.Duration;

				Keyframe<BezierControlPoint> from, to;

				timeline.FindFromAndTo (time, out from, out to);

				float duration = to.Time - from.Time;

				if (duration == 0f) {
					return to.Value.Position;
				} else {
					// Bezier segment between two keys runs from the first key's right handle to
					// the second key's left handle.
					return Position (from.Value, to.Value, (time - from.Time) / duration); 
				}
			}

			/// <summary>
			/// Interpolates a Bezier control point.
			/// </summary>
			/// <param name="from">From left hand Bezier control point.</param>
			/// <param name="to">To right hand Bezier control point.</param>
			/// <param name="progress">Progress.</param>
			public static Vector3 Position (BezierControlPoint from, BezierControlPoint to, float progress)
			{
				// Cubic Bernstein weights; at 0.5 they are 0.125, 0.375, 0.375 and 0.125.
				float inversedProgress = 1f - progress;
				
				float squaredProgress = progress * progress;

				float cubedInversedProgress = inversedProgress * inversedProgress * inversedProgress;
				float cubedProgress = squaredProgress * progress;

				return cubedInversedProgress * from.Position + 
					3 * inversedProgress * inversedProgress * progress * from.RightHandle + 
					3 * inversedProgress * squaredProgress * to.LeftHandle + 
					cubedProgress * to.Position;
			}

			/// <summary>
			/// Interpolates the velocity of a Bezier control point. Maps to an object rotation.
			/// </summary>
			/// <param name="timeline">Timeline.</param>
			/// <param name="progress">Progress.</param>
			public static BezierCurvePoint Transform (ITimeline<BezierControlPoint> timeline, float progress) 
			{
				float time = progress * timeline.Duration;

				Keyframe<BezierControlPoint> from, to;

				timeline.FindFromAndTo (time, out from, out to);

				float duration = to.Time - from.Time;

				if (duration == 0f) {
					// At a zero-length segment, velocity points from the left handle into the
					// point.
					return new BezierCurvePoint (to.Value.Position, to.Value.Position - to.Value.LeftHandle);
				} else {
					progress = (time - from.Time) / duration;

					float inversedProgress = 1f - progress;
					
					float squaredProgress = progress * progress;

					float cubedInversedProgress = inversedProgress * inversedProgress * inversedProgress;
					float cubedProgress = squaredProgress * progress;

					return new BezierCurvePoint (cubedInversedProgress * from.Value.Position + 
						3 * inversedProgress * inversedProgress * progress * from.Value.RightHandle + 
						3 * inversedProgress * squaredProgress * to.Value.LeftHandle + 
						cubedProgress * to.Value.Position, 
						3 * inversedProgress * inversedProgress * (from.Value.RightHandle - from.Value.Position) + 
						6 * inversedProgress * progress * (to.Value.LeftHandle - from.Value.RightHandle) + 
						3 * squaredProgress * (to.Value.Position - to.Value.LeftHandle));
				}
			}
		}
	}
}
