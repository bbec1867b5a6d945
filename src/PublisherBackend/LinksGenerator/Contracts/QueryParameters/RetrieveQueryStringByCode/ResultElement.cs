/*
 * A group's code with its parameters as a key-to-value dictionary.
 */
namespace PublisherBackend.LinksGenerator.Contracts.QueryParameters.RetrieveQueryStringByCode;

public sealed record ResultElement(IReadOnlyDictionary<string, string> QueryParameters, string Code);
