/*
 * Renames a publisher's link group after validation and returns the refreshed group. The private
 * Validator runs first, which can reject the command before the group is loaded. The group is then
 * loaded with tracking, so the edits are saved by SaveChangesAsync. The result is fetched through
 * the mediator's Get Query and reflects the stored row.
 */
using FluentValidation;

using MediatR;

using Microsoft.EntityFrameworkCore;

using PublisherBackend.LinksGenerator.Group.Management.Get;
using PublisherBackend.LinksGenerator.Storage;

using Core.Exceptions;
using Core.Storage.EntityFrameworkCore;

namespace PublisherBackend.LinksGenerator.Group.Management.Update;


public sealed class CommandHandler(LinksGeneratorDbContext dbContext, IMediator mediator) : IRequestHandler<Command, Group>
{
    public async Task<Group> Handle(Command request, CancellationToken cancellationToken)
    {
        // validate
        await new Validator(dbContext).ValidateAndThrowAsync(request, cancellationToken);

        // Matching on PublisherId as well as Id means that the Id of another publisher's group, or
        // of a deleted one, throws NotFoundException.
        var entity = await (dbContext.Groups.NotDeleted()
                           .FirstOrDefaultAsync(x => x.Id == request.Id && x.PublisherId == request.PublisherId, cancellationToken))
                     ?? throw new NotFoundException();

        // set values
        var now = DateTime.UtcNow;
        
        // Trimmed here to match the duplicate check, which compares stored names with the trimmed
        // input.
        entity.Name = request.Name.Trim();
        
        entity.UpdatedAt = now;
        entity.UpdatedBy = request.UpdatedBy;

        await dbContext.SaveChangesAsync(cancellationToken);

        return await mediator.Send(new Query(entity.Id, entity.PublisherId), default);
    }

    private class Validator : AbstractValidator<Command>
    {
        public Validator(LinksGeneratorDbContext dbContext)
        {
            // CascadeMode.Stop ends the chain at the first failure, so the database duplicate
            // query runs only for names that are non-empty and at most 300 characters long. The
            // group's own Id is excluded, so keeping the same name passes.
            RuleFor(x => x.Name)
                .Cascade(CascadeMode.Stop)
                .NotEmpty().WithMessage("missing")
                .MaximumLength(300).WithMessage("tooLong")
                .MustAsync(async (request, x, ct) => !await dbContext.Groups
                                                          .NotDeleted()
                                                          .AsNoTracking()
                                                          .AnyAsync(g => g.Name == x.Trim() && g.PublisherId == request.PublisherId && g.Id != request.Id, ct)).WithMessage("duplicate");
            
            RuleFor(x => x.UpdatedBy)
                .Cascade(CascadeMode.Stop)
                .NotEmpty().WithMessage("missing")
                .MaximumLength(100).WithMessage("tooLong");
        }
    }

}
