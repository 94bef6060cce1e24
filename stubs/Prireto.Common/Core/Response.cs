// Stands in for the maker's Prireto.Common (Prireto.Common.Core), which can't be had.
namespace Prireto.Common.Core;

public class Response<T>
{
    public T Data { get; private init; } = default!;
    public string? Message { get; private init; }
    public bool IsWarning { get; private init; }

    public static Response<T> Success(T data) => new() { Data = data };

    public static Response<T> Warning(T data, string message) => new() { Data = data, Message = message, IsWarning = true };
}
