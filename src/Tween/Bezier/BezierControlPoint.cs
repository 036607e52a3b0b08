using UnityEngine;

namespace Tween.Bezier
{
	/// <summary>
	/// Represents a single control point in a bezier spline.
	/// </summary>
	public struct BezierControlPoint
	{
		/// <summary>
		/// Whether or not to move the handles along with the position.
		/// </summary>
		public bool MoveHandlesAlong;

		/// <summary>
		/// Type of handle.
		/// </summary>
		public BezierHandleType HandleType;

		/// <summary>
		/// Handles are stored as absolute positions alongside the point position.
		/// </summary>
		private Vector3 _LeftHandle;

		private Vector3 _Position;

		private Vector3 _RightHandle;

		/// <summary>
		/// Left handle position.
		/// </summary>
		/// <value>Value.</value>
		public Vector3 LeftHandle {
			get {
				return this._LeftHandle;
			}
			set {
				this._LeftHandle = value;

				// Changing one handle rewrites the opposite handle according to HandleType; Free
				// leaves it alone.
				switch (this.HandleType) {
				case BezierHandleType.Aligned:
					this._RightHandle = this._Position - (this._RightHandle - this._Position).magnitude * (value - this._Position).normalized;
					break;
				case BezierHandleType.Vector:
					this._RightHandle = this._Position + (this._RightHandle - this._Position).magnitude * Vector3.Reflect ((value - this._Position).normalized, Vector3.up);
					break;
				case BezierHandleType.Auto:
					// Auto mirrors the handle through the point, e.g. position (0,0,0) and left
					// (1,0,0) give right (-1,0,0).
					this._RightHandle = this._Position - (value - this._Position);
					break;
				}
			}
		}

		/// <summary>
		/// Point position.
		/// </summary>
		/// <value>Value.</value>
		public Vector3 Position {
			get {
				return this._Position;
			}
			set {
				// With MoveHandlesAlong, both handles shift by the same offset so their shape
				// relative to the point is kept.
				if (this.MoveHandlesAlong) {		
					Vector3 diff = value - this._Position;

					this._LeftHandle += diff;
					this._RightHandle += diff;
				}

				this._Position = value;
			}
		}

		/// <summary>
		/// Right handle position.
		/// </summary>
		/// <value>Value.</value>
		public Vector3 RightHandle {
			get {
				return this._RightHandle;
			}
			set {
				switch (this.HandleType) {
				case BezierHandleType.Aligned:
					// Aligned keeps the left handle's distance from the point and points it
					// opposite the new right handle's direction.
					this._LeftHandle = this._Position - (this._LeftHandle - this._Position).magnitude * (value - this._Position).normalized;
					Debug.Log (value);
					Debug.Log (this._LeftHandle);
					break;
				case BezierHandleType.Vector:
					this._LeftHandle = this._Position + (this._LeftHandle - this._Position).magnitude * Vector3.Reflect ((value - this._Position).normalized, Vector3.up);
					break;
				case BezierHandleType.Auto:
					this._LeftHandle = this._Position - (value - this._Position);
					break;
				}

				// Assigned after the switch so the cases read the previous state of the point.
				this._RightHandle = value;
			}
		}
	}
}
