/*
 * Holds one asset type as a plain data object. The identifying text fields start as empty strings
 * rather than null, and the optional descriptive fields are nullable. It links to an optional
 * configuration and to a vehicle collection that starts empty.
 */
namespace Prireto.Onboarding.DataAccess.Domain;

public class AssetTypeDto
{
    public int Id { get; set; }
    public string ShortName { get; set; } = string.Empty;
    public string Concession { get; set; } = string.Empty;
    public string Class { get; set; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public string? FleetIds { get; set; }
    /// <summary>
    /// Both bounds are nullable, so an asset type may have a full range, one bound or no range at
    /// all.
    /// </summary>
    public int? MinVehicleNo { get; set; }
    public int? MaxVehicleNo { get; set; }
    public string? BrandType { get; set; }
    public string? Brand { get; set; }
    public int? BuiltYear { get; set; }
    public string? ServiceType1 { get; set; }
    public string? ServiceType2 { get; set; }
    public int? OverallQuantity { get; set; }
    public string? ProjectNo { get; set; }
    public bool IsDeleted { get; set; }
    public DateTime? LastUpdate { get; set; }
    public int? ConfigId { get; set; }
    public SystemConfigurationDto? Config { get; set; }
    public ICollection<VehicleDto> Vehicles { get; set; } = [];
}
