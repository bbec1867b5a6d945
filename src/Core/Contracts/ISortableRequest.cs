/*
 * Sort settings of a request: a direction and a key of type T.
 */
namespace Core.Contracts;

public interface ISortableRequest<out T>
{
    SortDirectionType SortDirection { get; }

    T SortBy { get; }
}
