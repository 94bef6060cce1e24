/*
 * An entity with an Id and an optional navigation to one vehicle.
 */
namespace Prireto.Onboarding.DataAccess.Domain;

public class DisplayConfigurationDto
{
    public int Id { get; set; }
    public VehicleDto? Vehicle { get; set; }
}
