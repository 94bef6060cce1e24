/*
 * An entity linked to an optional product type through a nullable ProductTypeId.
 */
namespace Prireto.Onboarding.DataAccess.Domain;

public class ProductTypePropertyDto
{
    public int Id { get; set; }
    public int? ProductTypeId { get; set; }
    public ProductTypeDto? ProductType { get; set; }
}
