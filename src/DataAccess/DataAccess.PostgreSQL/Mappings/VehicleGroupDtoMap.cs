/*
 * Maps vehicle groups to vehicle_group with an Id key; the link from groups to their vehicles is
 * configured in VehicleDtoMap.
 */
using Prireto.Common.DataAccess;
using Prireto.Onboarding.DataAccess.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Mappings;

public class VehicleGroupDtoMap : EntityTypeConfiguration<VehicleGroupDto>
{
    protected override void BaseConfigure(EntityTypeBuilder<VehicleGroupDto> builder)
    {
        builder.ToTable("vehicle_group");

        builder.HasKey(x => x.Id);
    }
}
