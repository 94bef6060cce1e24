/*
 * Records a named device for a vehicle by its VehicleId alone, with no navigation property. Unlike
 * the other property types, it does not derive from ProductPropertyDto.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Prireto.Onboarding.DataAccess.Domain;

public class UiccPropertyDto
{
    public int Id { get; set; }
    public int VehicleId { get; set; }
    public string DeviceType { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    /// <summary>
    /// Both timestamps are mapped to a column without a time zone.
    /// </summary>
    [Column(TypeName = "timestamp without time zone")]
    public DateTime CreateDate { get; set; }
    [Column(TypeName = "timestamp without time zone")]
    public DateTime LastUpdate { get; set; }
}
