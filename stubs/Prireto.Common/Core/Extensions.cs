// Stands in for the maker's Prireto.Common (Prireto.Common.Core.Extensions), which can't be had.
using Microsoft.EntityFrameworkCore;
using Prireto.Common.Core.Model.Pagination;

namespace Prireto.Common.Core.Extensions;

public static class QueryableExtensions
{
    public static async Task<PagedResult<T>> ToPagedResultAsync<T>(this IQueryable<T> query, PaginationParams pagination)
    {
        return new PagedResult<T>
        {
            TotalCount = await query.CountAsync(),
            Items = await query.Skip((pagination.PageNumber - 1) * pagination.PageSize).Take(pagination.PageSize).ToListAsync(),
            PageNumber = pagination.PageNumber,
            PageSize = pagination.PageSize
        };
    }
}

public static class StringExtensions
{
    public static int ToInteger(this string value, int defaultValue) => int.TryParse(value, out var result) ? result : defaultValue;
}
