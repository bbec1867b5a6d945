/*
 * Holds one page's items behind a read-only wrapper, with TotalCount giving the count of all
 * matches.
 */
using System.Collections.ObjectModel;

namespace Core.Contracts;

public sealed class PageableReadOnlyCollection<T>(uint totalCount, IList<T> items)
    : ReadOnlyCollection<T>(items), IPageableReadOnlyCollection<T>
{
    public uint TotalCount { get; } = totalCount;
}
