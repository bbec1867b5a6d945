using System.Linq.Expressions;
using Core.Contracts;

namespace PublisherBackend.Extensions;

public static class QueryableExtensions
{
    public static IOrderedQueryable<T> OrderByWithOrderDirection<T, TKey>(this IQueryable<T> query,
        Expression<Func<T, TKey>> keySelector, SortDirectionType direction) =>
        direction == SortDirectionType.Descending ? query.OrderByDescending(keySelector) : query.OrderBy(keySelector);

    /// <summary>
    /// Takes the request's page, counting from 0; a PageCount of 0 takes DefaultPageCount, any other
    /// is held between MinPageCount and MaxPageCount.
    /// </summary>
    public static IQueryable<T> PageWithOptions<T>(this IQueryable<T> query, IPageableRequest request)
    {
        var count = request.PageCount == 0
            ? request.DefaultPageCount
            : Math.Clamp(request.PageCount, request.MinPageCount, request.MaxPageCount);

        return query.Skip((int)(request.Page * count)).Take((int)count);
    }
}
