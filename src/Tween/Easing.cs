using System;

namespace Tween
{
	/// <summary>
	/// Easing functions.
	/// </summary>
	public static class Easing
	{ 
		/// <summary>
		/// Linear easing.
		/// </summary>
		/// <param name="progress">Progress.</param>
		public static float Linear (float progress)
		{
			return progress;
		}

		/// <summary>
		/// Quadratic easing.
		/// </summary>
		public static class Quadratic
		{
			/// <summary>
			/// Eases in from the start.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float In (float progress)
			{
				// Every curve here maps progress 0 to 0 and 1 to 1, except where noted below.
				return progress * progress;
			}

			/// <summary>
			/// Ease out from the end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float Out (float progress)
			{
				// Equals 1 minus (1 minus progress) squared, e.g. 0.5 gives 0.75.
				return progress * (2 - progress);
			}

			/// <summary>
			/// Ease in and out from the start and end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float InOut (float progress)
			{
				// Doubles progress so each half runs its own curve over 0 to 1; the halves meet at
				// 0.5.
				if ((progress *= 2) < 1) {
					return 0.5f * progress * progress;
				}

				// Pre-decrement shifts the second half to start at zero before the mirrored curve
				// is applied.
				return -0.5f * (--progress * (progress - 2) - 1);
			}
		}

		/// <summary>
		/// Cubic easing.
		/// </summary>
		public static class Cubic
		{
			/// <summary>
			/// Eases in from the start.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float In (float progress)
			{
				return progress * progress * progress;
			}

			/// <summary>
			/// Ease out from the end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float Out (float progress)
			{
				// Pre-decrement makes this (progress minus 1) cubed plus 1, e.g. 0.5 gives 0.875.
				return --progress * progress * progress + 1;
			}

			/// <summary>
			/// Ease in and out from the start and end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float InOut (float progress)
			{
				if ((progress *= 2) < 1) {
					return 0.5f * progress * progress * progress;
				}

				// Shifts progress down by 2 so the upper half mirrors the cubic in, reaching 1 at
				// progress 1.
				return 0.5f * ((progress -= 2) * progress * progress + 2);
			}
		}

		/// <summary>
		/// Quartic easing.
		/// </summary>
		public static class Quartic
		{
			/// <summary>
			/// Eases in from the start.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float In (float progress)
			{
				return progress * progress * progress * progress;
			}

			/// <summary>
			/// Ease out from the end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float Out (float progress)
			{
				// One minus (progress minus 1) to the fourth, e.g. 0.5 gives 0.9375.
				return 1 - --progress * progress * progress * progress;
			}

			/// <summary>
			/// Ease in and out from the start and end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float InOut (float progress)
			{
				if ((progress *= 2) < 1) {
					return 0.5f * progress * progress * progress * progress;
				} 

				// Mirrors the quartic for the second half and scales it into the range 0.5 to 1.
				return -0.5f * ((progress -= 2) * progress * progress * progress - 2);
			}
		}

		/// <summary>
		/// Quintic easing.
		/// </summary>
		public static class Quintic
		{
			/// <summary>
			/// Eases in from the start.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float In (float progress)
			{
				return progress * progress * progress * progress * progress;
			}

			/// <summary>
			/// Ease out from the end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float Out (float progress)
			{
				// (progress minus 1) to the fifth plus 1; at 0.5 this gives 0.96875.
				return --progress * progress * progress * progress * progress + 1;
			}

			/// <summary>
			/// Ease in and out from the start and end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float InOut (float progress)
			{
				if ((progress *= 2) < 1) {
					return 0.5f * progress * progress * progress * progress * progress;
				}

				return 0.5f * ((progress -= 2) * progress * progress * progress * progress + 2);
			}
		}

		/// <summary>
		/// Sinusoidal easing.
		/// </summary>
		public static class Sine
		{
			private const double PI_OVER_2 = 1.5707963267948966;
			
			/// <summary>
			/// Eases in from the start.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float In (float progress)
			{
				// Cosine over a quarter turn; 0 gives 0 and 1 gives 1.
				return (float)(1.0 - Math.Cos (progress * PI_OVER_2));
			}

			/// <summary>
			/// Ease out from the end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float Out (float progress)
			{
				return (float)Math.Sin (progress * PI_OVER_2);
			}

