/*
 * Tests the tweening library in two parts. Part A drives the plain clips, collections, timelines,
 * interpolators and Bézier handle rules directly, with expected values worked out by hand. Part B
 * builds GameObject scenes from visual timelines, keyframe children, clips, listeners and a
 * VisualPlayer, then advances them with Host.Frame or Host.Run before asserting. The builders at
 * the top place each keyframe child at x = time, give light clips two keys so the value equals
 * elapsed clip time, and return players already set to Play, so most expected numbers can be
 * derived from elapsed time alone.
 */
using System;
using System.Linq;
using Tween;
using Tween.Bezier;
using Tween.Timeline;
using UnityEngine;
using Xunit;

public class TweenTests
{
	// --- builders: keyframe children, clips with their listeners, players ---

	static VisualGenericFloatKeyframe FloatKey(GameObject timeline, float time, float value)
	{
		// The child is placed at x = time as well as given that Time, so its position matches its
		// time until a timeline rewrites the time; B1's gizmo check depends on those positions.
		VisualGenericFloatKeyframe key = Level.Child(timeline, "Key", new Vector3(time, 0f, 0f)).AddComponent<VisualGenericFloatKeyframe>();
		key.Time = time;
		key.Value = value;
		return key;
	}

	static VisualBezierControlPointKeyframe BezierKey(GameObject timeline, float time, Vector3 position, Vector3 left, bool mirror)
	{
		// The left handle becomes a child of the point, so its offset is local: a point at (4,0,4)
		// with left (0,0,-1) puts the handle at (4,0,3) in world space.
		GameObject point = Level.Child(timeline, "Point", position);
		VisualBezierControlPointKeyframe key = point.AddComponent<VisualBezierControlPointKeyframe>();
		key.Time = time;
		key.Mirror = mirror;
		key.LeftHandle = Level.Child(point, "Left", left).transform;
		// The right handle starts on the point itself, so for a key with Mirror false it carries
		// no shape until a test moves it.
		key.RightHandle = Level.Child(point, "Right", Vector3.zero).transform;
		return key;
	}

	static Transform Pose(Vector3 position, float yaw, float scale)
	{
		Transform pose = new GameObject("Pose").transform;
		pose.position = position;
		pose.rotation = Quaternion.Euler(0f, yaw, 0f);
		pose.localScale = Vector3.one * scale;
		return pose;
	}

	// A light whose intensity follows 0 → duration over duration seconds.
	static VisualFloatClip LightClip(Light light, float duration, VisualEasing easing = VisualEasing.Linear)
	{
		// The timeline and the clip sit on one object, and both listeners are on that same object
		// too; B2 reads both intensity and range, and both must follow the same value.
		GameObject go = new GameObject("LightClip");
		go.AddComponent<VisualFloatTimeline>();
		FloatKey(go, 0f, 0f);
		// Keys 0→0 and duration→duration make the value equal elapsed clip time under Linear
		// easing; for example, 0.5 s into a 2 s clip gives 0.5.
		FloatKey(go, duration, duration);
		VisualFloatClip clip = go.AddComponent<VisualFloatClip>();
		clip.Easing = easing;
		go.AddComponent<LightIntesityListener>().Light = light;
		go.AddComponent<LightRangeListener>().Light = light;
		return clip;
	}

	static VisualPlayer Player(VisualPlayable playable, VisualPlayer.LoopMode loop)
	{
		VisualPlayer player = new GameObject("Player").AddComponent<VisualPlayer>();
		player.Playable = playable;
		player.Loop = loop;
		// The state is set to Play here, so playback advances on the first Host frame without a
		// separate Play call.
		player.State = VisualPlayer.PlayMode.Play;
		return player;
	}

	/// <summary>
	/// The message prints both vectors, so a failing trace shows both numbers.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(expected == actual, expected + " != " + actual); }

	static void Near(Quaternion expected, Quaternion actual) { Assert.True(expected == actual, expected + " != " + actual); }

	/// <summary>
	/// Duration and TimeOverflow are compared to four decimals; ProgressChanged must match exactly.
	/// </summary>
	static void Info(PlayableInfo info, float duration, bool changed, float overflow)
	{
		Assert.Equal(duration, info.Duration, 4);
		Assert.Equal(changed, info.ProgressChanged);
		Assert.Equal(overflow, info.TimeOverflow, 4);
	}

	// --- A. library ---

