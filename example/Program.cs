// The host's part: supplies the DbContext, registers the handlers through AssemblyMarker and sends
// requests through IMediator.
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PublisherBackend.LinksGenerator;
using PublisherBackend.LinksGenerator.Storage;
using Groups = PublisherBackend.LinksGenerator.Group.Management;
using Parameters = PublisherBackend.LinksGenerator.Group.Parameter.Management;
using Retrieve = PublisherBackend.LinksGenerator.Contracts.QueryParameters.RetrieveQueryStringByCode;

// The connection string comes from LINKSGENERATOR_DB, with a local PostgreSQL default when that
// variable is unset.
var connectionString = Environment.GetEnvironmentVariable("LINKSGENERATOR_DB")
                       ?? "Host=localhost;Database=linksgenerator;Username=postgres;Password=postgres";

// AddMediatR scans the assembly holding AssemblyMarker for handlers; await using disposes the
// provider and its services at the end.
await using var services = new ServiceCollection()
    .AddDbContext<LinksGeneratorDbContext>(options => options.UseNpgsql(connectionString))
    .AddMediatR(typeof(AssemblyMarker))
    .BuildServiceProvider();

// The DbContext is registered scoped, so it and the mediator are resolved from one scope, not from
// the root provider.
using var scope = services.CreateScope();
// EnsureCreatedAsync builds tables from the model only when the database is missing; no migrations
// run.
await scope.ServiceProvider.GetRequiredService<LinksGeneratorDbContext>().Database.EnsureCreatedAsync();
var mediator = scope.ServiceProvider.GetRequiredService<IMediator>();

var publisherId = Guid.NewGuid();
// The group's Id ties the parameters below to it, and its Code is the key for retrieval.
var group = await mediator.Send(new Groups.Create.Command(publisherId, "Promo", "example"));
Console.WriteLine($"Group {group.Name}: code {group.Code}, id {group.Id}");

foreach (var (key, value) in new[] { ("utm_source", "mail"), ("utm_medium", "email") })
{
    var parameter = await mediator.Send(new Parameters.Create.Command(group.Id, publisherId, key, value, "example"));
    Console.WriteLine($"Parameter {parameter.Key} = {parameter.Value}");
}

var retrieved = await mediator.Send(new Retrieve.Command(publisherId, group.Code));
Console.WriteLine($"Retrieved by {retrieved.Code}: " +
                  string.Join("&", retrieved.QueryParameters.Select(x => $"{x.Key}={x.Value}")));
