/*
 * Immutable record of a group owned by a publisher, with audit fields.
 */
using PublisherBackend.LinksGenerator.Group.Parameter.Management;

namespace PublisherBackend.LinksGenerator.Group.Management;

using System.Collections.Immutable;

using MediatR;

/// <summary>
/// Changes produce new instances, for example through with-expressions.
/// </summary>
public sealed record Group(
    Guid Id,
    Guid PublisherId,
    string Name,
    string Code,
    DateTime CreatedAt,
    DateTime UpdatedAt,
    string CreatedBy,
    string UpdatedBy,
    ImmutableList<GroupParameter> GroupParameters
);