	[Fact]
	public void A1_Easing()
	{
		// One midpoint value per easing, indexed by the enum's integer value; the length check
		// below forces a new entry whenever an easing is added.
		float[] mid = { 0.5f, 0.25f, 0.75f, 0.5f, 0.125f, 0.875f, 0.5f, 0.0625f, 0.9375f, 0.5f,
			0.03125f, 0.96875f, 0.5f, 0.292893f, 0.707107f, 0.5f, 0.03125f, 0.96875f, 0.5f,
			0.133975f, 0.866025f, 0.5f, 0f, 1f, 0.5f, -0.087698f, 1.087698f, 0.5f, 0.234375f, 0.765625f, 0.5f };
		VisualEasing[] values = (VisualEasing[])Enum.GetValues(typeof(VisualEasing));
		Assert.Equal(mid.Length, values.Length);
		foreach (VisualEasing value in values)
		{
			string name = value.ToString();
			// InOut is tested before Out because it also ends in "Out"; for example,
			// "QuadraticInOut" gives the nested type Quadratic and the method InOut, while Linear
			// has no nested type.
			string part = name == "Linear" ? null : name.EndsWith("InOut") ? "InOut" : name.EndsWith("Out") ? "Out" : "In";
			Func<float, float> named = part == null ? Easing.Linear : (Func<float, float>)Delegate.CreateDelegate(typeof(Func<float, float>),
				typeof(Easing).GetNestedType(name.Substring(0, name.Length - part.Length)).GetMethod(part));
			Func<float, float> f = value.Function();
			Assert.Equal(0f, named(0f), 5);
			Assert.Equal(1f, named(1f), 5);
			Assert.Equal(mid[(int)value], named(0.5f), 4);
			// Both checks use exact equality: the enum's Function() must give the same float as
			// the reflected method at 0.3 and 0.8.
			Assert.Equal(named(0.3f), f(0.3f));
			Assert.Equal(named(0.8f), f(0.8f));
		}
	}

	[Fact]
	public void A2_Clips()
	{
		// The constructor value 2 becomes the head key at time 0, and the key at 4 makes the
		// duration 4.
		DynamicTimeline<float> timeline = new DynamicTimeline<float>(2f);
		timeline.SetKeyframe(4f, 10f);
		Clip<float, float> clip = new Clip<float, float>(timeline, Easing.Quadratic.In, Interpolation.Linear.Value);
		Assert.Equal(2f, clip.Value);
		Assert.Equal(2f, new Clip<float, float>(timeline, Interpolation.Linear.Value).Value);
		PlayableInfo info;
		clip.Step(2f, out info);
		Info(info, 4f, true, 0f);
		Assert.Equal(4f, clip.Value, 4); // 2 + 8 * 0.25
		// MoveTo(1) gives progress 0.25; Quadratic.In makes that 0.0625, and 2 + 8 × 0.0625 = 2.5.
		clip.MoveTo(1f, out info);
		Info(info, 4f, true, 0f);
		Assert.Equal(2.5f, clip.Value, 4);
		// Moving again to the same time leaves progress as it was, so ProgressChanged is false.
		clip.MoveTo(1f, out info);
		Assert.False(info.ProgressChanged);

		FromToClip<float, float> fromTo = new FromToClip<float, float>(2f, 6f, 4f, Easing.Linear, Mathf.Lerp);
		Assert.Equal(2f, fromTo.Value);
		fromTo.Step(1f, out info);
		Info(info, 4f, true, 0f);
		Assert.Equal(3f, fromTo.Value, 4);
		// Set keeps the current time of 1 of 4, so progress stays 0.25 and the value becomes 8 ×
		// 0.25 = 2.
		fromTo.Set(0f, 8f);
		Assert.Equal(2f, fromTo.Value, 4);
		// Changing Easing takes effect at once without a step: 0.25 eases to 0.0625, and 8 ×
		// 0.0625 = 0.5.
		fromTo.Easing = Easing.Quadratic.In;
		Assert.Equal(0.5f, fromTo.Value, 4);
		// The custom interpolation ignores a, and with a = 0 it gives the same 0.5 as Lerp.
		fromTo.Interpolation = (a, b, p) => b * p;
		Assert.Equal(0.5f, fromTo.Value, 4);
		// This overload also moves time to 2, so progress 0.5 eases to 0.25 and b × p = 4 × 0.25 =
		// 1.
		fromTo.Set(0f, 4f, 2f, out info);
		Info(info, 4f, true, 0f);
		Assert.Equal(1f, fromTo.Value, 4);
		fromTo.Set(0f, 8f, 2f); // same time, new ends
		Assert.Equal(2f, fromTo.Value, 4);

		BlankClip blank = new BlankClip(2f);
		blank.Step(1f, out info);
		Info(info, 2f, true, 0f);
		Assert.Equal(0.5f, blank.Progress);
	}

	// Time past either end is handed back as signed overflow; a clip of no length is already over.
	[Fact]
	public void A2_Overflow()
	{
		FromToClip<float, float> clip = new FromToClip<float, float>(0f, 10f, 2f, Mathf.Lerp);
		PlayableInfo info;
		// Time reaches 1.5; the next step of 1 would reach 2.5, so it stops at 2 and hands back
		// 0.5.
		clip.Step(1.5f);
		clip.Step(1f, out info);
		Info(info, 2f, true, 0.5f);
		Assert.Equal(10f, clip.Value);
		// From 2, a step of -3 would reach -1, so it stops at 0 with overflow -1.
		clip.Step(-3f, out info);
		Info(info, 2f, true, -1f);
		Assert.Equal(0f, clip.Value);

		// A negative length is treated as 0: progress cannot change, and the whole step of 0.25
		// comes back as overflow.
		BlankClip none = new BlankClip(-1f);
		none.Step(0.25f, out info);
		Info(info, 0f, false, 0.25f);

		Track track = new Track();
		track.Animations.Add(new BlankClip(1f));
		track.Animations.Add(new BlankClip(2f));
		// The track's length is the sum 1 + 2 = 3, so moving to 4 overflows by 1.
		track.MoveTo(4f, out info);
		Info(info, 3f, true, 1f);
		Sequence sequence = new Sequence();
		sequence.Animations.Add(new BlankClip(1f));
		// The sequence is already at 0, so moving to -2 changes nothing and all of -2 comes back.
		sequence.MoveTo(-2f, out info);
		Info(info, 1f, false, -2f);
	}

