/*
 * Converts a stored group parameter into the GroupParameter model by passing its fields
 * positionally, so the argument order must match that model's constructor; a null entity throws.
 */
using Storage = PublisherBackend.LinksGenerator.Storage;

namespace PublisherBackend.LinksGenerator.Group.Parameter.Management;

public class GroupParameterMapper
{
    public static GroupParameter Map(Storage.GroupParameter entity)
    {
        if (entity is null)
            throw new ArgumentNullException(nameof(entity));

        return new GroupParameter(entity.Id,
            entity.GroupId,
            entity.Key,
            entity.Value,
            entity.CreatedAt,
            entity.UpdatedAt,
            entity.CreatedBy,
            entity.UpdatedBy);
    }
}
