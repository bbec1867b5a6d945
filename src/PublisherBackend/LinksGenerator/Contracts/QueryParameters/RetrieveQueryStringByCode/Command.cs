using MediatR;

namespace PublisherBackend.LinksGenerator.Contracts.QueryParameters.RetrieveQueryStringByCode;

/// <summary> Request for the live parameters of the publisher's group with this code. </summary>
public sealed record Command(Guid PublisherId, string Code) : IRequest<ResultElement>;
