/*
 * Maps product categories to product_category and sets up, from the category side, the one-to-many
 * link to product types.
 */
using Prireto.Common.DataAccess;
using Prireto.Onboarding.DataAccess.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Mappings;

public class ProductCategoryDtoMap : EntityTypeConfiguration<ProductCategoryDto>
{
    protected override void BaseConfigure(EntityTypeBuilder<ProductCategoryDto> builder)
    {
        builder.ToTable("product_category");

        builder.HasKey(x => x.Id);

        // Each product type points to one category through its CategoryId column, and the
        // category's Types collection gathers those product types.
        builder.HasMany(x => x.Types)
            .WithOne(x => x.Category)
            .HasForeignKey(x => x.CategoryId);
    }
}
