/*
 * Soft-deletes a publisher's group by stamping DeletedAt instead of removing the row. A group that
 * is missing, owned by another publisher or already deleted raises NotFoundException.
 */
using MediatR;
using Core.Exceptions;
using Core.Storage.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using PublisherBackend.LinksGenerator.Storage;

namespace PublisherBackend.LinksGenerator.Group.Management.Delete;

public sealed class CommandHandler(LinksGeneratorDbContext dbContext): AsyncRequestHandler<Command>
{
    protected override async Task Handle(Command request, CancellationToken cancellationToken)
    {
        // The query is tracked, with no AsNoTracking, so the field changes below are persisted by
        // SaveChangesAsync.
        var entityToDelete = await dbContext.Groups
                                 .NotDeleted()
                                 .FirstOrDefaultAsync(x => x.Id == request.GroupId && x.PublisherId == request.PublisherId, cancellationToken)
                             ?? throw new NotFoundException();
        
        // DeletedAt and UpdatedAt come from separate clock reads, so they may differ slightly.
        entityToDelete.DeletedAt = DateTime.UtcNow;
        entityToDelete.UpdatedAt = DateTime.UtcNow;
        entityToDelete.UpdatedBy = request.DeletedBy;

        await dbContext.SaveChangesAsync(cancellationToken);
    }
}
