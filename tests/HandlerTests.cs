/*
 * Base class for the handler tests. The static provider, wired like the example host, is built on
 * first use of the type and shared by all derived test classes; Send resolves the mediator from a
 * new scope per call, so no tracked entities carry over between requests. The helpers act through
 * the test's PublisherId, and AssertRefused checks a FluentValidation error by property and
 * message.
 */
using FluentValidation;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using PublisherBackend.LinksGenerator.Storage;
using Groups = PublisherBackend.LinksGenerator.Group.Management;
using Parameters = PublisherBackend.LinksGenerator.Group.Parameter.Management;

namespace PublisherBackend.LinksGenerator.Tests;

/// <summary>
/// Wires the handlers as the example's host does, on a database of the tests' own, created anew once
/// a run; each test works as a publisher of its own, and each request gets a scope of its own.
/// </summary>
public abstract class HandlerTests
{
    private static readonly ServiceProvider Services = CreateServices();

    /// <summary>
    /// An instance field, and xUnit builds a new instance per test, so each test gets a fresh Guid.
    /// </summary>
    protected readonly Guid PublisherId = Guid.NewGuid();

    private static ServiceProvider CreateServices()
    {
        // Keeps every setting from LINKSGENERATOR_DB but replaces the database name, so tests
        // never touch the example's database.
        var connectionString = new NpgsqlConnectionStringBuilder(
            Environment.GetEnvironmentVariable("LINKSGENERATOR_DB")
            ?? "Host=localhost;Database=linksgenerator;Username=postgres;Password=postgres")
        {
            Database = "linksgenerator_tests"
        }.ConnectionString;

        var services = new ServiceCollection()
            .AddDbContext<LinksGeneratorDbContext>(options => options.UseNpgsql(connectionString))
            .AddMediatR(typeof(AssemblyMarker))
            .BuildServiceProvider();

        using var scope = services.CreateScope();
        var database = scope.ServiceProvider.GetRequiredService<LinksGeneratorDbContext>().Database;
        // Dropping first clears rows of earlier runs; EnsureCreated alone would keep an existing
        // database as it is.
        database.EnsureDeleted();
        database.EnsureCreated();
        return services;
    }

    protected static async Task<T> Send<T>(IRequest<T> request)
    {
        using var scope = Services.CreateScope();
        // The await stays inside the using so the scope and its DbContext outlive the request.
        return await scope.ServiceProvider.GetRequiredService<IMediator>().Send(request);
    }

    protected Task<Groups.Group> CreateGroup(string name) =>
        Send(new Groups.Create.Command(PublisherId, name, "tester"));

    protected Task<Parameters.GroupParameter> AddParameter(Groups.Group group, string key, string value = "value") =>
        Send(new Parameters.Create.Command(group.Id, PublisherId, key, value, "tester"));

    protected Task<Groups.Group> Get(Groups.Group group) =>
        Send(new Groups.Get.Query(group.Id, PublisherId));

    protected static async Task AssertRefused<T>(IRequest<T> request, string property, string message)
    {
        var exception = await Assert.ThrowsAsync<ValidationException>(() => Send(request));
        Assert.Contains(exception.Errors, x => x.PropertyName == property && x.ErrorMessage == message);
    }
}
