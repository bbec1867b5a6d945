/*
 * A publisher's stored group: name, code, audit fields and parameters; a set DeletedAt
 * soft-deletes it, and NotDeleted filters it out.
 */
namespace PublisherBackend.LinksGenerator.Storage;

public class Group
{
    public Guid Id { get; set; }

    public Guid PublisherId { get; set; }

    public string Name { get; set; } = null!;

    public string Code { get; set; } = null!;

    public DateTime CreatedAt { get; set; }

    public DateTime UpdatedAt { get; set; }

    public DateTime? DeletedAt { get; set; }

    public string CreatedBy { get; set; } = null!;

    public string UpdatedBy { get; set; } = null!;

    public List<GroupParameter> GroupParameters { get; set; } = [];
}
