/*
 * MediatR request with a group's new name, answered by a Group.
 */
using MediatR;

namespace PublisherBackend.LinksGenerator.Group.Management.Update;

public sealed record Command(Guid Id, Guid PublisherId, string Name, string UpdatedBy) : IRequest<Group>;