	[Fact]
	public void A3_SequenceAndTrack()
	{
		FromToClip<float, float> a = new FromToClip<float, float>(0f, 10f, 2f, Mathf.Lerp);
		FromToClip<float, float> b = new FromToClip<float, float>(0f, 10f, 4f, Mathf.Lerp);
		Sequence sequence = new Sequence();
		sequence.Animations.Add(a);
		sequence.Animations.Add(b);
		// A sequence runs its children together, so its length is the longest child, 4, not the
		// sum.
		Assert.Equal(4f, sequence.Duration);
		sequence.Step(1f);
		Assert.Equal(5f, a.Value, 4);
		Assert.Equal(2.5f, b.Value, 4);
		// At time 3, a has clamped at its end while b is at 3/4, giving 7.5 and an overall
		// progress of 3/4.
		sequence.Step(2f);
		Assert.Equal(10f, a.Value, 4);
		Assert.Equal(7.5f, b.Value, 4);
		Assert.Equal(0.75f, sequence.Progress, 4);

		FromToClip<float, float> c = new FromToClip<float, float>(0f, 10f, 1f, Mathf.Lerp);
		Track track = new Track();
		track.Animations.Add(a);
		track.Animations.Add(b);
		track.Animations.Add(c);
		// A track plays its children one after another: 2 + 4 + 1 = 7, even though a and b are
		// also in the sequence above.
		Assert.Equal(7f, track.Duration);
		// At time 3, a is done (2 s) and b is 1 s into its 4 s, so b shows 2.5 and the current
		// index is 1.
		track.MoveTo(3f);
		Assert.Equal(10f, a.Value, 4);
		Assert.Equal(2.5f, b.Value, 4);
		Assert.Equal(1, track.CurrentAnimationIndex);
		// The time becomes 6.5: b ends at 6 and c is 0.5 into its 1 s, giving 5.
		track.Step(3.5f);
		Assert.Equal(10f, b.Value, 4);
		Assert.Equal(5f, c.Value, 4);
		// Going back to time 0.5 puts a at 2.5 and resets the later children b and c to their
		// starts, not just the current one.
		track.Progress = 0.5f / 7f;
		Assert.Equal(2.5f, a.Value, 4);
		Assert.Equal(0f, b.Value, 4);
		Assert.Equal(0f, c.Value, 4);
	}

	[Fact]
	public void A4_Timelines()
	{
		DynamicTimeline<float> timeline = new DynamicTimeline<float>(1f);
		timeline.SetKeyframe(2f, 5f);
		// Setting a time that already has a key replaces its value, so the key at 1 ends with 4
		// and the count is 4, including the head at 0.
		timeline.SetKeyframe(1f, 3f);
		timeline.SetKeyframe(1f, 4f);
		timeline.SetKeyframe(4f, 9f);
		Assert.Equal(4, timeline.Count);
		Assert.Equal(4f, timeline.Duration);
		Assert.Equal(new[] { 0f, 1f, 2f, 4f }, new[] { 0, 1, 2, 3 }.Select(i => timeline.GetKeyframeByIndex(i).Time));
		Assert.Equal(4f, timeline.GetKeyframeByIndex(1).Value);
		timeline.SetKeyframeValueByIndex(2, 6f);
		Assert.Equal(6f, timeline.GetKeyframeByIndex(2).Value);

		StaticTimeline<float> still = timeline.ToStatic();
		Keyframe<float> from, to;
		// For a time between keys, from and to are the keys on either side; at exactly 2, and past
		// the end at 9, to is the key at or before that time.
		still.FindFromAndTo(1.5f, out from, out to);
		Assert.Equal(1f, from.Time);
		Assert.Equal(2f, to.Time);
		still.FindFromAndTo(2f, out from, out to);
		Assert.Equal(2f, to.Time);
		still.FindFromAndTo(9f, out from, out to);
		Assert.Equal(4f, to.Time);
		// The static copy is separate from its source: writing 7 into it leaves the dynamic
		// timeline at 9, while ToDynamic carries the 7 over.
		still.SetKeyframeByIndex(3, 7f);
		Assert.Equal(9f, timeline.GetKeyframeByIndex(3).Value);
		DynamicTimeline<float> again = still.ToDynamic();
		Assert.Equal(4, again.Count);
		Assert.Equal(4f, again.Duration);
		Assert.Equal(7f, again.GetKeyframeByIndex(3).Value);

		// Removing by time returns the removed value, and the duration shrinks to the new last key
		// at 2.
		Assert.Equal(9f, timeline.RemoveKeyframeByTime(4f));
		Assert.Equal(2f, timeline.Duration);
		// The key at 1 (value 4) moves to 3, so the order becomes 0, 2, 3 and the key at 2 (value
		// 6) moves to index 1.
		timeline.MoveKeyframe(1f, 3f);
		Assert.Equal(3, timeline.Count);
		Assert.Equal(3f, timeline.Duration);
		Assert.Equal(4f, timeline.GetKeyframeByIndex(2).Value);
		Assert.Equal(6f, timeline.GetKeyframeByIndex(1).Value);
	}

