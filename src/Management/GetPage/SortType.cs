/*
 * Two timestamp fields, creation and last update, offered as sort keys.
 */
namespace PublisherBackend.LinksGenerator.Group.Management.GetPage;

public enum SortType
{
    CreatedAt,
    UpdatedAt
}
