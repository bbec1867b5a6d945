namespace PublisherBackend.LinksGenerator.Group.Management.Clone;

using System;
using MediatR;
using Core.Contracts;
using Core.Exceptions;
using Microsoft.EntityFrameworkCore;

/// <summary> Модель для сервиса обработки команд для клонирования группы. </summary>
/// <param name="PublisherId"> Идентификатор создающего издателя. </param>
/// <param name="GroupId"> Идентификатор группы. </param>
/// <param name="CreatedBy"> Логин клонирующего. </param>
public sealed record Command(
    Guid PublisherId,
    Guid GroupId,
    string CreatedBy) : IRequest<Group>;
