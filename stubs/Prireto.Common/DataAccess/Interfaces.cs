// Stands in for the maker's Prireto.Common (Prireto.Common.DataAccess.Interfaces), which can't be had.
namespace Prireto.Common.DataAccess.Interfaces;

public interface IConnectionStringProvider
{
    string GetConnectionString();
}

public interface IDataContextRegistry
{
    void Register(IDisposable dataContext, string context);
    void Unregister(IDisposable dataContext);
}

public interface ISystemDataContext : IDisposable
{
    void EnsureSchemaExists(string schemaName);
    void RunDatabaseScripts(IEnumerable<string> scripts, bool useTransaction);
    void RemoveAllStructures(string schemaName);
    void RemoveAllData(string schemaName, bool restartIdentity);
    void ExportAllData(string schemaName, string outputDir);
    void ImportAllData(string schemaName, string inputDir);
}
