/*
 * Maps product types to product_type with an Id key; their links to products, properties and
 * system configurations are set up in those entities' maps.
 */
using Prireto.Common.DataAccess;
using Prireto.Onboarding.DataAccess.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Mappings;

public class ProductTypeDtoMap : EntityTypeConfiguration<ProductTypeDto>
{
    protected override void BaseConfigure(EntityTypeBuilder<ProductTypeDto> builder)
    {
        builder.ToTable("product_type");

        builder.HasKey(x => x.Id);
    }
}
