using MediatR;

namespace PublisherBackend.LinksGenerator.Group.Parameter.Management.Delete;

/// <summary>
/// Plain IRequest, so the handler returns nothing, not the deleted parameter.
/// </summary>
public sealed record Command(
        Guid Id,
        Guid PublisherId,
        string DeletedBy) :
    IRequest;
