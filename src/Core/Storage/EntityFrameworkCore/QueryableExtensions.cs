using PublisherBackend.LinksGenerator.Storage;

namespace Core.Storage.EntityFrameworkCore;

/// <summary>
/// Soft delete filters: only rows whose DeletedAt is null.
/// </summary>
public static class QueryableExtensions
{
    public static IQueryable<Group> NotDeleted(this IQueryable<Group> query) => query.Where(x => x.DeletedAt == null);

    public static IQueryable<GroupParameter> NotDeleted(this IQueryable<GroupParameter> query) => query.Where(x => x.DeletedAt == null);
}
