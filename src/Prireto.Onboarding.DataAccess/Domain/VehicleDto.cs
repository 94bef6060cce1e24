/*
 * Places a vehicle under an optional asset type and an optional vehicle group. Its product list
 * starts empty.
 */
namespace Prireto.Onboarding.DataAccess.Domain;

public class VehicleDto
{
    public int Id { get; set; }
    public int? AssetTypeId { get; set; }
    public AssetTypeDto? AssetType { get; set; }
    public int? VehicleGroupId { get; set; }
    public VehicleGroupDto? VehicleGroup { get; set; }
    public ICollection<ProductDto> Products { get; set; } = [];
}
