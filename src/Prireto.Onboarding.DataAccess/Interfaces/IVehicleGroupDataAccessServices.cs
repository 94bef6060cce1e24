/*
 * Defines the same five operations for vehicle groups that the asset-type interface defines for
 * asset types: a filtered, paged load, a lookup by id, create, update and a bulk import.
 */
using Prireto.Common.Core;
using Prireto.Common.Core.Model.Pagination;
using Prireto.Onboarding.DataAccess.Domain;

namespace Prireto.Onboarding.DataAccess.Interfaces;

public interface IVehicleGroupDataAccessServices
{
    /// <summary>
    /// Both arguments are optional, and the result is a paged set wrapped in a Response.
    /// </summary>
    Task<Response<PagedResult<VehicleGroupDto>>> LoadVehicleGroupsAsync(VehicleGroupFilter? filter = null, PaginationParams? pagination = null);
    Task<Response<VehicleGroupDto>> GetVehicleGroupByIdAsync(int id);
    Task<Response<VehicleGroupDto>> CreateVehicleGroupAsync(VehicleGroupDto vehicleGroup);
    Task<Response<VehicleGroupDto>> UpdateVehicleGroupAsync(VehicleGroupDto vehicleGroup);
    /// <summary>
    /// Consumes an asynchronous stream of groups and reports the outcome as a boolean inside the
    /// Response.
    /// </summary>
    Task<Response<bool>> ImportVehicleGroupsAsync(IAsyncEnumerable<VehicleGroupDto> vehicleGroups);
}