	// The head at 0 cannot go, an unknown time is no key, and no key lies before 0.
	[Fact]
	public void A4_RefusedKeyframes()
	{
		DynamicTimeline<float> timeline = new DynamicTimeline<float>(1f);
		timeline.SetKeyframe(2f, 5f);
		// Each refused call throws and leaves the timeline as it was, as the count and duration
		// checks show.
		Assert.Throws<UnauthorizedAccessException>(() => timeline.RemoveKeyframeByTime(0f));
		Assert.Throws<ArgumentException>(() => timeline.RemoveKeyframeByTime(3f));
		Assert.Throws<ArgumentException>(() => timeline.SetKeyframe(-1f, 0f));
		Assert.Throws<ArgumentException>(() => new Keyframe<float>(-0.5f, 0f));
		Assert.Throws<ArgumentException>(() => timeline.MoveKeyframe(2f, -1f));
		Assert.Equal(2, timeline.Count);
		Assert.Equal(2f, timeline.Duration);
	}

	[Fact]
	public void A5_Interpolation()
	{
		DynamicTimeline<Vector3> positions = new DynamicTimeline<Vector3>(Vector3.zero);
		positions.SetKeyframe(2f, new Vector3(4f, 0f, 0f));
		// The argument is progress over the whole timeline: 0.25 of 2 s is 0.5 s, halfway to x =
		// 4, giving x = 1.
		Near(new Vector3(1f, 0f, 0f), Interpolation.Linear.Position(positions, 0.25f));
		DynamicTimeline<Vector2> flat = new DynamicTimeline<Vector2>(Vector2.zero);
		flat.SetKeyframe(2f, new Vector2(0f, 4f));
		Assert.Equal(3f, Interpolation.Linear.Position2D(flat, 0.75f).y, 4);
		DynamicTimeline<Quaternion> turns = new DynamicTimeline<Quaternion>(Quaternion.identity);
		turns.SetKeyframe(1f, Quaternion.Euler(0f, 90f, 0f));
		Assert.Equal(45f, Interpolation.Linear.Rotation(turns, 0.5f).eulerAngles.y, 3);
		DynamicTimeline<float> values = new DynamicTimeline<float>(0f);
		values.SetKeyframe(1f, 2f);
		values.SetKeyframe(3f, 6f);
		// Progress 2/3 of 3 s is time 2, halfway between the keys 2 and 6, giving 4.
		Assert.Equal(4f, Interpolation.Linear.Value(values, 2f / 3f), 4);

		TRS a = new TRS(Vector3.zero, Quaternion.identity, Vector3.one);
		TRS b = new TRS(new Vector3(0f, 0f, 2f), Quaternion.Euler(0f, 90f, 0f), Vector3.one * 3f);
		DynamicTimeline<TRS> poses = new DynamicTimeline<TRS>(a);
		poses.SetKeyframe(1f, b);
		TRS half = Interpolation.Linear.Transform(poses, 0.5f);
		Near(new Vector3(0f, 0f, 1f), half.Position);
		Assert.Equal(45f, half.Rotation.eulerAngles.y, 3);
		Near(Vector3.one * 2f, half.Scale);
		// Slerp sweeps the position along an arc and blends its length: from (1,0,0) to (0,0,2)
		// the halfway point lies at 45° with length 1.5, so each of x and z is 1.5/√2 = 0.75·√2.
		TRS arc = TRS.Slerp(new TRS(Vector3.right, Quaternion.identity, Vector3.one), b, 0.5f);
		Near(new Vector3(Mathf.Sqrt(2f), 0f, Mathf.Sqrt(2f)) * 0.75f, arc.Position);

		BezierControlPoint start = new BezierControlPoint();
		start.RightHandle = new Vector3(0f, 0f, 1f);
		// With MoveHandlesAlong, moving Position to (4,0,4) carries the left handle from (0,0,-1)
		// to (4,0,3).
		BezierControlPoint end = new BezierControlPoint { MoveHandlesAlong = true };
		end.LeftHandle = new Vector3(0f, 0f, -1f);
		end.Position = new Vector3(4f, 0f, 4f);
		Near(new Vector3(4f, 0f, 3f), end.LeftHandle);
		DynamicTimeline<BezierControlPoint> curve = new DynamicTimeline<BezierControlPoint>(start);
		curve.SetKeyframe(2f, end);
		// The control points are (0,0,0), (0,0,1), (4,0,3) and (4,0,4); at t = 0.5 the cubic
		// weights 1,3,3,1 over 8 give (16/8, 0, 16/8) = (2,0,2).
		Near(new Vector3(2f, 0f, 2f), Interpolation.Bezier.Position(curve, 0.5f));
		BezierCurvePoint point = Interpolation.Bezier.Transform(curve, 0.5f);
		Near(new Vector3(2f, 0f, 2f), point.Position);
		// The velocity is the derivative in curve parameter, not time: 3 × (0.25·(0,0,1) +
		// 0.5·(4,0,2) + 0.25·(0,0,1)) = (6,0,4.5), whose unit vector (length 7.5) is (0.8,0,0.6).
		Near(new Vector3(6f, 0f, 4.5f), point.Velocity);
		Near(new Vector3(0.8f, 0f, 0.6f), point.Direction);
		Near(Quaternion.LookRotation(point.Velocity), point.Rotation);
		// At t = 1 only the last span counts: 3 × ((4,0,4) − (4,0,3)) = (0,0,3).
		Near(new Vector3(0f, 0f, 3f), Interpolation.Bezier.Transform(curve, 1f).Velocity);
	}

