using Serilog;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using ILogger = Serilog.ILogger;

namespace SyreVan.LakeLib.Utils;

public class AwaitableConcurrentQueue<T> : SyreVan.ComponentModel.DisposableBase where T : class
{
    private readonly ILogger? _logger;
    private readonly TimeSpan _defaultTimeout;
    private readonly SemaphoreSlim _semaphore;
    private readonly ConcurrentQueue<T> _items;

    public AwaitableConcurrentQueue(TimeSpan defaultTimeout, ILogger? logger = null)
    {
        _logger = logger;
        _defaultTimeout = defaultTimeout;
        _semaphore = AddDisposable(new SemaphoreSlim(0));
        _items = new ConcurrentQueue<T>();
    }

    public void Enqueue(T item)
    {
        _items.Enqueue(item);
        _semaphore.Release();
    }

    public bool TryDequeue([NotNullWhen(true)] out T? item)
    {
        if (!_semaphore.Wait(0))
        {
            item = default;
            return false;
        }

        if (!_items.TryDequeue(out item))
        {
            throw new Exception($"Failed to dequeue item of type {typeof(T).Name}");
        }

        return true;
    }

    /// <summary>Dequeue a single element of the queue</summary>
    /// <param name="predicate">Validate the item. If this function returns false keep waiting for items</param>
    /// <param name="timeoutOverride">Override the default timeout with specified value, null to use default</param>
    public async Task<T?> DequeueAsync(Func<T, bool>? predicate = null, TimeSpan? timeoutOverride = null)
    {
        var timeout = DateTime.UtcNow.Add(timeoutOverride ?? _defaultTimeout);
        T item;

        while (true)
        {
            var remainingWait = timeout - DateTime.UtcNow;

            if (remainingWait < TimeSpan.Zero)
            {
                _logger?.Error("Timed out waiting to dequeue item of type {Type}", typeof(T).Name);
                return null;
            }

            // Wait for an item to be available
            if (!await _semaphore.WaitAsync(remainingWait))
            {
                continue;
            }

            // TryDequeue will never fail as there should always be items when semaphore is released
            if (!_items.TryDequeue(out item))
            {
                throw new Exception($"Failed to dequeue async item of type {typeof(T).Name}");
            }

            if (predicate?.Invoke(item) == false)
            {
                _logger?.Error("Received unexpected item {Item}, skipping.", item);
                continue;
            }

            break;
        }

        return item;
    }
}
