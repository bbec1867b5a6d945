/*
 * One key and value of a group, joined by GroupId, with audit fields; a set DeletedAt soft-deletes
 * it and NotDeleted hides it.
 */
namespace PublisherBackend.LinksGenerator.Storage;

public class GroupParameter
{
    public Guid Id { get; set; }

    public Guid GroupId { get; set; }

    public Group Group { get; set; } = null!;

    public string Key { get; set; } = null!;

    public string Value { get; set; } = null!;

    public DateTime CreatedAt { get; set; }

    public DateTime UpdatedAt { get; set; }

    public DateTime? DeletedAt { get; set; }

    public string CreatedBy { get; set; } = null!;

    public string UpdatedBy { get; set; } = null!;
}
