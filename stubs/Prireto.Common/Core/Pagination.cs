// Stands in for the maker's Prireto.Common (Prireto.Common.Core.Model.Pagination), which can't be had.
namespace Prireto.Common.Core.Model.Pagination;

public class PaginationParams
{
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}

public class PagedResult<T>
{
    public List<T> Items { get; init; } = [];
    public int TotalCount { get; init; }
    public int PageNumber { get; init; }
    public int PageSize { get; init; }
}
