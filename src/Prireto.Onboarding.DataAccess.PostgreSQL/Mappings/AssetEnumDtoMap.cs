/*
 * Maps AssetEnumDto to the "enum" table, keyed on Id; Entity Framework Core reads this
 * configuration through the shared EntityTypeConfiguration base.
 */
using Prireto.Common.DataAccess;
using Prireto.Onboarding.DataAccess.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Mappings
{
    public class AssetEnumDtoMap : EntityTypeConfiguration<AssetEnumDto>
    {
        protected override void BaseConfigure(EntityTypeBuilder<AssetEnumDto> builder)
        {
            builder.ToTable("enum");
            builder.HasKey(x => x.Id);
        }
    }
}
