/*
 * Updates a group parameter by adding a new row instead of editing the old one. After validation,
 * the current row is matched by id, group and publisher and is soft-deleted. A new row with a
 * fresh id and the trimmed key and value is then added, and one SaveChangesAsync call saves both
 * rows. The nested validator checks length limits and checks that no other live parameter in the
 * same group already uses the trimmed key. The returned model describes the new row, so its Id
 * differs from the request's Id.
 */
using FluentValidation;
using Microsoft.EntityFrameworkCore;
using MediatR;
using Core.Storage.EntityFrameworkCore;
using Core.Exceptions;
using PublisherBackend.LinksGenerator.Storage;

namespace PublisherBackend.LinksGenerator.Group.Parameter.Management.Update;

public sealed class CommandHandler(LinksGeneratorDbContext dbContext) : IRequestHandler<Command, GroupParameter>
{
    public async Task<GroupParameter> Handle(Command request, CancellationToken cancellationToken)
    {
        // Validation runs before the lookup, so invalid input is rejected even when the parameter
        // does not exist.
        await new Validator(dbContext).ValidateAndThrowAsync(request, cancellationToken);

        var oldEntity = await dbContext.GroupParameters
                            .NotDeleted()
                            .FirstOrDefaultAsync(x => x.Id == request.Id
                                && x.Group.Id == request.GroupId
                                && x.Group.PublisherId == request.PublisherId,
                                cancellationToken) ??
                        throw new NotFoundException();

        // A single timestamp is shared, so the old row's DeletedAt equals the new row's CreatedAt.
        var now = DateTime.UtcNow;

        oldEntity.DeletedAt = now;
        oldEntity.UpdatedBy = request.UpdatedBy;

        var newEntity = new Storage.GroupParameter
        {
            Id = Guid.NewGuid(),
            GroupId = oldEntity.GroupId,
            Key = request.Key.Trim(),
            Value = request.Value.Trim(),
            CreatedAt = now,
            UpdatedAt = now,
            CreatedBy = request.UpdatedBy,
            UpdatedBy = request.UpdatedBy,
        };

        dbContext.GroupParameters.Add(newEntity);
        await dbContext.SaveChangesAsync(cancellationToken);

        return GroupParameterMapper.Map(newEntity);
    }

    private class Validator : AbstractValidator<Command>
    {
        public Validator(LinksGeneratorDbContext dbContext)
        {
            RuleFor(x => x.Key)
                .Cascade(CascadeMode.Stop)
                .NotEmpty().WithMessage("missing")
                .MaximumLength(100).WithMessage("tooLong")
                .MustAsync(async (request, key, ct) =>
                {
                    // This check runs only when the key is non-empty and within 100 characters,
                    // because of CascadeMode.Stop. Excluding request.Id lets the parameter keep
                    // its own key.
                    return await dbContext.GroupParameters
                        .AsNoTracking()
                        .NotDeleted()
                        .AnyAsync(x => x.Key == key.Trim() && x.Id != request.Id && x.GroupId == request.GroupId, ct) is false;
                }).WithMessage("duplicate");

            RuleFor(x => x.Value)
                .Cascade(CascadeMode.Stop)
                .NotEmpty().WithMessage("missing")
                .MaximumLength(300).WithMessage("tooLong");

            RuleFor(x => x.UpdatedBy)
                .Cascade(CascadeMode.Stop)
                .NotEmpty().WithMessage("missing")
                .MaximumLength(100).WithMessage("tooLong");
        }
    }
}
