using Microsoft.Extensions.Logging.Abstractions;
using Npgsql;
using Prireto.Common.DataAccess;
using Prireto.Common.DataAccess.Interfaces;
using Prireto.Onboarding.DataAccess.PostgreSQL.Services;

namespace Prireto.Onboarding.DataAccess.Tests;

/// <summary>One factory over the PostgreSQL of ONBOARDING_CONNECTION_STRING (default: this machine), with the schema made anew.</summary>
public class DatabaseFixture : IConnectionStringProvider
{
    /// <summary>
    /// xUnit builds this once for the collection; dropping and rebuilding the schema makes each run
    /// use the current scripts.
    /// </summary>
    public DatabaseFixture()
    {
        Factory = new OnboardingDataContextFactory(this, new DataContextRegistry(), NullLoggerFactory.Instance);
        Management = new OnboardingDataManagementServices(Factory, NullLoggerFactory.Instance);
        Management.RemoveAllStructures();
        Management.CreateAllStructures();
    }

    public OnboardingDataContextFactory Factory { get; }
    public OnboardingDataManagementServices Management { get; }

    public string GetConnectionString()
        => Environment.GetEnvironmentVariable("ONBOARDING_CONNECTION_STRING") ?? "Host=localhost;Username=onboarding;Password=onboarding;Database=onboarding";

    /// <summary>Runs SQL on a connection of its own and returns the first column of the first row.</summary>
    public async Task<object?> ScalarAsync(string sql)
    {
        await using var connection = new NpgsqlConnection(GetConnectionString());
        await connection.OpenAsync();
        await using var command = new NpgsqlCommand(sql, connection);
        return await command.ExecuteScalarAsync();
    }
}

/// <summary>
/// The name must match the Collection attribute on each test class, or those classes get no shared
/// fixture.
/// </summary>
[CollectionDefinition("database")]
public class DatabaseCollection : ICollectionFixture<DatabaseFixture>;
