namespace Core.Contracts;

/// <summary>
/// A request for one page; Page counts from 0, and a PageCount of 0 takes DefaultPageCount.
/// </summary>
public interface IPageableRequest
{
    uint Page { get; }

    uint PageCount { get; }

    uint MinPageCount { get; }

    uint MaxPageCount { get; }

    uint DefaultPageCount { get; }
}
