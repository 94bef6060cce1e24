/*
 * Narrows a vehicle group query by name and description with case-insensitive substring matches
 * chained through ConditionalWhere. A null filter leaves the query as it was given.
 */
using Prireto.Common.DataAccess.Extensions;
using Prireto.Onboarding.DataAccess.Domain;
using Microsoft.EntityFrameworkCore;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Extensions;

public static class VehicleGroupDtoExtensions
{
    public static IQueryable<VehicleGroupDto> ApplyFilter(
        this IQueryable<VehicleGroupDto> query, VehicleGroupFilter? filter)
    {
        if (filter == null)
        {
            return query;
        }

        var name = filter.Name;
        var description = filter.Description;
        // Description is nullable, so the description predicate checks for null before ILike. When
        // a description filter is given, groups with no description are left out.
        return query
            .ConditionalWhere(
                () => !string.IsNullOrWhiteSpace(name),
                r => EF.Functions.ILike(r.Name, $"%{name}%"))
            .ConditionalWhere(
                () => !string.IsNullOrWhiteSpace(description),
                r => r.Description != null &&
                     EF.Functions.ILike(r.Description, $"%{description}%"));
    }
}
