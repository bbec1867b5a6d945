/*
 * Returns one page of a publisher's non-deleted link groups, optionally filtered by
 * case-insensitive name and code prefixes and sorted by creation or update time. Query carries the
 * filters, the paging values and the sort choice. QueryHandler builds a no-tracking EF query from
 * them and counts the matches before it orders and pages. It then projects each group to a
 * ResultElement, where ParametersCount counts only parameters whose DeletedAt is null, and returns
 * the total count together with the page.
 */
using Core.Contracts;
using MediatR;
using Core.Storage.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using PublisherBackend.Extensions;
using PublisherBackend.LinksGenerator.Storage;

namespace PublisherBackend.LinksGenerator.Group.Management.GetPage;

public class Query : IRequest<IPageableReadOnlyCollection<ResultElement>>, IPageableRequest, ISortableRequest<SortType>
{
    public Guid PublisherId { get; set; }
    
    public string? NameStartsWith { get; set; }
    
    public string? Code { get; set; }
    
    // paging
    public uint Page { get; set; }
    
    public uint PageCount { get; set; }

    /// <summary>
    /// Explicit interface members, so these page-size bounds and default are reached only through
    /// IPageableRequest and are not settable on Query.
    /// </summary>
    uint IPageableRequest.MinPageCount => 10;

    uint IPageableRequest.MaxPageCount => 100;

    uint IPageableRequest.DefaultPageCount => 30;
    
    // sorting
    public SortDirectionType SortDirection { get; set; }
    
    public SortType SortBy { get; set; }
}

public sealed class QueryHandler(LinksGeneratorDbContext dbContext) : IRequestHandler<Query, IPageableReadOnlyCollection<ResultElement>>
{
    // Escapes \, % and _ so that ILike with "\" as its escape character matches them literally.
    private static string EscapeLike(string text) =>
        text.Replace(@"\", @"\\").Replace("%", @"\%").Replace("_", @"\_");

    public async Task<IPageableReadOnlyCollection<ResultElement>> Handle(Query request, CancellationToken cancellationToken)
    {
        // prepare query
        var q = dbContext.Groups.AsNoTracking().NotDeleted().Where(x => x.PublisherId == request.PublisherId);
        
        if (!string.IsNullOrWhiteSpace(request.NameStartsWith))
        {
            // ILike makes the prefix match case-insensitive; %, _ and \ in the input are escaped,
            // so they match only themselves. Input of only whitespace adds no filter.
            q = q.Where(x => EF.Functions.ILike(x.Name, $"{EscapeLike(request.NameStartsWith.Trim())}%", @"\"));
        }
        
        if (!string.IsNullOrWhiteSpace(request.Code))
        {
            // Code is a prefix match too, not an exact one: a Code of " ab " is trimmed to "ab"
            // and matches stored codes such as "AB12".
            q = q.Where(x => EF.Functions.ILike(x.Code, $"{EscapeLike(request.Code.Trim())}%", @"\"));
        }
        
        // The count is taken after both filters but before ordering and paging, so totalCount is
        // the number of all matches, not the size of the returned page.
        var totalCount = (uint)await q.CountAsync(cancellationToken);
        
        // Any SortBy value other than UpdatedAt orders by CreatedAt.
        q = request.SortBy switch
        {
            SortType.CreatedAt => q.OrderByWithOrderDirection(x => x.CreatedAt, request.SortDirection),
            SortType.UpdatedAt => q.OrderByWithOrderDirection(x => x.UpdatedAt, request.SortDirection),
            _ => q.OrderByWithOrderDirection(x => x.CreatedAt, request.SortDirection)
        };
        // execute query
        var list = await q.PageWithOptions(request).Select(x => new ResultElement (
            Id: x.Id, 
            Name: x.Name,
            Code: x.Code,
            ParametersCount: x.GroupParameters.Count(gp => gp.DeletedAt == null),
            CreatedAt: x.CreatedAt,
            UpdatedAt: x.UpdatedAt)
        ).ToListAsync(cancellationToken);
        return new PageableReadOnlyCollection<ResultElement>(totalCount, list);
    }
}
