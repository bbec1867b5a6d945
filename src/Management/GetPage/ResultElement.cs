namespace PublisherBackend.LinksGenerator.Group.Management.GetPage;

/// <summary> DTO для элемента списка групп </summary>
/// <param name="Id">Идентификатор группы</param>
/// <param name="Name">Название группы</param>
/// <param name="Code">Код группы</param>
/// <param name="ParametersCount">Количество прикрепленных параметров</param>
/// <param name="CreatedAt">Дата создания</param>
/// <param name="UpdatedAt">Дата обновления</param>
public sealed record ResultElement(Guid Id, string Name, string Code, int ParametersCount, DateTime CreatedAt, DateTime UpdatedAt);
