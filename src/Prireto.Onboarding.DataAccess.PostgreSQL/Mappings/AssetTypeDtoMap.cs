/*
 * Maps AssetTypeDto to the "asset_type" table, keyed on Id, and links each asset type to its
 * owning config.
 */
using Prireto.Common.DataAccess;
using Prireto.Onboarding.DataAccess.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Mappings
{
    public class AssetTypeDtoMap : EntityTypeConfiguration<AssetTypeDto>
    {
        protected override void BaseConfigure(EntityTypeBuilder<AssetTypeDto> builder)
        {
            builder.ToTable("asset_type");
            builder.HasKey(x => x.Id);

            // The join uses config.ConfigId as principal key instead of the config's primary key,
            // so asset_type.ConfigId must hold that value.
            builder.HasOne(at => at.Config)
               .WithMany(config => config.AssetTypes)
               .HasForeignKey(at => at.ConfigId)
               .HasPrincipalKey(config => config.ConfigId);
        }
    }
}
