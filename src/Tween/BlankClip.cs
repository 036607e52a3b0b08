using System;

namespace Tween
{
	/// <summary>
	/// Represents an empty animation. Useful for creating delays between other animations.
	/// </summary>
	public class BlankClip : IPlayable
	{
		private float _Progress;

		private float _Duration;

		/// <summary>
		/// Initializes a new instance of the <see cref="BlankClip"/> class.
		/// </summary>
		/// <param name="duration">Duration.</param>
		public BlankClip (float duration)
		{
			// The Duration setter clamps negative durations to zero.
			this.Duration = duration;

			// A zero-length clip counts as already finished.
			if (this.Duration == 0f) {
				this.Progress = 1f;
			}
		}

		/// <summary>
		/// Gets or sets the progress.
		/// </summary>
		/// <value>The progress.</value>
		public float Progress {
			get {
				return this._Progress;
			}
			set {
				// Progress is clamped to the range 0 to 1.
				this._Progress = value < 0f ? 0f : value > 1f ? 1f : value;
			}
		}

		/// <summary>
		/// Gets or sets the duration.
		/// </summary>
		/// <value>The duration.</value>
		public float Duration {
			get {
				return this._Duration;
			}
			set {
				this._Duration = value < 0f ? 0f : value;
			}
		}

		/// <summary>
		/// Converts an absolute time into progress and reports how far the time passed outside the
		/// range.
		/// </summary>
		private void UpdateProgress (float time, float duration, out PlayableInfo info)
		{
			info.Duration = duration;

			float progress = time;
			
			if (progress <= 0f) {
				// Time before the start is reported as a negative overflow.
				info.TimeOverflow = progress;
				progress = 0f;
			} else if (progress >= info.Duration) {
				// Time past the end is reported as overflow, e.g. duration 2 and time 2.5 give
				// 0.5.
				info.TimeOverflow = progress - info.Duration;
				progress = 1f;
			} else {
				info.TimeOverflow = 0f;
				progress /= info.Duration;
			}

			// ProgressChanged is assigned inside the condition and is true only when the stored
			// progress differs.
			if (info.ProgressChanged = (this._Progress != progress)) {
				this._Progress = progress;
			}
		}

		/// <summary>
		/// Step the animation by a specified time.
		/// </summary>
		/// <param name="time">Time.</param>
		public void Step (float time, out PlayableInfo info)
		{
			float duration = this.Duration;

			// Step turns the current progress back into time, e.g. progress 0.5 of a 4 second clip
			// plus 1 gives time 3.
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
			// MoveTo takes an absolute time rather than an offset.
			UpdateProgress (time, this.Duration, out info);
		}

		public void MoveTo (float time) {
			PlayableInfo info;

			MoveTo (time, out info);
		}
	}
}
