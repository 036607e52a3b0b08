using System;
using UnityEngine;

namespace Utils
{
	/// <summary>
	/// Generic class to combine two items into one.
	/// </summary>
	/// <typeparam name="TItem1">The type of the first item.</typeparam>
	/// <typeparam name="TItem2">The type of the second item.</typeparam>
	public struct Tuple<TItem1, TItem2>
	{
		/// <summary>
		/// The first item.
		/// </summary>
		public TItem1 Item1;

		/// <summary>
		/// The second item.
		/// </summary>
		public TItem2 Item2;

		/// <summary>
		/// Initializes a new instance of the <see cref="Utils.Tuple&lt;TItem1, TItem2&gt;"/> struct.
		/// </summary>
		/// <param name="item1">Item1.</param>
		public Tuple(TItem1 item1)
		{
			// With only one item, Item2 takes its type's default value.
			this.Item1 = item1;
			this.Item2 = default(TItem2);
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Utils.Tuple&lt;TItem1, TItem2&gt;"/> struct.
		/// </summary>
		/// <param name="item1">Item1.</param>
		/// <param name="item2">Item2.</param>
		public Tuple(TItem1 item1, TItem2 item2)
		{
			this.Item1 = item1;
			this.Item2 = item2;
		}
	}
}
