using System.Collections.Generic;

namespace Tween
{
	/// <summary>
	/// Playable sequence. Represents a collection of animations.
	/// </summary>
	public class Sequence : IPlayable, IPlayableCollection
	{
		private float _Progress;

		/// <summary>
		/// Initializes a new instance of the <see cref="Tween.Sequence"/> class.
		/// </summary>
		public Sequence ()
		{
			this.Animations = new List<IPlayable> ();
		}

		/// <summary>
		/// Gets the animations.
		/// </summary>
		/// <value>The animations.</value>
		public List<IPlayable> Animations {
			get;
			private set;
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
				// Progress is mapped to time with the longest child duration, so shorter children
				// may end early.
				this.MoveTo (value * this.Duration);
			}
		}

		/// <summary>
		/// Gets the duration of the longest animation.
		/// </summary>
		/// <returns>The duration.</returns>
		public float Duration {
			get {
				// An empty sequence has duration zero.
				float duration = 0f;

				{
					float value;
					int i = this.Animations.Count;
					int j = 0;

					for (; j < i; j++) {
						value = this.Animations[j].Duration;

						if (value > duration) {
							duration = value;
						}
					}
				}

				return duration;
			}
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
				progress /= info.Duration;
			}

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
			int i = 0;

			IPlayable playable = null;

			float duration = 0f;
			float next = 0f;

			// Snapshots children so the duration and the moves use the same set.
			IPlayable[] playables = new IPlayable[this.Animations.Count];

			for (; i < playables.Length; i++) {
				playable = this.Animations[i];

				next = playable.Duration;

				if (next > duration) {
					duration = next;
				}

				playables[i] = playable;
			}

			// Converts own progress to absolute time before adding the step, so all children move
			// to the same time.
			time += this._Progress * duration;

			this.UpdateProgress (time, duration, out info);

			i = 0;

			for (; i < playables.Length; i++) {
				// Children are moved to the absolute time; each clamps it to its own duration.
				playables[i].MoveTo (time);
			}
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
			int i = 0;
			int j = this.Animations.Count;

			float value = 0f;
			float duration = 0f;

			for (; i < j; i++) {
				// Children are moved first so their reported durations give the sequence length.
				this.Animations[i].MoveTo (time, out info);

				if ((value = info.Duration) > duration) {
					duration = value;
				}
			}

			// The final call overwrites the info left by the children with the sequence's own.
			this.UpdateProgress (time, duration, out info);
		}

		public void MoveTo (float time) {
			PlayableInfo info;

			this.MoveTo (time, out info);
		}
	}
}
