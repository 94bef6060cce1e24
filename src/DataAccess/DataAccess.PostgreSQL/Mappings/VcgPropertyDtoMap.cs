/*
 * Maps VCG property rows to vcg_property and links each row to its product through the first three
 * of its four key columns.
 */
using Prireto.Common.DataAccess;
using Prireto.Onboarding.DataAccess.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Mappings;

public class VcgPropertyDtoMap : EntityTypeConfiguration<VcgPropertyDto>
{
    protected override void BaseConfigure(EntityTypeBuilder<VcgPropertyDto> builder)
    {
        builder.ToTable("vcg_property");

        builder.Property(x => x.Id)
            .ValueGeneratedOnAdd();
        
        builder.HasKey(x => new { x.VehicleId, x.ProductTypeId, x.Module, x.ProductTypePropertyId });

        // The foreign key order VehicleId, ProductTypeId, Module must match the key order in
        // ProductDtoMap.
        builder.HasOne(x => x.Product)
            .WithMany(x => x.VcgProperties)
            .HasForeignKey(x => new { x.VehicleId, x.ProductTypeId, x.Module });
    }
}
