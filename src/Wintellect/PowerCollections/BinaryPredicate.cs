namespace Wintellect.PowerCollections
{
    #region BinaryPredicate

    /// <summary>
    /// A predicate which operates on two items.
    /// </summary>
    public delegate bool BinaryPredicate<T>(T item1, T item2);

    #endregion
}
