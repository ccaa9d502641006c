/*
 * Lists five duplicate policies: insert or replace first or last, or nothing.
 */
namespace Wintellect.PowerCollections
{
	#region DuplicatePolicy

	internal enum DuplicatePolicy
	{
		InsertFirst,
		InsertLast,
		ReplaceFirst,
		ReplaceLast,
		DoNothing,
	}

	#endregion
}
