/*
 * Narrows an asset type query from a filter, for PostgreSQL through Entity Framework Core. Each
 * field of the filter is paired with a whitespace check and a predicate, and these pairs are
 * chained through ConditionalWhere onto the same query. A null filter returns the query unchanged.
 */
using Prireto.Common.DataAccess.Extensions;
using Prireto.Onboarding.DataAccess.Domain;
using Prireto.Onboarding.DataAccess.PostgreSQL.Utils;
using Microsoft.EntityFrameworkCore;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Extensions;

public static class AssetTypeDtoExtensions
{
    public static IQueryable<AssetTypeDto> ApplyFilter(this IQueryable<AssetTypeDto> query, AssetTypeFilter? filter)
    {
        if (filter == null)
        {
            return query;
        }

        var name = filter.Name;
        var concession = filter.Concession;
        var assetClass = filter.Class;
        var type = filter.Type;
        var vehicleNumber = filter.VehicleNumber;

        // Text fields are matched with ILike against a %value% pattern, a case-insensitive
        // substring match, so "bus" matches a ShortName of "City Bus 12". The vehicle number
        // predicate is built by AssetTypePredicates instead.
        return query
            .ConditionalWhere(
                () => !string.IsNullOrWhiteSpace(name),
                r => EF.Functions.ILike(r.ShortName, $"%{name}%"))
            .ConditionalWhere(
                () => !string.IsNullOrWhiteSpace(concession),
                r => EF.Functions.ILike(r.Concession, $"%{concession}%"))
            .ConditionalWhere(
                () => !string.IsNullOrWhiteSpace(assetClass),
                r => EF.Functions.ILike(r.Class, $"%{assetClass}%"))
            .ConditionalWhere(
                () => !string.IsNullOrWhiteSpace(type),
                r => EF.Functions.ILike(r.Type, $"%{type}%"))
            .ConditionalWhere(
                () => !string.IsNullOrWhiteSpace(vehicleNumber),
                AssetTypePredicates.ContainsVehicle(vehicleNumber));
    }
}
