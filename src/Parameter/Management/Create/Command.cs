/*
 * MediatR request for a new group key-value parameter, answered by a GroupParameter.
 */
using MediatR;

namespace PublisherBackend.LinksGenerator.Group.Parameter.Management.Create;

public sealed record Command(Guid GroupId, Guid PublisherId, string Key, string Value, string CreatedBy) : IRequest<GroupParameter>;
