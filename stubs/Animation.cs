// Stand-in for the game engine (not the engine): animators that play named clips and fire their
// events, and animation curves. Controller transitions are not modelled.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2 }

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public float floatParameter;
	}

	public sealed class AnimationClip : Object
	{
		readonly List<AnimationEvent> clipEvents = new List<AnimationEvent>();
		public float length;
		public WrapMode wrapMode;

		public AnimationEvent[] events { get { return clipEvents.ToArray(); } }

		public void AddEvent(AnimationEvent evt)
		{
			clipEvents.Add(evt);
			clipEvents.Sort((a, b) => a.time.CompareTo(b.time));
		}
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public float normalizedTime;

		public bool IsName(string name) { return state == name; }
	}

	public class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		[NonSerialized] string state;
		[NonSerialized] float time;
		[NonSerialized] bool finished;
		[NonSerialized] int plays;
		[NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			if (float.IsNegativeInfinity(normalizedTime) && stateName == state) return;
			state = stateName;
			plays++;
			finished = false;
			AnimationClip clip = Clip;
			time = float.IsNegativeInfinity(normalizedTime) || clip == null ? 0f : normalizedTime * clip.length;
		}

		/// <summary>
		/// A trigger set here is never cleared, and GetBool reads the same names. Unity, by
		/// contrast, resets a trigger when a transition consumes it.
		/// </summary>
		public void SetTrigger(string name) { triggers.Add(name); }

		public bool GetBool(string name) { return triggers.Contains(name); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimationClip clip = Clip;
			float length = clip == null ? 0f : clip.length;
			return new AnimatorStateInfo { state = state, normalizedTime = length > 0 ? time / length : 0f };
		}

		AnimationClip Clip
		{
			get
			{
				if (runtimeAnimatorController == null || state == null) return null;
				foreach (AnimationClip c in runtimeAnimatorController.animationClips)
					if (c != null && c.name == state) return c;
				return null;
			}
		}

		// The controller's first clip stands for its default state.
		internal override void EngineEnable()
		{
			if (state == null && runtimeAnimatorController != null && runtimeAnimatorController.animationClips.Length > 0)
				Play(runtimeAnimatorController.animationClips[0].name);
		}

		internal override void EngineTick(float deltaTime, float unscaledDeltaTime)
		{
			AnimationClip clip = Clip;
			if (!enabled || clip == null || finished || clip.length <= 0f) return;
			int play = plays;
			float from = time, to = time + deltaTime * speed;
			if (clip.wrapMode == WrapMode.Loop)
			{
				while (to >= clip.length)
				{
					if (!Fire(clip, from, clip.length, false, play)) return;
					to -= clip.length;
					from = 0f;
				}
				time = to;
				Fire(clip, from, to, false, play);
			}
			else if (to >= clip.length)
			{
				time = clip.length;
				finished = true;
				Fire(clip, from, clip.length, true, play);
			}
			else
			{
				time = to;
				Fire(clip, from, to, false, play);
			}
		}

		// Sends each event in [from, to) (or [from, to] at the clip's end); false once another
		// state took over.
		bool Fire(AnimationClip clip, float from, float to, bool toEnd, int play)
		{
			foreach (AnimationEvent e in clip.events)
			{
				if (e.time < from || e.time > to || (e.time == to && !toEnd)) continue;
				foreach (Component c in gameObject.components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.destroyed) continue;
					MethodInfo m = World.FindMessage(c.GetType(), e.functionName);
					if (m == null) continue;
					ParameterInfo[] ps = m.GetParameters();
					Type p = ps.Length == 0 ? null : ps[0].ParameterType;
					object value = p == typeof(float) ? e.floatParameter : p == typeof(AnimationEvent) ? e : (object)null;
					World.Notify(c, e.functionName, value);
				}
				if (plays != play || destroyed) return false;
			}
			return true;
		}
	}

	public struct Keyframe
	{
		public float time, value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = (Keyframe[])keys.Clone();
			Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		// Linear between keys, held beyond the ends, 0 with none.
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				if (t > keys[i].time) continue;
				float span = keys[i].time - keys[i - 1].time;
				return span <= 0f ? keys[i].value : keys[i - 1].value + (keys[i].value - keys[i - 1].value) * (t - keys[i - 1].time) / span;
			}
			return keys[keys.Length - 1].value;
		}
	}
}
