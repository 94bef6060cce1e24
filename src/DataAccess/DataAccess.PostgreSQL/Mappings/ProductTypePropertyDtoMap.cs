/*
 * Maps the properties defined for a product type to product_type_property, with each row keyed by
 * Id and belonging to one product type.
 */
using Prireto.Common.DataAccess;
using Prireto.Onboarding.DataAccess.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Mappings;

public class ProductTypePropertyDtoMap : EntityTypeConfiguration<ProductTypePropertyDto>
{
    protected override void BaseConfigure(EntityTypeBuilder<ProductTypePropertyDto> builder)
    {
        builder.ToTable("product_type_property");

        builder.HasKey(x => x.Id);

        // The ProductTypeId column on each row fills the Properties collection of that product
        // type.
        builder.HasOne(x => x.ProductType)
            .WithMany(x => x.Properties)
            .HasForeignKey(x => x.ProductTypeId);
    }
}
