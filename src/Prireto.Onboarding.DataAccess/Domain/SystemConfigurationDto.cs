/*
 * A configuration entity with a ConfigId, an optional product type, and asset types that start as
 * an empty collection.
 */
namespace Prireto.Onboarding.DataAccess.Domain;

public class SystemConfigurationDto
{
    public int Id { get; set; }
    public int ConfigId { get; set; }
    public int? ProductTypeId { get; set; }
    public ProductTypeDto? ProductType { get; set; }
    public ICollection<AssetTypeDto> AssetTypes { get; set; } = [];
}
