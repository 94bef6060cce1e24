/*
 * Maps UICC properties to uicc_property, keyed by vehicle, device type and name, with no
 * navigation configured here.
 */
using Prireto.Common.DataAccess;
using Prireto.Onboarding.DataAccess.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Mappings;

public class UiccPropertyDtoMap : EntityTypeConfiguration<UiccPropertyDto>
{
    protected override void BaseConfigure(EntityTypeBuilder<UiccPropertyDto> builder)
    {
        builder.ToTable("uicc_property");

        builder.Property(x => x.Id)
            .ValueGeneratedOnAdd();
        
        // A vehicle can hold one row for each pair of device type and name; Id is generated on
        // insert but stays outside the key.
        builder.HasKey(x => new { x.VehicleId, x.DeviceType, x.Name });
    }
}
