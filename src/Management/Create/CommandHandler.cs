/*
 * Creates a new group for a publisher. It first validates the command against the store, then
 * inserts a group with the trimmed name, a generated code and matching creation and update stamps.
 * After saving, it returns the group as the Get query reads it.
 */
using MediatR;
using Core.Storage.EntityFrameworkCore;
using FluentValidation;
using Microsoft.EntityFrameworkCore;
using PublisherBackend.LinksGenerator.Storage;

namespace PublisherBackend.LinksGenerator.Group.Management.Create;

public sealed class CommandHandler(LinksGeneratorDbContext dbContext, IMediator mediator)
    : IRequestHandler<Command, Group>
{
    public async Task<Group> Handle(Command request, CancellationToken cancellationToken)
    {
        // An invalid command throws here, before anything is added to the context, so nothing is
        // saved.
        await new Validator(dbContext).ValidateAndThrowAsync(request, cancellationToken);

        var now = DateTime.UtcNow;
        
        // The trimmed name is stored, which matches the trimmed value the duplicate rule compared
        // against.
        var newEntity = new PublisherBackend.LinksGenerator.Storage.Group
        {
            Id = Guid.NewGuid(),
            PublisherId = request.PublisherId,
            Name = request.Name.Trim(),
            Code = CodeGenerator.GenerateCode(),
            CreatedAt = now,
            UpdatedAt = now,
            CreatedBy = request.CreatedBy,
            UpdatedBy = request.CreatedBy
        };
        
        dbContext.Groups.Add(newEntity);
        
        await dbContext.SaveChangesAsync(cancellationToken);

        return await mediator.Send(new Get.Query(newEntity.Id, newEntity.PublisherId), default);
    }

    private class Validator : AbstractValidator<Command>
    {
        public Validator(LinksGeneratorDbContext dbContext)
        {
            // CascadeMode.Stop halts at the first failing check, so the database query runs only
            // for a non-empty name of at most 300 characters. The length is measured before
            // trimming. Duplicates are checked only among this publisher's non-deleted groups.
            RuleFor(x => x.Name)
                .Cascade(CascadeMode.Stop)
                .NotEmpty().WithMessage("missing")
                .MaximumLength(300).WithMessage("tooLong")
                .MustAsync(async (request, x, ct) =>
                    !await dbContext.Groups
                        .NotDeleted()
                        .AsNoTracking()
                        .AnyAsync(g => g.Name == x.Trim() && g.PublisherId == request.PublisherId, ct))
                .WithMessage("duplicate");

            // CreatedBy must also be present and at most 100 characters, since it fills both audit
            // fields.
            RuleFor(x => x.CreatedBy)
                .Cascade(CascadeMode.Stop)
                .NotEmpty().WithMessage("missing")
                .MaximumLength(100).WithMessage("tooLong");
        }
    }
}
