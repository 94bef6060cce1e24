/*
 * Describes one product fitted to a vehicle. It carries the ids of its vehicle and its product
 * type, with matching navigation properties that may be null when they are not loaded. It also
 * holds seven property collections, each typed by its own empty ProductPropertyDto subclass.
 */
namespace Prireto.Onboarding.DataAccess.Domain;

public class ProductDto
{
    public int Id { get; set; }
    public int VehicleId { get; set; }
    public int ProductTypeId { get; set; }
    public string Module { get; set; } = string.Empty;
    public VehicleDto? Vehicle { get; set; }
    public ProductTypeDto? ProductType { get; set; }
    /// <summary>
    /// Each collection starts empty, so code can add to it without a null check.
    /// </summary>
    public ICollection<CamPropertyDto> CamProperties { get; set; } = [];
    public ICollection<CpuPropertyDto> CpuProperties { get; set; } = [];
    public ICollection<DemPropertyDto> DemProperties { get; set; } = [];
    public ICollection<DpmPropertyDto> DpmProperties { get; set; } = [];
    public ICollection<PoePropertyDto> PoeProperties { get; set; } = [];
    public ICollection<SysPropertyDto> SysProperties { get; set; } = [];
    public ICollection<VcgPropertyDto> VcgProperties { get; set; } = [];
}
