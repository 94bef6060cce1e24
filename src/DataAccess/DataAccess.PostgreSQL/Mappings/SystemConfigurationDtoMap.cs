/*
 * Maps system configurations to system_configuration, keyed by Id, each tied through ProductTypeId
 * to one product type whose Configs collection lists it.
 */
using Prireto.Common.DataAccess;
using Prireto.Onboarding.DataAccess.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Mappings;

public class SystemConfigurationDtoMap : EntityTypeConfiguration<SystemConfigurationDto>
{
	protected override void BaseConfigure(EntityTypeBuilder<SystemConfigurationDto> builder)
	{
		builder.ToTable("system_configuration");

		builder.HasKey(x => x.Id);

        builder.HasOne(x => x.ProductType)
	        .WithMany(x => x.Configs)
                .HasForeignKey(x => x.ProductTypeId);
    }
}
