/*
 * Creates a parameter for a group. The command is first checked against the database, then the
 * trimmed key and value are stored as a new row with audit fields, and the saved entity is
 * returned as the mapped model. Validation runs before anything is added to the context, so a
 * rejected command throws and writes nothing.
 */
using FluentValidation;
using MediatR;
using Microsoft.EntityFrameworkCore;
using PublisherBackend.LinksGenerator.Storage;
using Core.Storage.EntityFrameworkCore;

namespace PublisherBackend.LinksGenerator.Group.Parameter.Management.Create;

public sealed class CommandHandler(LinksGeneratorDbContext dbContext) : IRequestHandler<Command, GroupParameter>
{
    public async Task<GroupParameter> Handle(Command request, CancellationToken cancellationToken)
    {
        // This throws a ValidationException listing the failed rules. The validator is built per
        // call because its rules close over this context.
        await new Validator(dbContext).ValidateAndThrowAsync(request, cancellationToken);

        // A single timestamp makes CreatedAt and UpdatedAt identical on creation.
        var now = DateTime.UtcNow;

        var newEntity = new Storage.GroupParameter
        {
            Id = Guid.NewGuid(),
            GroupId = request.GroupId,
            Key = request.Key.Trim(),
            Value = request.Value.Trim(),
            CreatedAt = now,
            UpdatedAt = now,
            CreatedBy = request.CreatedBy,
            UpdatedBy = request.CreatedBy
        };
        dbContext.GroupParameters.Add(newEntity);
        await dbContext.SaveChangesAsync(cancellationToken);
        return GroupParameterMapper.Map(newEntity);
    }

    private class Validator : AbstractValidator<Command>
    {
        public Validator(LinksGeneratorDbContext dbContext)
        {
            // The Stop cascade means an empty id skips both queries. The group must be non-deleted
            // and owned by the command's publisher.
            RuleFor(x => x.GroupId)
                .Cascade(CascadeMode.Stop)
                .NotEmpty().WithMessage("missing")
                .MustAsync(async (Command request, Guid x, CancellationToken ct) =>
                {
                    return await dbContext.Groups.NotDeleted()
                        .AsNoTracking()
                        .AnyAsync(g => g.Id == x && g.PublisherId == request.PublisherId, ct);
                }).WithMessage("invalid")
                .MustAsync(async (Command request, Guid x, CancellationToken ct) =>
                {
                    var count = await dbContext.GroupParameters.NotDeleted()
                        .AsNoTracking()
                        .CountAsync(g => g.GroupId == x, ct);
                    // There must be fewer than 256 live parameters before the add, so a group tops
                    // out at 256: with 255 stored the check passes, and with 256 it fails.
                    return count < 256;
                }).WithMessage("invalid");
            RuleFor(x => x.Key)
                .Cascade(CascadeMode.Stop)
                .NotEmpty().WithMessage("missing")
                .MaximumLength(100).WithMessage("tooLong")
                .MustAsync(async (Command request, string key, CancellationToken ct) =>
                {
                    // Uniqueness is checked on the trimmed key among live parameters of the same
                    // group, matching what gets stored, so " a" collides with "a". Length limits
                    // apply to the untrimmed input.
                    var trimmedKey = key.Trim();
                    return !await dbContext.GroupParameters.NotDeleted()
                        .AsNoTracking()
                        .AnyAsync(x => x.Key == trimmedKey && x.GroupId == request.GroupId, ct);
                }).WithMessage("duplicate");
            RuleFor(x => x.Value)
                .Cascade(CascadeMode.Stop)
                .NotEmpty().WithMessage("missing")
                .MaximumLength(300).WithMessage("tooLong");
            RuleFor(x => x.CreatedBy)
                .Cascade(CascadeMode.Stop)
                .NotEmpty().WithMessage("missing")
                .MaximumLength(100).WithMessage("tooLong");
        }
    }
}
