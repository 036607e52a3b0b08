/*
 * Declares the contract for playable animations: each exposes progress and duration, plus Step and
 * MoveTo calls taking a time that can optionally report results in a PlayableInfo; a collection is
 * itself a playable holding a list of playables.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tween {


	public interface IPlayable {
		float Progress { get; }
		float Duration { get; }
		void Step(float time, out PlayableInfo info);
		void Step(float time);
		void MoveTo(float time, out PlayableInfo info);
		void MoveTo(float time);
	}

	public interface IPlayableCollection : IPlayable {
		List<IPlayable> Animations { get; }
	}

	public struct PlayableInfo {
		public float Duration;
		public bool ProgressChanged;
		public float TimeOverflow;
	}
}