	// Setting one handle rewrites the other as its HandleType says; Free leaves it alone.
	[Fact]
	public void A5_HandleTypes()
	{
		// The entry at each type's integer value is the right handle expected after the left moves
		// from (-1,0,0) to (0.6,0.8,0), starting from a right handle of (2,0,0): unchanged, the
		// opposite direction at the old length 2, the same length with y flipped, or the exact
		// mirror at length 1.
		Vector3[] expected = { new Vector3(2f, 0f, 0f), new Vector3(-1.2f, -1.6f, 0f), new Vector3(1.2f, -1.6f, 0f), new Vector3(-0.6f, -0.8f, 0f) };
		foreach (BezierHandleType type in Enum.GetValues(typeof(BezierHandleType)))
		{
			BezierControlPoint point = new BezierControlPoint();
			point.LeftHandle = new Vector3(-1f, 0f, 0f);
			point.RightHandle = new Vector3(2f, 0f, 0f);
			point.HandleType = type;
			point.LeftHandle = new Vector3(0.6f, 0.8f, 0f);
			Near(expected[(int)type], point.RightHandle);
		}
		// The right handle at offset (0,0,2) from (1,1,1) yields the left at (0,0,-2) from it;
		// moving Position afterwards leaves both handles where they are.
		BezierControlPoint moved = new BezierControlPoint { HandleType = BezierHandleType.Auto, Position = Vector3.one };
		moved.RightHandle = new Vector3(1f, 1f, 3f);
		Near(new Vector3(1f, 1f, -1f), moved.LeftHandle);
		moved.Position = Vector3.zero;
		Near(new Vector3(1f, 1f, -1f), moved.LeftHandle);
		BezierControlPoint aligned = new BezierControlPoint { Position = new Vector3(10f, 0f, 0f), LeftHandle = new Vector3(9f, 0f, 0f), RightHandle = new Vector3(11f, 0f, 0f), HandleType = BezierHandleType.Aligned };
		// The left handle takes the opposite direction but keeps its own length: length 1 gives
		// (10,0,-1), and later length 3 gives (10,0,-3).
		aligned.RightHandle = new Vector3(10f, 0f, 3f);
		Near(new Vector3(10f, 0f, -1f), aligned.LeftHandle);
		aligned.LeftHandle = new Vector3(10f, 0f, 8f);
		Near(new Vector3(10f, 0f, -3f), aligned.RightHandle);
		BezierControlPoint vector = new BezierControlPoint { Position = new Vector3(10f, 0f, 0f), LeftHandle = new Vector3(9f, 0f, 0f), RightHandle = new Vector3(12f, 0f, 0f), HandleType = BezierHandleType.Vector };
		// The offset (0.6,0.8) gives the other side (1.2,-1.6), and (0,3) gives (0,-1): the other
		// handle keeps its length while x is kept and y flipped.
		vector.LeftHandle = new Vector3(10.6f, 0.8f, 0f);
		Near(new Vector3(11.2f, -1.6f, 0f), vector.RightHandle);
		vector.RightHandle = new Vector3(10f, 3f, 0f);
		Near(new Vector3(10f, -1f, 0f), vector.LeftHandle);
	}

	// --- B. visual components in a scene ---

