/*
 * Reads and writes vehicle groups through Entity Framework Core, creating and disposing an
 * OnboardingDataContext inside each method. Lists and single lookups exclude soft-deleted groups
 * and return untracked entities. Updates load the tracked row, copy the editable fields and stamp
 * LastUpdate. Results are wrapped in Response: Warning for empty lists or unknown ids, Success
 * otherwise. Bulk import goes through the context's ImportVehicleGroupsAsync extension.
 */
using Prireto.Common.Core;
using Prireto.Common.Core.Extensions;
using Prireto.Common.Core.Model.Pagination;
using Prireto.Onboarding.DataAccess.Domain;
using Prireto.Onboarding.DataAccess.Interfaces;
using Prireto.Onboarding.DataAccess.PostgreSQL.Extensions;
using Prireto.Onboarding.DataAccess.PostgreSQL.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Services
{
    public class VehicleGroupDataAccessServices : IVehicleGroupDataAccessServices
    {
        private readonly IOnboardingDataContextFactory _factory;

        public VehicleGroupDataAccessServices(IOnboardingDataContextFactory dataContextFactory)
        {
            _factory = dataContextFactory;
        }

        public async Task<Response<PagedResult<VehicleGroupDto>>> LoadVehicleGroupsAsync(
            VehicleGroupFilter? filter = null,
            PaginationParams? pagination = null)
        {
            await using var context = _factory.Create();

            // Soft-deleted rows are removed before the optional filter, and results are sorted by
            // Name so pages come out in alphabetical order.
            var query = context.VehicleGroups.AsNoTracking().Where(vg => !vg.IsDeleted).ApplyFilter(filter).OrderBy(x => x.Name);

            // Without pagination the first page holds at most 10 groups.
            var pagedVehicleGroups = await query.ToPagedResultAsync(
                pagination ?? new PaginationParams { PageNumber = 1, PageSize = 10 });

            // No matches gives a Warning that still holds the empty page.
            return pagedVehicleGroups.TotalCount == 0 ? Response<PagedResult<VehicleGroupDto>>.Warning(pagedVehicleGroups, "No vehicle groups found.") : Response<PagedResult<VehicleGroupDto>>.Success(pagedVehicleGroups);
        }

        public async Task<Response<VehicleGroupDto>> GetVehicleGroupByIdAsync(int id)
        {
            await using var context = _factory.Create();

            // A soft-deleted group is reported as not found, the same as an unknown id.
            var vehicleGroup = await context.VehicleGroups
                .AsNoTracking()
                .FirstOrDefaultAsync(vg => vg.Id == id && !vg.IsDeleted);

            // On a miss, the value is an empty VehicleGroupDto rather than null.
            return vehicleGroup == null ? Response<VehicleGroupDto>.Warning(new VehicleGroupDto(), $"Vehicle group with ID {id} is not found.") : Response<VehicleGroupDto>.Success(vehicleGroup);
        }

        public async Task<Response<VehicleGroupDto>> CreateVehicleGroupAsync(VehicleGroupDto vehicleGroup)
        {
            await using var context = _factory.Create();

            // The instance passed in is the one saved and returned.
            context.VehicleGroups.Add(vehicleGroup);
            await context.SaveChangesAsync();

            return Response<VehicleGroupDto>.Success(vehicleGroup);
        }

        public async Task<Response<VehicleGroupDto>> UpdateVehicleGroupAsync(VehicleGroupDto vehicleGroup)
        {
            await using var context = _factory.Create();
            
            // FindAsync returns a tracked entity, so property changes below are written on save.
            var existing = await context.VehicleGroups.FindAsync(vehicleGroup.Id);
            if (existing == null)
            {
                return Response<VehicleGroupDto>.Warning(new VehicleGroupDto(),$"Vehicle group with ID {vehicleGroup.Id} is not found.");
            }

            // Only Name and Description are copied; other stored fields stay as they are.
            existing.Name = vehicleGroup.Name;
            existing.Description = vehicleGroup.Description;
            // LastUpdate comes from the server clock in UTC, not from the input.
            existing.LastUpdate = DateTime.UtcNow;

            await context.SaveChangesAsync();
            return Response<VehicleGroupDto>.Success(existing);
        }

        public async Task<Response<bool>> ImportVehicleGroupsAsync(IAsyncEnumerable<VehicleGroupDto> vehicleGroups)
        {
            await using var context = _factory.Create();

            // The async stream is read while this context is open, and the context is disposed
            // after the import completes.
            await context.ImportVehicleGroupsAsync(vehicleGroups);

            return Response<bool>.Success(true);
        }
    }
}
