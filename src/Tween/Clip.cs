using System;

using Tween.Timeline;

namespace Tween
{
	/// <summary>
	/// Playable clip. Represents an animation for an associated output value.
	/// </summary>
	/// <typeparam name="TInput">The input timeline even type.</typeparam>
	/// <typeparam name="TOutput">The output value type.</typeparam>
	public class Clip<TInput, TOutput> : IPlayable
	{
		/// <summary>
		/// The timeline associated with this clip.
		/// </summary>
		public ITimeline<TInput> _Timeline;

		/// <summary>
		/// Represents the easing function mapping time to influence in
		/// the interpolation function.
		/// </summary>
		public Func<float, float> _Easing;

		/// <summary>
		/// The interpolation function converting an expression
		/// of time into a value.
		/// </summary>
		public Func<ITimeline<TInput>, float, TOutput> _Interpolation;

		private float _Progress;

		/// <summary>
		/// Initializes a new instance of the <see cref="Tween.Clip{TInput,TOutput}"/> class.
		/// </summary>
		/// <param name="timeline">The input timeline.</param>
		/// <param name="easing">The easing function.</param>
		/// <param name="interpolation">The interpolation.</param>
		/// <param name="time">The initial time.</param>
		public Clip (ITimeline<TInput> timeline, Func<float, float> easing, Func<ITimeline<TInput>, float, TOutput> interpolation, float time = 0f)
		{
			this._Timeline = timeline;
			this._Easing = easing;
			this._Interpolation = interpolation;

			// Value starts at progress zero, so it is never left at its default; moving to the
			// initial time recomputes it when the progress changes.
			this.Value = this._Interpolation.Invoke (this._Timeline, this._Easing.Invoke (this._Progress));
			this.MoveTo (time);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Tween.Clip{TInput,TOutput}"/> class.
		/// </summary>
		/// <param name="timeline">The input timeline.</param>
		/// <param name="interpolation">The interpolation.</param>
		/// <param name="time">The initial time.</param>
		public Clip (ITimeline<TInput> timeline, Func<ITimeline<TInput>, float, TOutput> interpolation, float time = 0f)
		{
			this._Timeline = timeline;
			// Without an easing argument, progress maps linearly to the interpolation input.
			this._Easing = Easing.Linear;
			this._Interpolation = interpolation;

			this.Value = this._Interpolation.Invoke (this._Timeline, this._Easing.Invoke (this._Progress));
			this.MoveTo (time);
		}

		/// <summary>
		/// Gets whether or not the value changed from interpolation.
		/// </summary>
		public bool ValueHasChanged {
			get;
			private set;
		}

		/// <summary>
		/// Gets time overflowing past the end or start.
		/// </summary>
		public float TimeOverflow {
			get;
			private set;
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public TOutput Value {
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the progress.
		/// </summary>
		public float Progress {
			get {
				return this._Progress;
			}
			set {
				// Clamps progress to 0 to 1, stores it, eases it and interpolates, so Value
				// updates on every assignment.
				this.Value = this._Interpolation.Invoke (this._Timeline, this._Easing.Invoke (this._Progress = value < 0f ? 0f : value > 1f ? 1f : value));
			}
		}

		/// <summary>
		/// Gets the duration.
		/// </summary>
		public float Duration {
			get {
				// The duration always comes from the timeline, so changing the timeline changes
				// the clip length.
				return this._Timeline.Duration;
			}
		}

		/// <summary>
		/// Maps absolute time to progress; time at or beyond the timeline duration gives progress 1
		/// with overflow.
		/// </summary>
		private void UpdateProgress (float time, float duration, out PlayableInfo info)
		{
			info.Duration = duration;

			float progress = time;
			
			if (progress <= 0f) {
				info.TimeOverflow = progress;
				progress = 0f;
			} else if (progress >= info.Duration) {
				info.TimeOverflow = progress - info.Duration;
				progress = 1f;
			} else {
				info.TimeOverflow = 0f;
				progress /= info.Duration;
			}

			// Value is recomputed only when progress changes, so repeated times skip the
			// interpolation call.
			if (info.ProgressChanged = (this._Progress != progress)) {
				this.Value = this._Interpolation.Invoke (this._Timeline, this._Easing.Invoke (this._Progress = progress));
			}
		}

		/// <summary>
		/// Step the animation by a specified time.
		/// </summary>
		/// <param name="time">Time.</param>
		public void Step (float time, out PlayableInfo info)
		{
			float duration = this._Timeline.Duration;

			// Relative step: current progress times duration plus the added time.
			UpdateProgress (this._Progress * duration + time, duration, out info);
		}

		public void Step (float time) {
			PlayableInfo info;

			this.Step (time, out info);
		}

		/// <summary>
		/// Moves the animation to the specified time.
		/// </summary>
		/// <param name="time">Time.</param>
		public void MoveTo (float time, out PlayableInfo info)
		{
			UpdateProgress (time, this._Timeline.Duration, out info);
		}

		public void MoveTo (float time) {
			PlayableInfo info;

			MoveTo (time, out info);
		}
	}
}
