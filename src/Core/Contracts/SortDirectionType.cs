/*
 * Sort order; OrderByWithOrderDirection sorts descending only for Descending, ascending otherwise.
 */
namespace Core.Contracts;

public enum SortDirectionType
{
    Ascending,
    Descending
}