			/// <summary>
			/// Ease in and out from the start and end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float InOut (float progress)
			{
				// Half of a cosine cycle, e.g. 0.5 gives 0.5.
				return (float)(0.5 * (1 - Math.Cos (Math.PI * progress)));
			}
		}

		/// <summary>
		/// Exponential easing.
		/// </summary>
		public static class Exponential
		{
			/// <summary>
			/// Ease in from the start.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float In (float progress)
			{
				// 1024 to the power of progress minus 1 equals 2 to the power of 10 times
				// (progress minus 1); 0 is special-cased because the formula gives about 0.001
				// there.
				return progress == 0f ? 0f : (float)Math.Pow (1024, progress - 1);
			}

			/// <summary>
			/// Ease out from the end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float Out (float progress)
			{
				// 1 is special-cased because the formula stops about 0.001 short of 1.
				if (progress == 1f) {
					return 1f;
				} 

				return (float)(1 - Math.Pow (2, -10 * progress));
			}

			/// <summary>
			/// Ease in and out from the start and end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float InOut (float progress)
			{
				if (progress == 0f) {
					return 0f;
				}

				if (progress == 1f) {
					return 1f;
				}

				// Each half uses the exponential curve at half scale; the ends are pinned by the
				// checks above.
				if ((progress *= 2) < 1) {
					return (float)(0.5 * Math.Pow (1024, progress - 1));
				}

				return (float)(0.5 * (-Math.Pow (2, -10 * --progress) + 2));
			}
		}

		/// <summary>
		/// Circular easing.
		/// </summary>
		public static class Circular
		{
			/// <summary>
			/// Ease in from the start.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float In (float progress)
			{
				// Quarter circle; inputs outside minus 1 to 1 give NaN from the square root.
				return (float)(1.0 - Math.Sqrt (1.0 - (progress * progress)));
			}

			/// <summary>
			/// Ease out from the end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float Out (float progress)
			{
				// Pre-decrement shifts the circle so 0 gives 0 and 1 gives 1.
				return (float)Math.Sqrt (1.0 - (--progress * progress));
			}

			/// <summary>
			/// Ease in and out from the start and end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float InOut (float progress)
			{
				if ((progress *= 2) < 1) {
					return (float)(-0.5 * (Math.Sqrt (1 - progress * progress) - 1));
				}

				// Upper half is shifted by 2 so the square root reaches 1 at progress 1.
				return (float)(0.5 * (Math.Sqrt (1 - (progress -= 2) * progress) + 1));
			}
		}

		/// <summary>
		/// Elastic easing.
		/// </summary>
		public static class Elastic
		{
			/// <summary>
			/// Amplitude; below 1 it is raised to 1 in each method, so the else branch never runs
			/// with this value.
			/// </summary>
			private const double A = 0.1;

			/// <summary>
			/// Oscillation period in progress units.
			/// </summary>
			private const double P = 0.4;

			/// <summary>
			/// Ease in from the start.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float In (float progress)
			{
				if (progress == 0f) {
					return 0f;
				}

				if (progress == 1f) {
					return 1f;
				}

				double s;
				double a = A;
				double p = P;

				if (a < 1) {
					a = 1;
					// With amplitude 1 the phase shift is a quarter period, e.g. 0.4 over 4 gives
					// 0.1.
					s = p / 4;
				} else {
					s = p * Math.Asin (1 / a) / (2 * Math.PI);
				}

				// Pre-decrement makes the exponent 10 times (progress minus 1), so oscillation
				// grows toward the end.
				return (float)(-(a * Math.Pow (2, 10 * --progress) * Math.Sin ((progress - s) * (2 * Math.PI) / p)));
			}

			/// <summary>
			/// Ease out from the end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float Out (float progress)
			{
				if (progress == 0f) {
					return 0f;
				}

				if (progress == 1f) {
					return 1f;
				}

				double s;
				double a = A;
				double p = P;

				if (a < 1) {
					a = 1;
					s = p / 4;
				} else {
					s = p * Math.Asin (1 / a) / (2 * Math.PI);
				}

				// A decaying oscillation around 1, overshooting before it settles.
				return (float)(a * Math.Pow (2, -10 * progress) * Math.Sin ((progress - s) * (2 * Math.PI) / p) + 1);
			}