	[Fact]
	public void B1_VisualTimelines()
	{
		Host.Reset();
		GameObject floats = new GameObject("Floats");
		VisualFloatTimeline timeline = floats.AddComponent<VisualFloatTimeline>();
		FloatKey(floats, 2f, 5f);
		VisualGenericFloatKeyframe early = FloatKey(floats, 1f, 1f);
		VisualGenericFloatKeyframe kept = FloatKey(floats, 1f, 2f);
		FloatKey(floats, 3f, 7f);
		FloatKey(floats, 3f, 8f);
		// All keys are read on this frame: the lowest time (1) is moved to the head at 0, and for
		// equal times the later child wins, so the values are 2, 5 and 8 and the keys with values
		// 1 and 7 drop out.
		Host.Frame();
		Assert.Equal(3, timeline.Timeline.Count);
		Assert.Equal(new[] { 0f, 2f, 3f }, new[] { 0, 1, 2 }.Select(i => timeline.Timeline.GetKeyframeByIndex(i).Time));
		Assert.Equal(new[] { 2f, 5f, 8f }, new[] { 0, 1, 2 }.Select(i => timeline.Timeline.GetKeyframeByIndex(i).Value));
		Assert.Equal(0f, kept.Time);
		// Editing a keyframe component reaches the timeline only on the next frame.
		kept.Value = 6f;
		Host.Frame();
		Assert.Equal(6f, timeline.Timeline.GetKeyframeByIndex(0).Value);
		floats.SendMessage("OnDrawGizmos");
		// Three kept keys make two recorded lines, one of them joining the objects at x = 2 and x
		// = 3.
		Assert.Equal(2, Gizmos.lines.Count);
		Assert.Contains(Gizmos.lines, l => l.Key == new Vector3(2f, 0f, 0f) && l.Value == new Vector3(3f, 0f, 0f));
		GameObject ties = new GameObject("Ties");
		VisualFloatTimeline tied = ties.AddComponent<VisualFloatTimeline>();
		FloatKey(ties, 1f, 10f);
		FloatKey(ties, 1f, 20f);
		FloatKey(ties, 0f, 30f);
		Host.Frame();
		Assert.Equal(20f, tied.Timeline.GetKeyframeByIndex(1).Value); // the later of equal times

		GameObject poses = new GameObject("Poses");
		poses.transform.localScale = Vector3.one * 3f;
		VisualTRSTimeline trs = poses.AddComponent<VisualTRSTimeline>();
		VisualTRSReferenceKeyframe reference = Level.Child(poses, "Ref", Vector3.zero).AddComponent<VisualTRSReferenceKeyframe>();
		reference.Transform = Pose(new Vector3(1f, 2f, 3f), 0f, 2f);
		VisualTRSLookAtKeyframe lookAt = Level.Child(poses, "LookAt", Vector3.zero).AddComponent<VisualTRSLookAtKeyframe>();
		lookAt.Time = 1f;
		lookAt.Target = Pose(new Vector3(5f, 0f, 0f), 0f, 1f);
		VisualTRSLookRotationKeyframe look = Level.Child(poses, "Look", Vector3.one).AddComponent<VisualTRSLookRotationKeyframe>();
		look.Time = 2f;
		look.From = reference.Transform;
		look.To = lookAt.Target;
		look.LocalScale = false;
		// The keys are the reference pose, a look from this object toward (5,0,0) giving yaw 90,
		// and a look from (1,2,3) to (5,0,0), which is the direction (4,-2,-3).
		Host.Frame();
		Near(new Vector3(1f, 2f, 3f), trs.Timeline.GetKeyframeByIndex(0).Value.Position);
		Assert.Equal(90f, trs.Timeline.GetKeyframeByIndex(1).Value.Rotation.eulerAngles.y, 3);
		TRS last = trs.Timeline.GetKeyframeByIndex(2).Value;
		// The Look child sits at local (1,1,1) under a parent scaled by 3, so its world position
		// is (3,3,3); LocalScale false yields the world scale 3.
		Near(new Vector3(3f, 3f, 3f), last.Position);
		Near(Quaternion.LookRotation(new Vector3(4f, -2f, -3f)), last.Rotation);
		Near(Vector3.one * 3f, last.Scale);

		GameObject path = new GameObject("Path");
		VisualBezierControlPointTimeline curve = path.AddComponent<VisualBezierControlPointTimeline>();
		VisualBezierControlPointKeyframe mirrored = BezierKey(path, 0f, Vector3.zero, new Vector3(-1f, 0f, 0f), true);
		VisualBezierControlPointKeyframe free = BezierKey(path, 2f, new Vector3(4f, 0f, 4f), new Vector3(0f, 0f, -1f), false);
		Host.Frame();
		// A mirrored key rewrites its right handle as the reflection of the left one, (-1,0,0) →
		// (1,0,0).
		Near(new Vector3(1f, 0f, 0f), mirrored.RightHandle.position);
		mirrored.RightHandle.position = new Vector3(0f, 0f, 2f);
		free.RightHandle.position = new Vector3(4f, 1f, 4f);
		// Two frames at 60 per second are run before the moved handles are read back.
		Host.Run(2f / 60f);
		BezierControlPoint first = curve.Timeline.GetKeyframeByIndex(0).Value;
		// Moving the mirrored right handle updates both the timeline value and the left handle
		// object.
		Near(new Vector3(0f, 0f, -2f), first.LeftHandle);
		Near(new Vector3(0f, 0f, -2f), mirrored.LeftHandle.position);
		BezierControlPoint second = curve.Timeline.GetKeyframeByIndex(1).Value;
		// The unmirrored key keeps its left handle at (4,0,3) and takes the moved right handle as
		// it is.
		Near(new Vector3(4f, 0f, 3f), second.LeftHandle);
		Near(new Vector3(4f, 1f, 4f), second.RightHandle);
	}

