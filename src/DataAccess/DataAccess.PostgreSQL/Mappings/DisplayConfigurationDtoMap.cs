/*
 * Maps display configurations to display_configuration with a single Id key and a reference to one
 * vehicle.
 */
using Prireto.Common.DataAccess;
using Prireto.Onboarding.DataAccess.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Mappings;

public class DisplayConfigurationDtoMap : EntityTypeConfiguration<DisplayConfigurationDto>
{
    protected override void BaseConfigure(EntityTypeBuilder<DisplayConfigurationDto> builder)
    {
        builder.ToTable("display_configuration");

        builder.HasKey(x => x.Id);

        // There is no WithMany or HasForeignKey here, so EF Core conventions decide the inverse
        // side and the foreign key column.
        builder.HasOne(x => x.Vehicle);
    }
}
