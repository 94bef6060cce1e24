/*
 * Maps CPU property rows to cpu_property and attaches each row to one product through VehicleId,
 * ProductTypeId and Module.
 */
using Prireto.Common.DataAccess;
using Prireto.Onboarding.DataAccess.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Mappings;

public class CpuPropertyDtoMap : EntityTypeConfiguration<CpuPropertyDto>
{
    protected override void BaseConfigure(EntityTypeBuilder<CpuPropertyDto> builder)
    {
        builder.ToTable("cpu_property");

        // The database fills Id on insert, but Id is not the key; rows are identified by the four
        // columns in the key below.
        builder.Property(x => x.Id)
            .ValueGeneratedOnAdd();
        
        builder.HasKey(x => new { x.VehicleId, x.ProductTypeId, x.Module, x.ProductTypePropertyId });

        builder.HasOne(x => x.Product)
            .WithMany(x => x.CpuProperties)
            .HasForeignKey(x => new { x.VehicleId, x.ProductTypeId, x.Module });
    }
}
