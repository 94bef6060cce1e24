// Stands in for the maker's Prireto.Common (Prireto.Common.DataAccess.Utils), which can't be had.
using System.Reflection;

namespace Prireto.Common.DataAccess.Utils;

/// <summary>Reads the .sql scripts embedded in an assembly, in the order of their names.</summary>
public class DatabaseScriptBuilder(Assembly assembly)
{
    public List<string> Build()
    {
        return assembly.GetManifestResourceNames()
            .Where(name => name.EndsWith(".sql", StringComparison.OrdinalIgnoreCase))
            .Order(StringComparer.Ordinal)
            .Select(name =>
            {
                using var reader = new StreamReader(assembly.GetManifestResourceStream(name)!);
                return reader.ReadToEnd();
            })
            .ToList();
    }
}
