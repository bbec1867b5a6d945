using MediatR;

namespace PublisherBackend.LinksGenerator.Group.Management.Get;

/// <summary> Запрос на получение группы </summary>
/// <param name="GroupId">Идентификатор группы</param>
/// <param name="PublisherId">Идентификатор издателя</param>
public sealed record Query(Guid GroupId, Guid PublisherId): IRequest<Group>;