	[Fact]
	public void B2_VisualClipsAndListeners()
	{
		Host.Reset();
		Light light = new GameObject("Light").AddComponent<Light>();
		Player(LightClip(light, 2f, VisualEasing.QuadraticIn), VisualPlayer.LoopMode.None);
		Host.Frame(0.5f);
		Assert.Equal(0.125f, light.intensity, 4); // 2 * 0.25²
		Host.Frame(1f);
		// At 1.5 s, progress 0.75 eases to 0.5625, and × 2 gives 1.125; the range listener gets
		// the same value.
		Assert.Equal(1.125f, light.intensity, 4);
		Assert.Equal(1.125f, light.range, 4);

		GameObject poses = new GameObject("Poses");
		poses.AddComponent<VisualTRSTimeline>();
		Level.Child(poses, "From", Vector3.zero).AddComponent<VisualTRSReferenceKeyframe>().Transform = Pose(Vector3.zero, 0f, 1f);
		VisualTRSReferenceKeyframe to = Level.Child(poses, "To", Vector3.zero).AddComponent<VisualTRSReferenceKeyframe>();
		to.Time = 2f;
		to.Transform = Pose(new Vector3(4f, 0f, 0f), 90f, 3f);
		VisualTRSClip clip = poses.AddComponent<VisualTRSClip>();
		GameObject parent = new GameObject("Parent");
		parent.transform.position = new Vector3(0f, 10f, 0f);
		parent.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		Transform target = Level.Child(parent, "Target", Vector3.zero).transform;
		VisualTRSListener listener = poses.AddComponent<VisualTRSListener>();
		listener.Transform = target;
		listener.LocalPosition = true;
		listener.LocalRotation = true;
		Player(clip, VisualPlayer.LoopMode.None);
		Host.Frame(1f);
		// At 1 s the pose is halfway: (2,0,0), yaw 45, scale 2; as a local position under a parent
		// yawed 90 at (0,10,0), it lands at (0,10,-2) in world space.
		Near(new Vector3(0f, 10f, -2f), target.position);
		Near(Quaternion.Euler(0f, 45f, 0f), target.localRotation);
		Near(Vector3.one * 2f, target.localScale);
		listener.LocalPosition = false;
		listener.SetRotation = false;
		listener.LocalScale = false;
		// At 1.5 s the position is 3/4 of (4,0,0), set in world space; rotation is not written, so
		// it stays at 45; scale is 1 + 2 × 0.75 = 2.5.
		Host.Frame(0.5f);
		Near(new Vector3(3f, 0f, 0f), target.position);
		Near(Quaternion.Euler(0f, 45f, 0f), target.localRotation);
		Near(Vector3.one * 2.5f, target.localScale);
		// The listener writes only its Transform, never the clip's own object.
		Near(Vector3.one, poses.transform.localScale);

		GameObject path = new GameObject("Path");
		path.AddComponent<VisualBezierControlPointTimeline>();
		BezierKey(path, 0f, Vector3.zero, new Vector3(0f, 0f, -1f), true);
		BezierKey(path, 2f, new Vector3(4f, 0f, 4f), new Vector3(0f, 0f, -1f), true);
		VisualBezierControlPointClip bezier = path.AddComponent<VisualBezierControlPointClip>();
		bezier.Easing = VisualEasing.QuadraticOut;
		Transform rider = new GameObject("Rider").transform;
		BezierCurvePointListener riderListener = path.AddComponent<BezierCurvePointListener>();
		riderListener.Transform = rider;
		riderListener.Mode = BezierCurvePointListener.CopyMode.Both;
		Player(bezier, VisualPlayer.LoopMode.None);
		// QuadraticOut gives 1 − (1 − p)² = 0.5 when p = 1 − 1/√2, and 2 s × p = 2 − √2; the curve
		// matches A5, hence (2,0,2) facing (0.8,0,0.6).
		Host.Frame(2f - Mathf.Sqrt(2f)); // eased progress 0.5
		Near(new Vector3(2f, 0f, 2f), rider.position);
		Near(Quaternion.LookRotation(new Vector3(0.8f, 0f, 0.6f)), rider.rotation);
		riderListener.Mode = BezierCurvePointListener.CopyMode.Position;
		rider.rotation = Quaternion.identity;
		// With CopyMode.Position the rotation reset just above is left alone, while the position
		// reaches the end key.
		Host.Frame(Mathf.Sqrt(2f)); // the end
		Near(new Vector3(4f, 0f, 4f), rider.position);
		Near(Quaternion.identity, rider.rotation);
	}

