using Microsoft.EntityFrameworkCore;

namespace PublisherBackend.LinksGenerator.Storage;

/// <summary>
/// Supplied by the host; the schema follows EF Core's conventions.
/// </summary>
public class LinksGeneratorDbContext(DbContextOptions<LinksGeneratorDbContext> options) : DbContext(options)
{
    public DbSet<Group> Groups => Set<Group>();

    public DbSet<GroupParameter> GroupParameters => Set<GroupParameter>();
}
