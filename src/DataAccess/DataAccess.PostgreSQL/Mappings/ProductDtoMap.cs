/*
 * Maps products to the product table, one product per vehicle, product type and module, each
 * linked to its product type and to its vehicle.
 */
using Prireto.Common.DataAccess;
using Prireto.Onboarding.DataAccess.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Mappings;

public class ProductDtoMap : EntityTypeConfiguration<ProductDto>
{
    protected override void BaseConfigure(EntityTypeBuilder<ProductDto> builder)
    {
        builder.ToTable("product");

        builder.Property(x => x.Id)
            .ValueGeneratedOnAdd();
        
        // The property maps use these three columns, in this order, as their foreign key to a
        // product.
        builder.HasKey(x => new { x.VehicleId, x.ProductTypeId, x.Module });

        builder.HasOne(x => x.ProductType)
            .WithMany(x => x.Products)
            .HasForeignKey(x => x.ProductTypeId);

        builder.HasOne(x => x.Vehicle)
            .WithMany(x => x.Products)
            .HasForeignKey(x => x.VehicleId);
    }
}
