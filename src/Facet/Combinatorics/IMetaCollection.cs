using System;
using System.Collections;
using System.Collections.Generic;

namespace Facet.Combinatorics
{
	/// <summary>
	/// Represents a list of combinations or variations.  Eash
	/// combination is an object with an dimension and each item in the combination represents an index into a data set.
	/// The item value represets the index within a data set for a given item object.  The size of a data set is determined
	/// from the bounding values of a set of indexes(lower value is always 0).
	/// </summary>
	internal interface IMetaCollection<T> : System.Collections.IEnumerable, System.Collections.Generic.IEnumerable<IList<T>>
	{
		/// <summary>
		/// Long because combination counts grow factorially and can pass int range for modest
		/// inputs.
		/// </summary>
		long Count { get; }
		GenerateOption Type { get; }
		/// <summary>
		/// Item values fall between LowerIndex and UpperIndex; the data set size follows from them.
		/// </summary>
		int UpperIndex { get; }
		int LowerIndex { get; }
	}
}
