namespace Prireto.Onboarding.DataAccess.Domain;

/// <summary>The members that the seven property kinds of a product share.</summary>
public abstract class ProductPropertyDto
{
    public int Id { get; set; }
    public int VehicleId { get; set; }
    public int ProductTypeId { get; set; }
    /// <summary>
    /// ModelTests expects each property to read back its product's Module, even when the property
    /// was saved without one.
    /// </summary>
    public string Module { get; set; } = string.Empty;
    public int ProductTypePropertyId { get; set; }
    public ProductDto? Product { get; set; }
}
