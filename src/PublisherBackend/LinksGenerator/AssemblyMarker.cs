/*
 * Empty sealed record with no members, giving this assembly a referenceable type.
 */
namespace PublisherBackend.LinksGenerator;

public sealed record AssemblyMarker;
