/*
 * Converts a stored group entity into the Group model and copies its audit fields across. Each of
 * its parameters goes through GroupParameterMapper.
 */
using System.Collections.Immutable;
using PublisherBackend.LinksGenerator.Group.Parameter.Management;

namespace PublisherBackend.LinksGenerator.Group.Management;

public class GroupMapper
{
    public static Group Map(Storage.Group entity)
    {
        // A null entity throws. GroupParameters is enumerated directly, so the entity must carry
        // that collection.
        if (entity == null)
        {
            throw new ArgumentNullException(nameof(entity));
        }

        // Parameters are ordered by CreatedAt descending, so the newest comes first.
        return new Group(
            entity.Id,
            entity.PublisherId,
            entity.Name,
            entity.Code,
            entity.CreatedAt,
            entity.UpdatedAt,

            CreatedBy: entity.CreatedBy,
            UpdatedBy: entity.UpdatedBy,
            GroupParameters: [
                .. entity
                .GroupParameters
                .OrderByDescending(x => x.CreatedAt)
                .Select(GroupParameterMapper.Map)
            ]
        );
    }
}
