/*
 * Copies one of a publisher's non-deleted groups into a new group. The new group gets a new id, a
 * newly generated code and a name built from the source name. The source is loaded read-only,
 * together with its non-deleted parameters. The new group row and one new row for each copied
 * parameter are added, then written with a single SaveChangesAsync. The result is read back
 * through the mediator's Get query, so callers receive the same shape that Get returns.
 */
using MediatR;
using Core.Exceptions;
using Core.Storage.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using PublisherBackend.LinksGenerator.Storage;

namespace PublisherBackend.LinksGenerator.Group.Management.Clone;

public sealed class CommandHandler(LinksGeneratorDbContext dbContext, IMediator mediator)
    : IRequestHandler<Command, Group>
{
    public async Task<Group> Handle(Command request, CancellationToken cancellationToken)
    {
        // The lookup matches on both id and publisher, so a group owned by another publisher fails
        // the same way as a missing one. The filtered Include leaves soft-deleted parameters out
        // of the copy.
        var groupToClone = await dbContext.Groups
                               .AsNoTracking()
                               .NotDeleted()
                               .Include(x => x.GroupParameters.Where(gp => gp.DeletedAt == null))
                               .FirstOrDefaultAsync(x => x.Id == request.GroupId && x.PublisherId == request.PublisherId, cancellationToken)
                           ?? throw new NotFoundException();

        // One timestamp is captured so the group and all of its copied parameters share identical
        // CreatedAt and UpdatedAt values.
        var now = DateTime.UtcNow;
        var newEntity = new PublisherBackend.LinksGenerator.Storage.Group
        {
            Id = Guid.NewGuid(),
            PublisherId = request.PublisherId,
            Name = await GenerateNewNameAsync(groupToClone.Name, cancellationToken),
            Code = CodeGenerator.GenerateCode(),
            CreatedAt = now,
            UpdatedAt = now,
            CreatedBy = request.CreatedBy,
            UpdatedBy = request.CreatedBy
        };

        dbContext.Groups.Add(newEntity);

        // Each copy gets its own new id and is attached to newEntity.Id. Only Key and Value are
        // carried over from the source, and audit fields are reset to the caller.
        foreach (var parameter in groupToClone.GroupParameters)
        {
            dbContext.GroupParameters.Add(new GroupParameter
            {
                Id = Guid.NewGuid(),
                GroupId = newEntity.Id,
                Key = parameter.Key,
                Value = parameter.Value,
                CreatedAt = now,
                UpdatedAt = now,
                CreatedBy = request.CreatedBy,
                UpdatedBy = request.CreatedBy
            });
        }

        // The group and its parameters are added before this one save, so they are written
        // together.
        await dbContext.SaveChangesAsync(cancellationToken);

        // The Get handler queries the store again, so this returns the data as saved. A default
        // token is passed, so the caller's cancellation does not reach this read.
        return await mediator.Send(new Get.Query(newEntity.Id, newEntity.PublisherId), default);
    }

    /// <summary>
    /// Tries candidate names in order until none matches. For "Promo" it tries "Promo-Clone-1", and
    /// if that exists, "Promo-Clone-2", and so on. The check has no publisher or deletion filter,
    /// so a name used by any group blocks that candidate.
    /// </summary>
    private async Task<string> GenerateNewNameAsync(string originalName, CancellationToken ct)
    {
        var newName = string.Empty;

        var suffix = 1;
        do
        {
            // The post-increment means the first candidate uses suffix 1, and each pass moves to
            // the next number.
            newName = string.Join('-', originalName, "Clone", suffix++);
        }
        // Each pass runs one database query, so the number of round trips grows with the count of
        // existing clone names.
        while (await dbContext.Groups
                   .AsNoTracking()
                   .AnyAsync(x => x.Name == newName, default)
               );

        return newName;
    }
}
