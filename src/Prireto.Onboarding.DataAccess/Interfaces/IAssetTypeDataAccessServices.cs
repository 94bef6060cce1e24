/*
 * Defines the operations for asset types: a filtered, paged load, a lookup by id, create, update
 * and a bulk import. Each operation returns its result wrapped in a Response.
 */
using Prireto.Common.Core;
using Prireto.Common.Core.Model.Pagination;
using Prireto.Onboarding.DataAccess.Domain;

namespace Prireto.Onboarding.DataAccess.Interfaces;

public interface IAssetTypeDataAccessServices
{
    /// <summary>
    /// Both the filter and the paging parameters are optional.
    /// </summary>
    Task<Response<PagedResult<AssetTypeDto>>> LoadAssetTypesAsync(AssetTypeFilter? filter = null, PaginationParams? pagination = null);
    Task<Response<AssetTypeDto>> GetAssetTypeByIdAsync(int id);
    Task<Response<AssetTypeDto>> CreateAssetTypeAsync(AssetTypeDto assetType);
    Task<Response<AssetTypeDto>> UpdateAssetTypeAsync(AssetTypeDto assetType);
    /// <summary>
    /// Reads its input as an asynchronous stream, so the items can arrive one at a time during the
    /// import.
    /// </summary>
    Task<Response<bool>> ImportAssetTypesAsync(IAsyncEnumerable<AssetTypeDto> assetTypes);
}
