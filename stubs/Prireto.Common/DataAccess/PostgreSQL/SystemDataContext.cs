// Stands in for the maker's Prireto.Common (Prireto.Common.DataAccess.PostgreSQL), which can't be had.
using Microsoft.Extensions.Logging;
using Npgsql;
using Prireto.Common.DataAccess.Interfaces;

namespace Prireto.Common.DataAccess.PostgreSQL;

/// <summary>Creates, empties, drops, exports and imports a whole schema.</summary>
public class SystemDataContext(IDataContextRegistry dataContextRegistry, string connectionString, NpgsqlDataSource dataSource, ILoggerFactory loggerFactory, string context = "")
    : PostgreSQLDbContext(dataContextRegistry, connectionString, dataSource, loggerFactory, context), ISystemDataContext
{
    public void EnsureSchemaExists(string schemaName) => Execute($"CREATE SCHEMA IF NOT EXISTS \"{schemaName}\"");

    public void RunDatabaseScripts(IEnumerable<string> scripts, bool useTransaction)
    {
        using var connection = DataSource.OpenConnection();
        using var transaction = useTransaction ? connection.BeginTransaction() : null;
        foreach (var script in scripts)
            Execute(connection, script);
        transaction?.Commit();
    }

    public void RemoveAllStructures(string schemaName) => Execute($"DROP SCHEMA IF EXISTS \"{schemaName}\" CASCADE");

    public void RemoveAllData(string schemaName, bool restartIdentity)
    {
        var tables = Tables(schemaName);
        if (tables.Count > 0)
            Execute($"TRUNCATE {string.Join(", ", tables.Select(t => $"\"{schemaName}\".\"{t}\""))}{(restartIdentity ? " RESTART IDENTITY" : "")} CASCADE");
    }

    /// <summary>Writes each table's rows to outputDir/table.csv.</summary>
    public void ExportAllData(string schemaName, string outputDir)
    {
        Directory.CreateDirectory(outputDir);
        using var connection = DataSource.OpenConnection();
        foreach (var table in Tables(schemaName))
        {
            using var reader = connection.BeginTextExport($"COPY \"{schemaName}\".\"{table}\" TO STDOUT (FORMAT csv, HEADER)");
            File.WriteAllText(Path.Combine(outputDir, table + ".csv"), reader.ReadToEnd());
        }
    }

    /// <summary>Loads the files that ExportAllData wrote, referenced tables first, then moves each identity past the loaded ids.</summary>
    public void ImportAllData(string schemaName, string inputDir)
    {
        var foreignKeys = Query<(string Table, string Referenced)>(
            "SELECT conrelid::regclass::text, confrelid::regclass::text FROM pg_constraint WHERE contype = 'f' AND connamespace = @schema::regnamespace",
            schemaName, r => (Unqualified(r.GetString(0)), Unqualified(r.GetString(1))));
        var pending = Tables(schemaName).Where(t => File.Exists(Path.Combine(inputDir, t + ".csv"))).ToList();
        using var connection = DataSource.OpenConnection();
        while (pending.Count > 0)
        {
            var table = pending.First(t => !foreignKeys.Any(fk => fk.Table == t && fk.Referenced != t && pending.Contains(fk.Referenced)));
            using (var writer = connection.BeginTextImport($"COPY \"{schemaName}\".\"{table}\" FROM STDIN (FORMAT csv, HEADER)"))
                writer.Write(File.ReadAllText(Path.Combine(inputDir, table + ".csv")));
            pending.Remove(table);
        }

        var identities = Query<(string Table, string Column)>(
            "SELECT table_name, column_name FROM information_schema.columns WHERE table_schema = @schema AND (is_identity = 'YES' OR column_default LIKE 'nextval%')",
            schemaName, r => (r.GetString(0), r.GetString(1)));
        foreach (var (table, column) in identities)
            Execute(connection, $"SELECT setval(pg_get_serial_sequence('\"{schemaName}\".\"{table}\"', '{column}'), COALESCE(MAX(\"{column}\"), 0) + 1, false) FROM \"{schemaName}\".\"{table}\"");
    }

    private List<string> Tables(string schemaName)
        => Query("SELECT tablename FROM pg_tables WHERE schemaname = @schema ORDER BY tablename", schemaName, r => r.GetString(0));

    private static string Unqualified(string name) => name.Split('.').Last().Trim('"');

    private List<T> Query<T>(string sql, string schemaName, Func<NpgsqlDataReader, T> read)
    {
        using var command = DataSource.CreateCommand(sql);
        command.Parameters.AddWithValue("schema", schemaName);
        using var reader = command.ExecuteReader();
        var rows = new List<T>();
        while (reader.Read())
            rows.Add(read(reader));
        return rows;
    }

    private void Execute(string sql)
    {
        using var connection = DataSource.OpenConnection();
        Execute(connection, sql);
    }

    private static void Execute(NpgsqlConnection connection, string sql)
    {
        using var command = new NpgsqlCommand(sql, connection);
        command.ExecuteNonQuery();
    }
}
