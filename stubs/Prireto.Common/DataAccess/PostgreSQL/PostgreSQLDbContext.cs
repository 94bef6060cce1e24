// Stands in for the maker's Prireto.Common (Prireto.Common.DataAccess.PostgreSQL), which can't be had.
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Npgsql;
using Prireto.Common.DataAccess.Interfaces;

namespace Prireto.Common.DataAccess.PostgreSQL;

/// <summary>An EF Core context over an Npgsql data source, with snake_case names, that registers itself while open.</summary>
public abstract class PostgreSQLDbContext : DbContext
{
    private readonly IDataContextRegistry _dataContextRegistry;
    private readonly ILoggerFactory _loggerFactory;

    protected PostgreSQLDbContext(IDataContextRegistry dataContextRegistry, string connectionString, NpgsqlDataSource dataSource, ILoggerFactory loggerFactory, string context = "")
    {
        _dataContextRegistry = dataContextRegistry;
        _loggerFactory = loggerFactory;
        DataSource = dataSource;
        _dataContextRegistry.Register(this, context);
    }

    protected NpgsqlDataSource DataSource { get; }

    public string SchemaName { get; private set; } = "public";

    protected void SetSchemaName(string schemaName) => SchemaName = schemaName;

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        optionsBuilder.UseNpgsql(DataSource).UseSnakeCaseNamingConvention().UseLoggerFactory(_loggerFactory);
    }

    /// <summary>A new open connection of the data source; the caller disposes it.</summary>
    public async Task<NpgsqlConnection> GetOpenNpgsqlConnectionAsync() => await DataSource.OpenConnectionAsync();

    public override void Dispose()
    {
        _dataContextRegistry.Unregister(this);
        base.Dispose();
    }

    public override ValueTask DisposeAsync()
    {
        _dataContextRegistry.Unregister(this);
        return base.DisposeAsync();
    }
}
