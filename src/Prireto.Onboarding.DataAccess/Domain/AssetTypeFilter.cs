/*
 * Optional text criteria for loading asset types; the tests match them case-insensitively by
 * substring, and blank values apply no filter.
 */
namespace Prireto.Onboarding.DataAccess.Domain;

public class AssetTypeFilter
{
    public string? Name { get; set; }
    public string? Concession { get; set; }
    public string? Class { get; set; }
    public string? Type { get; set; }
    public string? VehicleNumber { get; set; }
}
