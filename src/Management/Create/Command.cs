namespace PublisherBackend.LinksGenerator.Group.Management.Create;

using System;
using MediatR;
using Core.Contracts;
using Core.Exceptions;
using Microsoft.EntityFrameworkCore;

/// <summary> Модель для сервиса обработки команд для создания группы. </summary>
/// <param name="PublisherId"> Идентификатор создающего издателя. </param>
/// <param name="Name"> Название группы. </param>
/// <param name="CreatedBy"> Создающий пользователь. </param>
public sealed record Command(
    Guid PublisherId,
    string Name,
    string CreatedBy) : IRequest<Group>;
