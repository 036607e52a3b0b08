/*
 * Plays its child playables one after another as one timeline whose length is the sum of theirs.
 * Each Step or MoveTo takes a fresh snapshot of child durations, turns the target time into a 0 to
 * 1 progress plus any overflow past either end, then places every child: finished ones at their
 * end, the one covering the time at its local offset, and later ones back at zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tween
{
    public class Track : IPlayableCollection
    {
        private float _Progress;

        public Track()
        {
            this.Animations = new List<IPlayable>();
        }

        public List<IPlayable> Animations { get; private set; }
        public IPlayable CurrentAnimation { get; private set; }
        public int CurrentAnimationIndex { get; private set; }

        /// <summary>
        /// Progress is a 0 to 1 fraction; setting it multiplies the fraction by Duration and moves
        /// there.
        /// </summary>
        public float Progress
        {
            get => _Progress;
            set => MoveTo(value * Duration);
        }

        #region Duration

        public float Duration
        {
            get
            {
                float total = 0;
                int count = this.Animations.Count;
                for (int i = 0; i < count; ++i)
                    total += Animations[i].Duration;
                return total;
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// With a duration of 4, time 5 gives progress 1 and overflow 1, time 2 gives 0.5 and no
        /// overflow, and time -1 gives 0 with overflow -1. ProgressChanged is true only when the
        /// stored fraction actually differs.
        /// </summary>
        private void UpdateProgress(float time, float duration, out PlayableInfo info)
        {
            info.Duration = duration;
            float newProgress = time;

            if (newProgress <= 0)
            {
                info.TimeOverflow = newProgress;
                newProgress = 0;
            }
            else if (newProgress >= info.Duration)
            {
                info.TimeOverflow = newProgress - info.Duration;
                newProgress = 1;
            }
            else
            {
                info.TimeOverflow = 0;
                newProgress /= info.Duration;
            }

            if (info.ProgressChanged = _Progress != newProgress)
                _Progress = newProgress;
        }

        #endregion

        #region Common

        private float GetChildrenDurations(out Utils.Tuple<IPlayable, float>[] animations)
        {
            int i = 0;
            IPlayable child = null;
            float length = 0, sum = 0;

            animations = new Utils.Tuple<IPlayable, float>[this.Animations.Count];

            for (; i < animations.Length; ++i)
            {
                child = Animations[i];
                length = child.Duration;
                sum += length;
                animations[i] = new Utils.Tuple<IPlayable, float>(child, length);
            }

            return sum;
        }

        /// <summary>
        /// With child lengths 2, 3 and 1 and time 3.5, the first child moves to 2, the second to
        /// 1.5 and the third to 0, and CurrentAnimationIndex becomes 1; a time at or past the total
        /// leaves the last child current.
        /// </summary>
        private void MoveChildrenTo(Utils.Tuple<IPlayable, float>[] animations, float time)
        {
            int i = 0;
            IPlayable child = null;
            float length = 0, sum = 0;

            for (; i < animations.Length; ++i)
            {
                child = animations[i].Item1;
                length = animations[i].Item2;
                sum += length;

                CurrentAnimationIndex = i;
                CurrentAnimation = child;

                // we have to start animating from here
                if (time < sum)
                {
                    child.MoveTo(time - (sum - length));
                    i++;
                    break;
                }

                // we can just instantly set the progress to max
                child.MoveTo(length);
            }

            // stop all the animations after this moment
            for (; i < animations.Length; ++i)
                animations[i].Item1.MoveTo(0);
        }

        #endregion

        #region Step

        public void Step(float time, out PlayableInfo info)
        {
            Utils.Tuple<IPlayable, float>[] animations;

            var sum = this.GetChildrenDurations(out animations);
            // Step takes a relative delta, so the current position is added back first: with sum 4
            // and progress 0.25, Step(0.5) targets time 1.5.
            time += _Progress * sum;
            UpdateProgress(time, sum, out info);

            MoveChildrenTo(animations, time);
        }

        public void Step(float time)
        {
            Step(time, out _);
        }

        #endregion

        #region MoveTo

        public void MoveTo(float time, out PlayableInfo info)
        {
            Utils.Tuple<IPlayable, float>[] animations;

            UpdateProgress(time, this.GetChildrenDurations(out animations), out info);
            MoveChildrenTo(animations, time);
        }

        public void MoveTo(float time)
        {
            MoveTo(time, out _);
        }

        #endregion
    }
}
