using Facet.Combinatorics;

namespace Facet.Combinatorics
{
	#region Enums

	/// <summary>
	/// Indicates whether repetition of items from the source
	/// data set are allowed.
	/// </summary>
	public enum GenerateOption
	{
		/// <summary>
		/// Items are not repeated.
		/// </summary>
		WithoutRepetition,

		/// <summary>
		/// Items may be repeated.
		/// </summary>
		WithRepetition
	}

	#endregion
	
}
