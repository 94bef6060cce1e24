/*
 * Maps vehicles to the vehicle table with an Id key, each vehicle referencing one asset type and
 * one vehicle group by foreign key.
 */
using Prireto.Common.DataAccess;
using Prireto.Onboarding.DataAccess.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Mappings;

public class VehicleDtoMap : EntityTypeConfiguration<VehicleDto>
{
    protected override void BaseConfigure(EntityTypeBuilder<VehicleDto> builder)
    {
        builder.ToTable("vehicle");

        builder.HasKey(x => x.Id);

        builder.HasOne(x => x.AssetType)
            .WithMany(x => x.Vehicles)
            .HasForeignKey(x => x.AssetTypeId);

        // VehicleGroupDtoMap sets only the table and key, so the group's Vehicles collection is
        // configured from this side.
        builder.HasOne(x => x.VehicleGroup)
            .WithMany(x => x.Vehicles)
            .HasForeignKey(x => x.VehicleGroupId);
    }
}