			/// <summary>
			/// Ease in and out from the start and end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float InOut (float progress)
			{
				if (progress == 0f) {
					return 0f;
				}

				if (progress == 1f) {
					return 1f;
				}

				double s;
				double a = A;
				double p = P;

				if (a < 1) {
					a = 1;
					s = p / 4;
				} else {
					s = p * Math.Asin (1 / a) / (2 * Math.PI);
				}

				if ((progress *= 2) < 1) {
					return (float)(-0.5 * (a * Math.Pow (2, 10 * --progress) * Math.Sin ((progress - s) * (2 * Math.PI) / p)));
				}

				// Pre-decrement shifts the doubled progress back to the 0 to 1 range for the
				// decaying half.
				return (float)(a * Math.Pow (2, -10 * --progress) * Math.Sin ((progress - s) * (2 * Math.PI) / p) * 0.5 + 1);
			}
		}

		/// <summary>
		/// Back easing.
		/// </summary>
		public static class Back
		{
			/// <summary>
			/// Overshoot amount; a larger value pulls further past the ends.
			/// </summary>
			private const float BACK_S = 1.70158f;

			/// <summary>
			/// In-out uses a larger overshoot so each half bends about as far as the single curves.
			/// </summary>
			private const float BACK_S_2 = BACK_S * 1.525f;

			/// <summary>
			/// Ease in from the start.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float In (float progress)
			{
				// Dips below 0 before rising, e.g. 0.2 gives about -0.046.
				return progress * progress * ((BACK_S + 1) * progress - BACK_S);
			}

			/// <summary>
			/// Ease out from the end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float Out (float progress)
			{
				// Pre-decrement centres the curve on the end so it passes 1 and returns.
				return --progress * progress * ((BACK_S + 1) * progress + BACK_S) + 1;
			}

			/// <summary>
			/// Ease in and out from the start and end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float InOut (float progress)
			{
				if ((progress *= 2) < 1) {
					return 0.5f * (progress * progress * ((BACK_S_2 + 1) * progress - BACK_S_2));
				}

				return 0.5f * ((progress -= 2) * progress * ((BACK_S_2 + 1) * progress + BACK_S_2) + 2);
			}
		}

		/// <summary>
		/// Bounce easing.
		/// </summary>
		public static class Bounce
		{
			/// <summary>
			/// The breakpoints split 0 to 1 into bounces with widths in ratio 1, 1, 0.5 and 0.25
			/// over 2.75.
			/// </summary>
			private const float STEP_1 = 1 / 2.75f;

			private const float STEP_2 = 2 / 2.75f;

			private const float STEP_3 = 2.5f / 2.75f;

			/// <summary>
			/// 7.5625 is 2.75 squared, so the first parabola reaches 1 at the first breakpoint.
			/// </summary>
			private const float BASE = 7.5625f;

			/// <summary>
			/// Each subtraction is the centre of a bounce, and its addition is that bounce's low
			/// point, e.g. 0.75 for the second.
			/// </summary>
			private const float SUBTRACTION_1 = 1.5f / 2.75f;

			private const float SUBTRACTION_2 = 2.25f / 2.75f;

			private const float SUBTRACTION_3 = 2.625f / 2.75f;

			private const float ADDITION_1 = 0.75f;

			private const float ADDITION_2 = 0.9375f;

			private const float ADDITION_3 = 0.984375f;

			/// <summary>
			/// Ease in from the start.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float In (float progress)
			{
				// Ease in is ease out played backwards and flipped.
				return 1 - Out (1 - progress);
			}

			/// <summary>
			/// Ease out from the end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float Out (float progress)
			{
				if (progress < STEP_1) {
					return BASE * progress * progress;
				} else if (progress < STEP_2) {
					return BASE * (progress -= SUBTRACTION_1) * progress + ADDITION_1;
				} else if (progress < STEP_3) {
					return BASE * (progress -= SUBTRACTION_2) * progress + ADDITION_2;
				}

				return BASE * (progress -= SUBTRACTION_3) * progress + ADDITION_3;
			}

			/// <summary>
			/// Ease in and out from the start and end.
			/// </summary>
			/// <param name="progress">Progress.</param>
			public static float InOut (float progress)
			{
				if (progress < 0.5f) {
					// The first half runs a reversed bounce, scaled into 0 to 0.5.
					return (1 - Out (1 - progress * 2)) * 0.5f;
				} 

				return Out (progress * 2 - 1) * 0.5f + 0.5f;
			}
		}
	}
}
