using System;

namespace Tween
{
	/// <summary>
	/// Playable clip. Represents an animation for an associated output value.
	/// </summary>
	/// <typeparam name="TInput">The input value type.</typeparam>
	/// <typeparam name="TOutput">The output value type.</typeparam>
	public class FromToClip<TInput, TOutput> : IPlayable
	{
		private TInput _From;

		private TInput _To;

		private float _Duration;

		private float _Progress;

		private Func<float, float> _Easing;

		private Func<TInput, TInput, float, TOutput> _Interpolation;

		/// <summary>
		/// Initializes a new instance of the <see cref="FromToClip{TInput, TOutput}"/> class.
		/// </summary>
		/// <param name="from">From value.</param>
		/// <param name="to">To value.</param>
		/// <param name="duration">Duration.</param>
		/// <param name="easing">Easing.</param>
		/// <param name="interpolation">Interpolation.</param>
		public FromToClip (TInput from, TInput to, float duration, Func<float, float> easing, Func<TInput, TInput, float, TOutput> interpolation)
		{
			this._From = from;
			this._To = to;

			// The Duration setter clamps negative values to zero.
			this.Duration = duration;

			// Always starts at progress zero and computes an initial Value so it is never left at
			// its default.
			this._Progress = 0f;

			this._Easing = easing;
			this._Interpolation = interpolation;
			this.Value = this._Interpolation.Invoke (this._From, this._To, this._Easing.Invoke (this._Progress));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FromToClip{TInput, TOutput}"/> class.
		/// </summary>
		/// <param name="from">From value.</param>
		/// <param name="to">To value.</param>
		/// <param name="duration">Duration.</param>
		/// <param name="interpolation">Interpolation.</param>
		public FromToClip (TInput from, TInput to, float duration, Func<TInput, TInput, float, TOutput> interpolation)
		{
			this._From = from;
			this._To = to;

			this.Duration = duration;

			this._Progress = 0f;

			this._Easing = Tween.Easing.Linear;
			this._Interpolation = interpolation;
			this.Value = this._Interpolation.Invoke (this._From, this._To, this._Easing.Invoke (this._Progress));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FromToClip{TInput, TOutput}"/> class.
		/// </summary>
		/// <param name="from">From value.</param>
		/// <param name="duration">Duration.</param>
		/// <param name="easing">Easing.</param>
		/// <param name="interpolation">Interpolation.</param>
		public FromToClip (TInput from, float duration, Func<float, float> easing, Func<TInput, TInput, float, TOutput> interpolation)
		{
			this._From = from;
			// With only a start value given, the target equals it until To or Set changes it.
			this._To = from;

			this.Duration = duration;

			this._Progress = 0f;

			this._Easing = easing;
			this._Interpolation = interpolation;
			this.Value = this._Interpolation.Invoke (this._From, this._To, this._Easing.Invoke (this._Progress));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FromToClip{TInput, TOutput}"/> class.
		/// </summary>
		/// <param name="from">From value.</param>
		/// <param name="duration">Duration.</param>
		/// <param name="interpolation">Interpolation.</param>
		public FromToClip (TInput from, float duration, Func<TInput, TInput, float, TOutput> interpolation)
		{
			this._From = from;
			this._To = from;

			this.Duration = duration;

			this._Progress = 0f;

			this._Easing = Tween.Easing.Linear;
			this._Interpolation = interpolation;
			this.Value = this._Interpolation.Invoke (this._From, this._To, this._Easing.Invoke (this._Progress));
		}

		/// <summary>
		/// Gets or sets the from value.
		/// </summary>
		/// <value>The from value.</value>
		public TInput From {
			get {
				return this._From;
			}
			set {
				this._From = value;
				// Each setter recomputes Value immediately at the current progress.
				this.Value = this._Interpolation.Invoke (this._From, this._To, this._Easing.Invoke (this._Progress));
			}
		}

		/// <summary>
		/// Gets or sets the to value.
		/// </summary>
		/// <value>The to value.</value>
		public TInput To {
			get {
				return this._To;
			}
			set {
				this._To = value;
				this.Value = this._Interpolation.Invoke (this._From, this._To, this._Easing.Invoke (this._Progress));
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
		/// Gets or sets the progress.
		/// </summary>
		/// <value>The progress.</value>
		public float Progress {
			get {
				return this._Progress;
			}
			set {
				// Clamps to 0 to 1 before easing, so easing functions only receive inputs in that
				// range.
				this.Value = this._Interpolation.Invoke (this._From, this._To, this._Easing.Invoke (this._Progress = value < 0f ? 0f : value > 1f ? 1f : value));
			}
		}

		/// <summary>
		/// Gets or sets the easing function.
		/// </summary>
		/// <value>The easing.</value>
		public Func<float, float> Easing {
			get {
				return this._Easing;
			}
			set {
				this._Easing = value;
				// Changing easing or interpolation applies at once without moving the progress.
				this.Value = this._Interpolation.Invoke (this._From, this._To, this._Easing.Invoke (this._Progress));
			}
		}

		/// <summary>
		/// Gets or sets the interpolation function.
		/// </summary>
		/// <value>The interpolation.</value>
		public Func<TInput, TInput, float, TOutput> Interpolation {
			get {
				return this._Interpolation;
			}
			set {
				this._Interpolation = value;
				this.Value = this._Interpolation.Invoke (this._From, this._To, this._Easing.Invoke (this._Progress));
			}
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public TOutput Value {
			get;
			private set;
		}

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
				// A zero duration never gets here, because any time is either at most 0 or at
				// least 0.
				progress /= info.Duration;
			}

			// Skips interpolation when the progress is unchanged.
			if (info.ProgressChanged = (this._Progress != progress)) {
				this.Value = this._Interpolation.Invoke (this._From, this._To, this._Easing.Invoke (this._Progress = progress));
			}
		}

		/// <summary>
		/// Step the animation by a specified time.
		/// </summary>
		/// <param name="time">Time.</param>
		public void Step (float time, out PlayableInfo info)
		{
			float duration = this._Duration;

			// Relative step from the current time, e.g. progress 0.25 of 8 seconds plus 2 gives
			// time 4.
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
			UpdateProgress (time, this._Duration, out info);
		}

		public void MoveTo (float time) {
			PlayableInfo info;

			this.MoveTo (time, out info);
		}

		/// <summary>
		/// Set the from and to value.
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		public void Set (TInput from, TInput to)
		{
			this._From = from;
			this._To = to;
			
			// Keeps the current progress and only recomputes the value for the new ends.
			this.Value = this._Interpolation.Invoke (this._From, this._To, this._Easing.Invoke (this._Progress));
		}

		/// <summary>
		/// Set the from, to, and time.
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		/// <param name="time">Time.</param>
		public void Set (TInput from, TInput to, float time)
		{
			// Sets the ends first, recomputing Value, so it follows the new values even if the move
			// leaves progress unchanged.
			this.Set (from, to);
			this.MoveTo (time);
		}

		/// <summary>
		/// Set the from, to, and time with info.
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		/// <param name="time">Time.</param>
		public void Set (TInput from, TInput to, float time, out PlayableInfo info)
		{
			this.Set (from, to);

			this.MoveTo (time, out info);
		}
	}
}