	[Fact]
	public void B3_VisualPlayer()
	{
		Host.Reset();
		Light light = new GameObject("Light").AddComponent<Light>();
		VisualPlayer player = Player(LightClip(light, 2f), VisualPlayer.LoopMode.None);
		player.State = VisualPlayer.PlayMode.PlayBackwards; // starts from the end
		Host.Frame(0.5f);
		// A backward player starts at 2, so 0.5 s back gives 1.5.
		Assert.Equal(1.5f, light.intensity, 4);
		player.Play();
		Host.Frame(1f);
		// Forward 1 s from 1.5 would reach 2.5; with LoopMode.None it holds at 2.
		Assert.Equal(2f, light.intensity, 4);
		player.PlayBackwards();
		Host.Frame(0.5f);
		Assert.Equal(1.5f, light.intensity, 4);
		player.Pause();
		Host.Frame(0.5f);
		Assert.Equal(1.5f, light.intensity, 4);
		player.Stop();
		// Stop rewinds to the start at once, without a frame, and leaves the player paused.
		Assert.Equal(0f, light.intensity);
		Assert.Equal(VisualPlayer.PlayMode.Paused, player.State);
		// With true, the backward play restarts from the end, so 0.5 s later it shows 1.5 even
		// though Stop left it at 0.
		player.PlayBackwards(true);
		Host.Frame(0.5f);
		Assert.Equal(1.5f, light.intensity, 4);
		player.Replay();
		Host.Frame(0.5f);
		Assert.Equal(0.5f, light.intensity, 4);
		player.ReplayBackwards();
		player.RefreshMode = VisualPlayer.UpdateMode.FixedUpdate;
		Host.Frame(0.5f);
		// In FixedUpdate mode the same 0.5 s still moves the clip by 0.5, from 2 down to 1.5.
		Assert.Equal(1.5f, light.intensity, 4); // 25 fixed steps
		player.Replay();
		Host.Run(0.5f);
		Assert.Equal(0.5f, light.intensity, 4); // 60 frames a second keep real time

		// A backward player that starts before its clip still starts from the end.
		Host.Reset();
		light = new GameObject("Light").AddComponent<Light>();
		player = new GameObject("Player").AddComponent<VisualPlayer>();
		// The state is set before Playable is assigned, and the backward start from the end still
		// applies.
		player.State = VisualPlayer.PlayMode.PlayBackwards;
		player.Playable = LightClip(light, 2f);
		Host.Frame(0.5f);
		Assert.Equal(1.5f, light.intensity, 4);
	}

	// Repeat wraps (several times in one step if need be), Yoyo bounces, None holds the end.
	[Fact]
	public void B3_LoopModes()
	{
		Host.Reset();
		Light light = new GameObject("Light").AddComponent<Light>();
		VisualPlayer player = Player(LightClip(light, 2f), VisualPlayer.LoopMode.Repeat);
		Host.Frame(1.5f);
		Host.Frame(4.75f);
		// 1.5 + 4.75 = 6.25 s wraps around the 2 s clip three times, leaving 0.25.
		Assert.Equal(0.25f, light.intensity, 4);
		player.PlayBackwards();
		Host.Frame(0.5f);
		// Going back 0.5 from 0.25 passes 0 and wraps to 1.75.
		Assert.Equal(1.75f, light.intensity, 4);
		player.Loop = VisualPlayer.LoopMode.Yoyo;
		Host.Frame(2.5f);
		// Backward 2.5 from 1.75 reaches 0 after 1.75 s and bounces forward 0.75, so the state
		// flips to Play.
		Assert.Equal(0.75f, light.intensity, 4);
		Assert.Equal(VisualPlayer.PlayMode.Play, player.State);
		Host.Frame(5.5f);
		// From 0.75, it goes up 1.25 to 2, down 2 to 0, up 2 to 2, then down 0.25 to 1.75, ending
		// backward.
		Assert.Equal(1.75f, light.intensity, 4);
		Assert.Equal(VisualPlayer.PlayMode.PlayBackwards, player.State);
		player.Loop = VisualPlayer.LoopMode.None;
		Host.Frame(9f);
		// Going backward with no loop, 9 s runs past the start and holds at 0.
		Assert.Equal(0f, light.intensity, 4);
	}

	[Fact]
	public void B4_VisualCollections()
	{
		Host.Reset();
		Light first = new GameObject("First").AddComponent<Light>();
		Light second = new GameObject("Second").AddComponent<Light>();
		VisualBlankClip wait = new GameObject("Wait").AddComponent<VisualBlankClip>();
		wait.Wait = 1f;
		VisualTrack track = new GameObject("Track").AddComponent<VisualTrack>();
		track.Clips = new VisualPlayable[] { LightClip(first, 1f), wait, LightClip(second, 2f) };
		Player(track, VisualPlayer.LoopMode.None);
		Host.Frame(0.5f);
		// Lengths 1 + 1 + 2 give 4.
		Assert.Equal(4f, track.Duration);
		Assert.Equal(0.5f, first.intensity, 4);
		Host.Frame(1f);
		Assert.Equal(1f, first.intensity, 4);
		// At 1.5 s the track is in the wait, so the second light still has the value it was
		// created with; the exact compare shows no listener has written it yet.
		Assert.Equal(1f, second.intensity); // untouched during the wait
		Host.Frame(1f);
		// At 2.5 s the second clip is 0.5 into its own time.
		Assert.Equal(0.5f, second.intensity, 4);

		Host.Reset();
		first = new GameObject("First").AddComponent<Light>();
		second = new GameObject("Second").AddComponent<Light>();
		VisualSequence sequence = new GameObject("Sequence").AddComponent<VisualSequence>();
		// The null entry is skipped: the sequence's length is the longest clip, 2, and both clips
		// start together.
		sequence.Clips = new VisualPlayable[] { LightClip(first, 1f), null, LightClip(second, 2f) };
		Player(sequence, VisualPlayer.LoopMode.None);
		Host.Frame(0.5f);
		Assert.Equal(2f, sequence.Duration);
		Assert.Equal(0.5f, first.intensity, 4);
		Assert.Equal(0.5f, second.intensity, 4);
		Host.Frame(1f);
		Assert.Equal(1f, first.intensity, 4);
		// At 1.5 s the first clip has clamped at its 1 s end while the second reads 1.5.
		Assert.Equal(1.5f, second.intensity, 4);
	}
}
