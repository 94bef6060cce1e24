/*
 * A named group of vehicles with an optional description, an IsDeleted flag, an optional
 * last-update time, and vehicles that start empty.
 */
namespace Prireto.Onboarding.DataAccess.Domain;

public class VehicleGroupDto
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public bool IsDeleted { get; set; }
    public DateTime? LastUpdate { get; set; }
    public ICollection<VehicleDto> Vehicles { get; set; } = [];
}
