namespace PublisherBackend.LinksGenerator.Group.Management.Delete;

using System;
using MediatR;
using Core.Contracts;
using Core.Exceptions;
using Microsoft.EntityFrameworkCore;

/// <summary> Модель для сервиса обработки команд на удаление группы. </summary>
/// <param name="GroupId"> Идентификатор группы. </param>
/// <param name="PublisherId"> Идентификатор издателя. </param>
/// <param name="DeletedBy"> Логин удаляющего. </param>
public sealed record Command(
    Guid GroupId,
    Guid PublisherId,
    string DeletedBy) : IRequest;
