// Stands in for the maker's Prireto.Common (Prireto.Common.DataAccess.Extensions), which can't be had.
using System.Linq.Expressions;

namespace Prireto.Common.DataAccess.Extensions;

public static class QueryableExtensions
{
    public static IQueryable<T> ConditionalWhere<T>(this IQueryable<T> query, Func<bool> condition, Expression<Func<T, bool>> predicate)
        => condition() ? query.Where(predicate) : query;
}
