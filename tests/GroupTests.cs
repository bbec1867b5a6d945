/*
 * Drives the group handlers through the mediator, each test as a new publisher. The checks cover
 * trimming and code generation on create, newest-first parameters on Get, soft delete that frees
 * the name, clones that copy only live parameters under a numbered suffix, the validation messages
 * for names and audit users, and that another publisher's group looks missing to every operation.
 */
using Core.Exceptions;
using Groups = PublisherBackend.LinksGenerator.Group.Management;
using Parameters = PublisherBackend.LinksGenerator.Group.Parameter.Management;
using Retrieve = PublisherBackend.LinksGenerator.Contracts.QueryParameters.RetrieveQueryStringByCode;

namespace PublisherBackend.LinksGenerator.Tests;

public sealed class GroupTests : HandlerTests
{
    [Fact]
    public async Task Create_StoresTrimmedNameWithGeneratedCode()
    {
        var group = await CreateGroup("  Promo ");

        Assert.Equal("Promo", group.Name);
        // Only the shape of the code is checked: the fixed prefix followed by exactly 32 lowercase
        // hex digits.
        Assert.Matches("^blq_[0-9a-f]{32}$", group.Code);
        Assert.Equal(("tester", PublisherId), (group.CreatedBy, group.PublisherId));
        Assert.Empty(group.GroupParameters);
    }

    [Fact]
    public async Task Get_ReturnsLiveParametersNewestFirst()
    {
        var group = await CreateGroup("Promo");
        await AddParameter(group, "utm_source");
        await AddParameter(group, "utm_medium");

        var result = await Get(group);

        // utm_medium was added last yet comes first, so Get orders parameters newest first.
        Assert.Equal(["utm_medium", "utm_source"], result.GroupParameters.Select(x => x.Key));
    }

    [Fact]
    public async Task Update_RenamesGroup()
    {
        var group = await CreateGroup("Promo");

        var result = await Send(new Groups.Update.Command(group.Id, PublisherId, " Sale ", "editor"));

        Assert.Equal(("Sale", "editor"), (result.Name, result.UpdatedBy));
    }

    [Fact]
    public async Task Delete_IsSoftAndFreesTheName()
    {
        var group = await CreateGroup("Promo");
        var delete = new Groups.Delete.Command(group.Id, PublisherId, "editor");

        await Send(delete);

        await Assert.ThrowsAsync<NotFoundException>(() => Get(group));
        // A repeated delete also throws NotFoundException, since a deleted group counts as
        // missing.
        await Assert.ThrowsAsync<NotFoundException>(() => Send(delete));
        // The same name can be created again, so the duplicate check skips deleted groups.
        Assert.Equal("Promo", (await CreateGroup("Promo")).Name);
    }

    [Fact]
    public async Task Clone_CopiesLiveParametersUnderSuffixedName()
    {
        var name = $"Promo {Guid.NewGuid()}";
        var group = await CreateGroup(name);
        var deleted = await AddParameter(group, "utm_source", "mail");
        await AddParameter(group, "utm_medium", "email");
        // Deleting utm_source before cloning checks that only live parameters are copied.
        await Send(new Parameters.Delete.Command(deleted.Id, PublisherId, "editor"));
        var clone = new Groups.Clone.Command(PublisherId, group.Id, "cloner");

        var first = await Send(clone);
        var second = await Send(clone);

        // Each clone of the same source takes the next number: -Clone-1, then -Clone-2.
        Assert.Equal([$"{name}-Clone-1", $"{name}-Clone-2"], [first.Name, second.Name]);
        Assert.NotEqual(group.Code, first.Code);
        var copied = Assert.Single(first.GroupParameters);
        Assert.Equal(("utm_medium", "email", first.Id, "cloner"), (copied.Key, copied.Value, copied.GroupId, copied.CreatedBy));
        // The source keeps its single live parameter; cloning adds rows to the clone only.
        Assert.Single((await Get(group)).GroupParameters);
    }

    [Fact]
    public async Task CreateAndUpdate_RefuseMissingTooLongAndDuplicateNames()
    {
        var group = await CreateGroup("Promo");
        var other = await CreateGroup("Sale");

        // A blank name counts as missing, so it is trimmed before the empty check.
        await AssertRefused(new Groups.Create.Command(PublisherId, " ", "tester"), "Name", "missing");
        await AssertRefused(new Groups.Create.Command(PublisherId, new string('n', 301), "tester"), "Name", "tooLong");
        // " Promo" clashes with "Promo", so names are compared after trimming.
        await AssertRefused(new Groups.Create.Command(PublisherId, " Promo", "tester"), "Name", "duplicate");
        await AssertRefused(new Groups.Create.Command(PublisherId, "Offer", ""), "CreatedBy", "missing");
        await AssertRefused(new Groups.Update.Command(other.Id, PublisherId, "Promo", "editor"), "Name", "duplicate");
        await AssertRefused(new Groups.Update.Command(other.Id, PublisherId, "Offer", new string('u', 101)), "UpdatedBy", "tooLong");
        // Renaming a group to its own name passes, so the duplicate check excludes the group
        // itself.
        Assert.Equal("Promo", (await Send(new Groups.Update.Command(group.Id, PublisherId, "Promo", "editor"))).Name);
        // Another publisher may reuse the name; uniqueness holds within one publisher.
        Assert.Equal("Promo", (await Send(new Groups.Create.Command(Guid.NewGuid(), "Promo", "tester"))).Name);
    }

    [Fact]
    public async Task AnotherPublishersGroup_IsNotFound()
    {
        var group = await CreateGroup("Promo");
        var stranger = Guid.NewGuid();

        // Every operation on a foreign group throws NotFoundException, and the group stays
        // unchanged for its owner.
        await Assert.ThrowsAsync<NotFoundException>(() => Send(new Groups.Get.Query(group.Id, stranger)));
        await Assert.ThrowsAsync<NotFoundException>(() => Send(new Groups.Update.Command(group.Id, stranger, "Sale", "x")));
        await Assert.ThrowsAsync<NotFoundException>(() => Send(new Groups.Delete.Command(group.Id, stranger, "x")));
        await Assert.ThrowsAsync<NotFoundException>(() => Send(new Groups.Clone.Command(stranger, group.Id, "x")));
        await Assert.ThrowsAsync<NotFoundException>(() => Send(new Retrieve.Command(stranger, group.Code)));
        Assert.Equal("Promo", (await Get(group)).Name);
    }
}
