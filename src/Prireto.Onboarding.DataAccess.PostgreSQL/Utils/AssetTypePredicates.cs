/*
 * Builds the query expression that decides whether an asset type covers a given vehicle id, by
 * fleet list or by numeric range.
 */
using Prireto.Common.Core.Extensions;
using Prireto.Onboarding.DataAccess.Domain;
using Prireto.Onboarding.DataAccess.PostgreSQL.AppCode;
using System.Linq.Expressions;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Utils;

public static class AssetTypePredicates
{
    public static Expression<Func<AssetTypeDto, bool>> ContainsVehicle( string vehicleId)
    {
        // A blank id yields a predicate that matches nothing.
        if (string.IsNullOrWhiteSpace(vehicleId))
        {
            return _ => false;
        }

        // The numeric form is used only by the range check below.
        var vehicleNo = vehicleId.ToInteger(0);

        // A non-blank FleetIds decides on its own through VehicleMatchesFleet; otherwise both
        // bounds must be set and inclusive. With range 100 to 199, vehicleNo 150 matches and 200
        // fails the upper bound.
        return assetType =>
            !string.IsNullOrWhiteSpace(assetType.FleetIds)
                ? OnboardingDataContext.VehicleMatchesFleet(assetType.FleetIds, vehicleId)
                : assetType.MinVehicleNo.HasValue &&
                  assetType.MaxVehicleNo.HasValue &&
                  vehicleNo >= assetType.MinVehicleNo.Value &&
                  vehicleNo <= assetType.MaxVehicleNo.Value;
    }
}
