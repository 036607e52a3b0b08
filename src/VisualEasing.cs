using UnityEngine;
using Tween;

/// <summary>
/// Names an easing curve; the order matches VisualEasingExtensions.Functions.
/// </summary>
public enum VisualEasing {
	Linear,
	QuadraticIn, QuadraticOut, QuadraticInOut,
	CubicIn, CubicOut, CubicInOut,
	QuarticIn, QuarticOut, QuarticInOut,
	QuinticIn, QuinticOut, QuinticInOut,
	SineIn, SineOut, SineInOut,
	ExponentialIn, ExponentialOut, ExponentialInOut,
	CircularIn, CircularOut, CircularInOut,
	ElasticIn, ElasticOut, ElasticInOut,
	BackIn, BackOut, BackInOut,
	BounceIn, BounceOut, BounceInOut
}
