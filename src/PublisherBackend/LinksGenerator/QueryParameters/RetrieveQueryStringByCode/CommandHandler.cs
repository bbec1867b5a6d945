/*
 * Finds a non-deleted group by code within the requesting publisher and returns its live
 * parameters as a key-to-value dictionary, together with the group code. The filtered Include
 * loads only parameters whose DeletedAt is null, and a missing group throws NotFoundException.
 */
using MediatR;
using Microsoft.EntityFrameworkCore;
using Core.Storage.EntityFrameworkCore;
using Core.Exceptions;
using PublisherBackend.LinksGenerator.Contracts.QueryParameters.RetrieveQueryStringByCode;
using PublisherBackend.LinksGenerator.Storage;

namespace PublisherBackend.LinksGenerator.QueryParameters.RetrieveQueryStringByCode;

public sealed class CommandHandler(LinksGeneratorDbContext dbContext) : IRequestHandler<Command, ResultElement>
{
    public async Task<ResultElement> Handle(Command request, CancellationToken cancellationToken)
    {
        var group = await dbContext.Groups
            .AsNoTracking()
            .NotDeleted()
            .Include(x => x.GroupParameters.Where(p => p.DeletedAt == null))
            .FirstOrDefaultAsync(x => x.Code == request.Code && x.PublisherId == request.PublisherId,
                cancellationToken)
            ?? throw new NotFoundException();

        // ToDictionary throws if two live parameters share the same key.
        return new ResultElement(group.GroupParameters.Select(x => new KeyValuePair<string, string>(x.Key, x.Value))
            .ToDictionary(), group.Code);
    }
}
