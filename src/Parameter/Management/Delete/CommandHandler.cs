/*
 * Soft-deletes one group parameter. It loads the row only if it is not deleted and its group
 * belongs to the requesting publisher, then stamps the deletion time and the deleting user and
 * saves.
 */
using Microsoft.EntityFrameworkCore;
using MediatR;
using Core.Storage.EntityFrameworkCore;
using Core.Exceptions;
using PublisherBackend.LinksGenerator.Storage;

namespace PublisherBackend.LinksGenerator.Group.Parameter.Management.Delete;

public sealed class CommandHandler(LinksGeneratorDbContext dbContext) : AsyncRequestHandler<Command>
{
    protected override async Task Handle(Command request, CancellationToken cancellationToken)
    {
        var entity = await dbContext.GroupParameters
                         .NotDeleted()
                         .FirstOrDefaultAsync(x => x.Id == request.Id && x.Group.PublisherId == request.PublisherId, cancellationToken);
        
        // An unknown id, an already-deleted row and another publisher's parameter all throw the
        // same NotFoundException.
        if (entity is null)
            throw new NotFoundException();

        entity.DeletedAt = DateTime.UtcNow;
        entity.UpdatedBy = request.DeletedBy;

        await dbContext.SaveChangesAsync(cancellationToken);
    }
}
