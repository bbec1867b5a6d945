/*
 * Immutable key/value parameter of a group, with created and updated timestamps and authors.
 */
namespace PublisherBackend.LinksGenerator.Group.Parameter.Management;

public sealed record GroupParameter(
    Guid Id,
    Guid GroupId,
    string Key,
    string Value,
    DateTime CreatedAt,
    DateTime UpdatedAt,
    string CreatedBy,
    string UpdatedBy);
