namespace Core.Contracts;

/// <summary>
/// The items of one page, with the count of all matches.
/// </summary>
public interface IPageableReadOnlyCollection<out T> : IReadOnlyCollection<T>
{
    uint TotalCount { get; }
}
