/*
 * Checks the GetPage query: only the calling publisher's live groups with their parameter counts,
 * filters on a trimmed case-insensitive name prefix and on a code prefix, sorting by created or
 * updated time both ways, and page sizes held between bounds while TotalCount counts every match.
 */
using Core.Contracts;
using PublisherBackend.LinksGenerator.Group.Management.GetPage;
using Groups = PublisherBackend.LinksGenerator.Group.Management;

namespace PublisherBackend.LinksGenerator.Tests;

public sealed class PageTests : HandlerTests
{
    [Fact]
    public async Task GetPage_ListsPublishersLiveGroupsWithParameterCounts()
    {
        var group = await CreateGroup("Promo");
        await AddParameter(group, "utm_source");
        var deleted = await CreateGroup("Sale");
        await Send(new Groups.Delete.Command(deleted.Id, PublisherId, "editor"));
        // A deleted group and another publisher's same-named group must both be left out, of the
        // count too.
        await Send(new Groups.Create.Command(Guid.NewGuid(), "Promo", "tester"));

        var page = await Send(new Query { PublisherId = PublisherId });

        Assert.Equal(1u, page.TotalCount);
        var element = Assert.Single(page);
        Assert.Equal((group.Id, "Promo", group.Code, 1), (element.Id, element.Name, element.Code, element.ParametersCount));
    }

    [Fact]
    public async Task GetPage_FiltersByNameAndCodePrefixes()
    {
        var promo = await CreateGroup("Promo spring");
        await CreateGroup("promo autumn");
        await CreateGroup("Sale");

        // " PROMO " matches both promo groups, so the name filter trims and ignores case.
        var byName = await Send(new Query { PublisherId = PublisherId, NameStartsWith = " PROMO " });
        // Twelve characters are the four-character prefix plus eight hex digits, enough to single
        // out the group.
        var byCode = await Send(new Query { PublisherId = PublisherId, Code = promo.Code[..12] });

        // Order() makes the check independent of the query's own sort.
        Assert.Equal(["promo autumn", "Promo spring"], byName.Select(x => x.Name).Order());
        Assert.Equal(2u, byName.TotalCount);
        Assert.Equal(promo.Id, Assert.Single(byCode).Id);
    }

    [Fact]
    public async Task GetPage_SortsByCreatedOrUpdatedTime()
    {
        var first = await CreateGroup("First");
        await CreateGroup("Second");
        await CreateGroup("Third");
        // Updating First gives it the latest UpdatedAt while its CreatedAt stays the oldest.
        await Send(new Groups.Update.Command(first.Id, PublisherId, "First", "editor"));

        async Task<IEnumerable<string>> Names(SortType by, SortDirectionType direction) =>
            (await Send(new Query { PublisherId = PublisherId, SortBy = by, SortDirection = direction })).Select(x => x.Name);

        Assert.Equal(["First", "Second", "Third"], await Names(SortType.CreatedAt, SortDirectionType.Ascending));
        Assert.Equal(["Third", "Second", "First"], await Names(SortType.CreatedAt, SortDirectionType.Descending));
        Assert.Equal(["First", "Third", "Second"], await Names(SortType.UpdatedAt, SortDirectionType.Descending));
    }

    [Fact]
    public async Task GetPage_HoldsPageSizeBetweenBoundsAndCountsAllMatches()
    {
        for (var i = 0; i < 101; i++)
        {
            await CreateGroup($"Group {i:000}");
        }

        async Task<(int, uint, string)> Page(uint page, uint pageCount)
        {
            var result = await Send(new Query { PublisherId = PublisherId, Page = page, PageCount = pageCount });
            return (result.Count, result.TotalCount, result.First().Name);
        }

        // Size 0 takes the default of 30.
        Assert.Equal((30, 101u, "Group 000"), await Page(0, 0));
        // Size 1 is raised to the minimum of 10, so page 1 skips 10 and starts at Group 010.
        Assert.Equal((10, 101u, "Group 010"), await Page(1, 1));
        // Size 1000 is cut to the maximum of 100.
        Assert.Equal((100, 101u, "Group 000"), await Page(0, 1000));
        // Page 1 of size 100 skips 100 groups, leaving only the 101st, Group 100.
        Assert.Equal((1, 101u, "Group 100"), await Page(1, 100));
    }
}
