/*
 * Optional Name and Description criteria for loading vehicle groups.
 */
namespace Prireto.Onboarding.DataAccess.Domain;

public class VehicleGroupFilter
{
    public string? Name { get; set; }
    public string? Description { get; set; }
}
