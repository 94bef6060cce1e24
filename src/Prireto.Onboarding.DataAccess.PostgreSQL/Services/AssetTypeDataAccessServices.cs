/*
 * Reads and writes asset types through Entity Framework Core, using a fresh OnboardingDataContext
 * from the injected factory for each call. Reads skip soft-deleted rows and return untracked
 * entities. Outcomes come back wrapped in Response, where Warning marks an empty or missing result
 * and Success the rest. Bulk import is handed to the context's ImportAssetTypesAsync extension.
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
    public class AssetTypeDataAccessServices : IAssetTypeDataAccessServices
    {
        private readonly IOnboardingDataContextFactory _factory;

        public AssetTypeDataAccessServices(IOnboardingDataContextFactory dataContextFactory)
        {
            _factory = dataContextFactory;
        }

        public async Task<Response<PagedResult<AssetTypeDto>>>LoadAssetTypesAsync(AssetTypeFilter? filter = null,PaginationParams? pagination = null)
        {
            // Each method opens and disposes its own context, so no tracked state carries over
            // between calls.
            await using var context = _factory.Create();

            // Soft-deleted rows are dropped before the caller's filter is applied, and ordering by
            // Id gives stable pages.
            var query = context.AssetTypes.AsNoTracking().Where(at => !at.IsDeleted).ApplyFilter(filter).OrderBy(x => x.Id);

            // With no pagination given, the first page of 10 is returned.
            var pagedAssetTypes = await query.ToPagedResultAsync( pagination ?? new PaginationParams { PageNumber = 1, PageSize = 10 });
            
            // An empty result is a Warning that still carries the empty page, not a failure.
            return pagedAssetTypes.TotalCount == 0 ? Response<PagedResult<AssetTypeDto>>.Warning(pagedAssetTypes, "No asset types found.") : Response<PagedResult<AssetTypeDto>>.Success(pagedAssetTypes);
        }

        public async Task<Response<AssetTypeDto>> GetAssetTypeByIdAsync(int id)
        {
            await using var context = _factory.Create();

            // Soft-deleted rows count as missing, so their ids give the not-found warning.
            var assetType = await context.AssetTypes.AsNoTracking().FirstOrDefaultAsync(at => at.Id == id && !at.IsDeleted);

            // The warning carries a new, empty AssetTypeDto, not null, so callers can read the
            // value without a null check.
            return assetType == null ? Response<AssetTypeDto>.Warning(new AssetTypeDto() ,$"Asset type with ID {id} is not found.") : Response<AssetTypeDto>.Success(assetType);
        }

        public async Task<Response<AssetTypeDto>> CreateAssetTypeAsync(AssetTypeDto assetType)
        {
            await using var context = _factory.Create();

            // The returned object is the same instance that was added, so any values the save
            // fills in show up in it.
            context.AssetTypes.Add(assetType);
            await context.SaveChangesAsync();

            return Response<AssetTypeDto>.Success(assetType);
        }

        public async Task<Response<AssetTypeDto>> UpdateAssetTypeAsync(AssetTypeDto assetType)
        {
            await using var context = _factory.Create();

            // FindAsync tracks the loaded entity, so the field copies below are saved by
            // SaveChangesAsync.
            var existing = await context.AssetTypes.FindAsync(assetType.Id);
            if (existing == null)
            {
                return Response<AssetTypeDto>.Warning(new AssetTypeDto(), $"Asset type with ID {assetType.Id} is not found.");
            }

            // Only these fields are copied; Id, ConfigId, IsDeleted and any unlisted fields keep
            // their stored values.
            existing.BrandType = assetType.BrandType;
            existing.Brand = assetType.Brand;
            existing.Class = assetType.Class;
            existing.Type = assetType.Type;
            existing.BuiltYear = assetType.BuiltYear;
            existing.ServiceType1 = assetType.ServiceType1;
            existing.ServiceType2 = assetType.ServiceType2;
            existing.Concession = assetType.Concession;
            existing.FleetIds = assetType.FleetIds;
            existing.ShortName = assetType.ShortName;
            existing.OverallQuantity = assetType.OverallQuantity;
            existing.ProjectNo = assetType.ProjectNo;
            existing.MinVehicleNo = assetType.MinVehicleNo;
            existing.MaxVehicleNo = assetType.MaxVehicleNo;
            // LastUpdate is always set here from the server clock in UTC; any value sent in
            // assetType is ignored.
            existing.LastUpdate = DateTime.UtcNow;

            await context.SaveChangesAsync();
            return Response<AssetTypeDto>.Success(existing);
        }

        public async Task<Response<bool>> ImportAssetTypesAsync(IAsyncEnumerable<AssetTypeDto> assetTypes)
        {
            await using var context = _factory.Create();

            // The stream is consumed here, so the context must stay open until the import
            // finishes.
            await context.ImportAssetTypesAsync(assetTypes);

            return Response<bool>.Success(true);
        }
    }
}
