/*
 * Groups products under an optional category and links them to configurations and properties. Its
 * collections start empty rather than null.
 */
namespace Prireto.Onboarding.DataAccess.Domain;

public class ProductTypeDto
{
    public int Id { get; set; }
    public int? CategoryId { get; set; }
    public ProductCategoryDto? Category { get; set; }
    public ICollection<SystemConfigurationDto> Configs { get; set; } = [];
    public ICollection<ProductDto> Products { get; set; } = [];
    public ICollection<ProductTypePropertyDto> Properties { get; set; } = [];
}
