/*
 * Reads one non-deleted group belonging to the given publisher, with only its non-deleted
 * parameters, and maps it to the Group result. It throws NotFoundException when no such group
 * exists.
 */
using MediatR;
using Microsoft.EntityFrameworkCore;
using Core.Exceptions;
using Core.Storage.EntityFrameworkCore;
using PublisherBackend.LinksGenerator.Storage;

namespace PublisherBackend.LinksGenerator.Group.Management.Get;

public sealed class QueryHandler(LinksGeneratorDbContext dbContext) : IRequestHandler<Query, Group>
{
    public async Task<Group> Handle(Query request, CancellationToken cancellationToken)
    {
        var result = await dbContext.Groups
                          .AsNoTracking()
                          .NotDeleted()
                          .Include(x => x.GroupParameters.Where(gp => gp.DeletedAt == null))
                          .FirstOrDefaultAsync(x => x.Id == request.GroupId && x.PublisherId == request.PublisherId, cancellationToken)
                      ?? throw new NotFoundException();

        // Mapping runs on an untracked entity, so the returned object is not tied to the context.
        return GroupMapper.Map(result);
    }
}
