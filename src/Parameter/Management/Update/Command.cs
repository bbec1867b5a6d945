/*
 * MediatR request to update a group parameter's key and value; its handler answers with a
 * GroupParameter.
 */
using MediatR;

namespace PublisherBackend.LinksGenerator.Group.Parameter.Management.Update;

public sealed record Command(
        Guid Id,
        Guid GroupId,
        Guid PublisherId,
        string Key,
        string Value,
        string UpdatedBy)
    : IRequest<GroupParameter>;
