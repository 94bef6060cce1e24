/*
 * An entity with an Id and its product types, which start as an empty collection.
 */
namespace Prireto.Onboarding.DataAccess.Domain;

public class ProductCategoryDto
{
    public int Id { get; set; }
    public ICollection<ProductTypeDto> Types { get; set; } = [];
}
