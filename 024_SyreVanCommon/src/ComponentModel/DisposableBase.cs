using System;
using System.Collections.Generic;

namespace SyreVan.ComponentModel
{
    /// <summary>
    /// Owns disposables, dispose actions and event subscriptions, and releases them in reverse
    /// order of registration when disposed.
    /// </summary>
    public abstract class DisposableBase : IDisposable
    {
        private readonly object _disposablesLock = new object();
        private readonly List<IDisposable> _disposables = new List<IDisposable>();

        
        [System.Xml.Serialization.XmlIgnore]
        public bool IsDisposed { get; private set; }

        public T AddDisposable<T>(T disposable) where T : IDisposable
        {
            if (disposable != null)
            {
                lock (_disposablesLock)
                {
                    _disposables.Add(disposable);
                }
            }
            return disposable;
        }

        public void AddDisposeAction(Action action)
        {
            AddDisposable(new DisposeAction(action));
        }

        public void AddDisposableEventHandler<THandler>(Action<THandler> addHandler, Action<THandler> removeHandler, THandler handler)
        {
            addHandler(handler);
            AddDisposeAction(() => removeHandler(handler));
        }

        public void AddDisposableEventHandler(Action<EventHandler> addHandler, Action<EventHandler> removeHandler, EventHandler handler)
        {
            AddDisposableEventHandler<EventHandler>(addHandler, removeHandler, handler);
        }

        protected virtual void OnDispose()
        {
        }

        public void Dispose()
        {
            List<IDisposable> disposables;
            lock (_disposablesLock)
            {
                if (IsDisposed)
                {
                    return;
                }
                IsDisposed = true;
                disposables = new List<IDisposable>(_disposables);
                _disposables.Clear();
            }

            OnDispose();
            for (int i = disposables.Count - 1; i >= 0; i--)
            {
                disposables[i].Dispose();
            }
            GC.SuppressFinalize(this);
        }
    }
}
