using System.Collections.Concurrent;
using System.Threading;
using SyreVan.ComponentModel;

namespace SyreVan.Threading
{
    /// <summary>
    /// A queue of work items: <see cref="DoWork"/> runs on its own thread and raises <see cref="Execute"/> for each item
    /// in turn, blocking while the queue is empty, until the queue is cancelled or disposed.
    /// </summary>
    public class BlockingExecutionQueue<T> : DisposableBase
    {
        private readonly BlockingCollection<T> _items = new BlockingCollection<T>();

        public event EventHandler<T> Execute;

        public CancellationTokenSource CancellationTokenSource { get; } = new CancellationTokenSource();

        public void Enqueue(T item)
        {
            if (!IsDisposed && !_items.IsAddingCompleted)
            {
                _items.Add(item);
            }
        }

        public void DoWork()
        {
            try
            {
                foreach (var item in _items.GetConsumingEnumerable(CancellationTokenSource.Token))
                {
                    try
                    {
                        Execute?.Invoke(this, item);
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.Error(e);
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        protected override void OnDispose()
        {
            CancellationTokenSource.Cancel();
            _items.CompleteAdding();
        }
    }
}
