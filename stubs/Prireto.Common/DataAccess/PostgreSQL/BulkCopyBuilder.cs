// Stands in for the maker's Prireto.Common (Prireto.Common.DataAccess.PostgreSQL), which can't be had.
using System.Reflection;
using System.Text.RegularExpressions;
using Npgsql;

namespace Prireto.Common.DataAccess.PostgreSQL;

/// <summary>
/// Copies rows of T into a table by binary COPY: its columns are T's public properties, less the excluded ones, in snake_case.
/// Without DirectCopy the rows go through a staging table and are inserted from there, with the ON CONFLICT clause of an upsert.
/// </summary>
public abstract class BulkCopyBuilder<T, TBuilder>(NpgsqlConnection connection) where TBuilder : BulkCopyBuilder<T, TBuilder>
{
    private string _schema = "public";
    private string _table = string.Empty;
    private string[] _excludedColumns = [];
    protected bool Direct;
    protected string[] ConflictColumns = [];
    protected NpgsqlTransaction? Transaction;

    public TBuilder Schema(string schema) { _schema = schema; return (TBuilder)this; }

    public TBuilder Table(string table) { _table = table; return (TBuilder)this; }

    public TBuilder ExcludeColumns(params string[] propertyNames) { _excludedColumns = propertyNames; return (TBuilder)this; }

    public TBuilder UseTransaction(NpgsqlTransaction transaction) { Transaction = transaction; return (TBuilder)this; }

    protected async Task CopyAsync(IAsyncEnumerable<T> rows, CancellationToken cancellationToken)
    {
        var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => !_excludedColumns.Contains(p.Name, StringComparer.OrdinalIgnoreCase)).ToArray();
        var columns = properties.Select(p => ToSnakeCase(p.Name)).ToArray();
        var columnList = string.Join(", ", columns);
        var table = $"\"{_schema}\".\"{_table}\"";
        var target = Direct ? table : "bulk_copy_staging";
        if (!Direct)
            await ExecuteAsync($"CREATE TEMP TABLE {target} AS SELECT {columnList} FROM {table} WITH NO DATA", cancellationToken);

        await using (var importer = await connection.BeginBinaryImportAsync($"COPY {target} ({columnList}) FROM STDIN (FORMAT BINARY)", cancellationToken))
        {
            await foreach (var row in rows.WithCancellation(cancellationToken))
            {
                await importer.StartRowAsync(cancellationToken);
                foreach (var property in properties)
                {
                    var value = property.GetValue(row);
                    if (value == null) await importer.WriteNullAsync(cancellationToken);
                    else await importer.WriteAsync(value, cancellationToken);
                }
            }
            await importer.CompleteAsync(cancellationToken);
        }

        if (Direct) return;
        var onConflict = ConflictColumns.Length == 0 ? "" : $" ON CONFLICT ({string.Join(", ", ConflictColumns)}) DO UPDATE SET "
            + string.Join(", ", columns.Except(ConflictColumns).Select(c => $"{c} = EXCLUDED.{c}"));
        await ExecuteAsync($"INSERT INTO {table} ({columnList}) SELECT {columnList} FROM {target}{onConflict}; DROP TABLE {target}", cancellationToken);
    }

    private async Task ExecuteAsync(string sql, CancellationToken cancellationToken)
    {
        await using var command = new NpgsqlCommand(sql, connection, Transaction);
        await command.ExecuteNonQueryAsync(cancellationToken);
    }

    private static string ToSnakeCase(string name) => Regex.Replace(name, "(?<=[a-z0-9])([A-Z])", "_$1").ToLowerInvariant();
}

public class BulkInsertBuilder<T>(NpgsqlConnection connection) : BulkCopyBuilder<T, BulkInsertBuilder<T>>(connection)
{
    /// <summary>Copies the rows straight into the table, with no staging table.</summary>
    public BulkInsertBuilder<T> DirectCopy() { Direct = true; return this; }

    public Task ExecuteAsync(IAsyncEnumerable<T> rows, CancellationToken cancellationToken = default) => CopyAsync(rows, cancellationToken);
}

public class BulkUpsertBuilder<T>(NpgsqlConnection connection) : BulkCopyBuilder<T, BulkUpsertBuilder<T>>(connection)
{
    /// <summary>The columns whose values identify a row that already exists; its other columns are updated.</summary>
    public BulkUpsertBuilder<T> OnConflict(params string[] columns) { ConflictColumns = columns; return this; }

    public async Task ExecuteAsync(IAsyncEnumerable<T> rows, bool commitTransaction, CancellationToken cancellationToken = default)
    {
        await CopyAsync(rows, cancellationToken);
        if (commitTransaction) await Transaction!.CommitAsync(cancellationToken);
    }
}
