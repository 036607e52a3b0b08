using UnityEngine;

namespace Tween.Bezier
{
	/// <summary>
	/// Represents a single point on the bezier curve.
	/// </summary>
	public struct BezierCurvePoint
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BezierCurvePoint"/> struct.
		/// </summary>
		/// <param name="position">Position.</param>
		/// <param name="velocity">Velocity.</param>
		public BezierCurvePoint (Vector3 position, Vector3 velocity)
		{
			// Velocity is kept unnormalized; its length is the curve speed at this point.
			this.Position = position;
			this.Velocity = velocity;
		}

		/// <summary>
		/// Gets the position.
		/// </summary>
		/// <value>The position.</value>
		public Vector3 Position { get; private set; }

		/// <summary>
		/// Gets the velocity.
		/// </summary>
		/// <value>The velocity.</value>
		public Vector3 Velocity { get; private set; }

		/// <summary>
		/// Gets the direction.
		/// </summary>
		/// <value>The direction.</value>
		public Vector3 Direction { 
			get {
				return this.Velocity.normalized;
			}
		}

		/// <summary>
		/// Gets the rotation.
		/// </summary>
		/// <value>The rotation.</value>
		public Quaternion Rotation { 
			get {
				// LookRotation of a zero velocity yields the identity rotation.
				return Quaternion.LookRotation (this.Velocity);
			}
		}
	}
}
