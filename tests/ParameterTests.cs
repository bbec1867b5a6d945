/*
 * Drives the parameter handlers through the mediator: trimming on create, update that replaces the
 * row, delete that only the owning publisher can do, retrieval by code as a dictionary of live
 * parameters, and validation of keys, values, group ownership and a cap of 256 live parameters per
 * group.
 */
using Core.Exceptions;
using Groups = PublisherBackend.LinksGenerator.Group.Management;
using Parameters = PublisherBackend.LinksGenerator.Group.Parameter.Management;
using Retrieve = PublisherBackend.LinksGenerator.Contracts.QueryParameters.RetrieveQueryStringByCode;

namespace PublisherBackend.LinksGenerator.Tests;

public sealed class ParameterTests : HandlerTests
{
    [Fact]
    public async Task Create_StoresTrimmedKeyAndValue()
    {
        var group = await CreateGroup("Promo");

        // Spaces around both key and value are stripped before storing.
        var parameter = await AddParameter(group, " utm_source ", " mail ");

        Assert.Equal(("utm_source", "mail", group.Id), (parameter.Key, parameter.Value, parameter.GroupId));
        Assert.Equal(parameter.Id, Assert.Single((await Get(group)).GroupParameters).Id);
    }

    [Fact]
    public async Task Update_ReplacesParameterWithNewRowWhileAnotherGroupHoldsTheKey()
    {
        var group = await CreateGroup($"Promo {Guid.NewGuid()}");
        var parameter = await AddParameter(group, "utm_source", "mail");
        // The clone gives another group a parameter with the same key and value.
        await Send(new Groups.Clone.Command(PublisherId, group.Id, "cloner"));

        var result = await Send(new Parameters.Update.Command(parameter.Id, group.Id, PublisherId, "utm_source", "newsletter", "editor"));

        // Update returns a new row with a new Id instead of editing the old one, so CreatedBy
        // carries the editor.
        Assert.NotEqual(parameter.Id, result.Id);
        Assert.Equal(("newsletter", "editor"), (result.Value, result.CreatedBy));
        // Only the new row shows in Get; the old one is no longer live.
        Assert.Equal(result.Id, Assert.Single((await Get(group)).GroupParameters).Id);
    }

    [Fact]
    public async Task Delete_HidesParameter()
    {
        var group = await CreateGroup("Promo");
        var parameter = await AddParameter(group, "utm_source");
        var delete = new Parameters.Delete.Command(parameter.Id, PublisherId, "editor");

        // Deleting as another publisher throws NotFoundException and leaves the parameter in
        // place.
        await Assert.ThrowsAsync<NotFoundException>(() => Send(delete with { PublisherId = Guid.NewGuid() }));
        Assert.Single((await Get(group)).GroupParameters);
        await Send(delete);

        Assert.Empty((await Get(group)).GroupParameters);
        // A second delete of the same parameter throws NotFoundException.
        await Assert.ThrowsAsync<NotFoundException>(() => Send(delete));
    }

    [Fact]
    public async Task RetrieveByCode_ReturnsLiveParameters()
    {
        var group = await CreateGroup("Promo");
        await AddParameter(group, "utm_source", "mail");
        var deleted = await AddParameter(group, "utm_medium", "email");
        await Send(new Parameters.Delete.Command(deleted.Id, PublisherId, "editor"));

        var result = await Send(new Retrieve.Command(PublisherId, group.Code));

        Assert.Equal(group.Code, result.Code);
        // The deleted utm_medium is absent, so only live parameters become query parameters.
        Assert.Equal(new Dictionary<string, string> { ["utm_source"] = "mail" }, result.QueryParameters);
        // An unknown code throws NotFoundException instead of giving an empty dictionary.
        await Assert.ThrowsAsync<NotFoundException>(() => Send(new Retrieve.Command(PublisherId, "blq_unknown")));
    }

    [Fact]
    public async Task CreateAndUpdate_RefuseMissingTooLongAndDuplicateKeys()
    {
        var group = await CreateGroup("Promo");
        var other = await CreateGroup("Sale");
        await AddParameter(group, "utm_source");
        var medium = await AddParameter(group, "utm_medium");

        await AssertRefused(new Parameters.Create.Command(group.Id, PublisherId, "", "v", "tester"), "Key", "missing");
        await AssertRefused(new Parameters.Create.Command(group.Id, PublisherId, new string('k', 101), "v", "tester"), "Key", "tooLong");
        // Keys are compared after trimming, so " utm_source " duplicates utm_source.
        await AssertRefused(new Parameters.Create.Command(group.Id, PublisherId, " utm_source ", "v", "tester"), "Key", "duplicate");
        await AssertRefused(new Parameters.Create.Command(group.Id, PublisherId, "utm_term", new string('v', 301), "tester"), "Value", "tooLong");
        // A group of another publisher is reported as GroupId invalid, a validation error rather
        // than NotFoundException.
        await AssertRefused(new Parameters.Create.Command(group.Id, Guid.NewGuid(), "utm_term", "v", "tester"), "GroupId", "invalid");
        await AssertRefused(new Parameters.Update.Command(medium.Id, group.Id, PublisherId, "utm_medium", "", "editor"), "Value", "missing");
        // Changing medium's key to one already live in the group is a duplicate.
        await AssertRefused(new Parameters.Update.Command(medium.Id, group.Id, PublisherId, " utm_source ", "v", "editor"), "Key", "duplicate");
        // Key uniqueness holds within one group, so another group may take utm_source.
        Assert.Equal("utm_source", (await AddParameter(other, "utm_source")).Key);
    }

    [Fact]
    public async Task Create_AllowsAtMost256LiveParametersPerGroup()
    {
        var group = await CreateGroup("Promo");
        for (var i = 0; i < 256; i++)
        {
            await AddParameter(group, $"key{i}");
        }

        // After 256 live parameters the next one is refused with the same GroupId invalid error as
        // a foreign group.
        await AssertRefused(new Parameters.Create.Command(group.Id, PublisherId, "key256", "v", "tester"), "GroupId", "invalid");
    }
}
