// Stands in for the maker's Prireto.Common (Prireto.Common.DataAccess), which can't be had.
using System.Collections.Concurrent;
using Prireto.Common.DataAccess.Interfaces;

namespace Prireto.Common.DataAccess;

/// <summary>Keeps the data contexts that are open, each with the name of the caller that created it.</summary>
public class DataContextRegistry : IDataContextRegistry
{
    private readonly ConcurrentDictionary<IDisposable, string> _contexts = new();

    public void Register(IDisposable dataContext, string context) => _contexts[dataContext] = context;

    public void Unregister(IDisposable dataContext) => _contexts.TryRemove(dataContext, out _);
}
