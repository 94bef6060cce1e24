// Stands in for the maker's Prireto.Common (Prireto.Common.DataAccess), which can't be had.
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Prireto.Common.DataAccess;

public abstract class EntityTypeConfiguration<T> where T : class
{
    public void Configure(EntityTypeBuilder<T> builder) => BaseConfigure(builder);

    protected abstract void BaseConfigure(EntityTypeBuilder<T> builder);
}
