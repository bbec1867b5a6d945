namespace Core.Exceptions;

/// <summary>
/// Thrown when the requested entity does not exist, is deleted or belongs to another publisher.
/// </summary>
public sealed class NotFoundException : Exception;
