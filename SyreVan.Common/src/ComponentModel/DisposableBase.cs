/*
 * Keeps a lock-guarded list of things to release: disposables, one-shot actions, and event
 * subscriptions stored as actions that unsubscribe. Dispose marks the object disposed and takes a
 * snapshot of the list under the lock. It then calls OnDispose and releases the snapshot outside
 * the lock. The event helpers subscribe at once and register the matching unsubscribe, and
 * AddPropertyChangedEventHandler builds on them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace SyreVan.ComponentModel
{
    /// <summary>
    /// Owns disposables, dispose actions and event subscriptions, and releases them in reverse
    /// order of registration when disposed.
    /// </summary>
    public abstract class DisposableBase : IDisposable
    {
        /// <summary>
        /// Guards both the list and the IsDisposed check in TryAddDisposable, so an add cannot slip
        /// between that check and Dispose's snapshot.
        /// </summary>
        private readonly object _disposablesLock = new object();
        private readonly List<IDisposable> _disposables = new List<IDisposable>();

        
        [System.Xml.Serialization.XmlIgnore]
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Null is returned without being kept, and IsDisposed is not checked here.
        /// </summary>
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

        /// <summary>Creates and keeps a disposable unless this object is already disposed.</summary>
        public bool TryAddDisposable<T>(Func<T> create, out T disposable) where T : IDisposable
        {
            // create runs under the lock, so a racing Dispose either includes the new item in its
            // snapshot or makes this return false with default. A null result still returns true.
            lock (_disposablesLock)
            {
                if (IsDisposed)
                {
                    disposable = default;
                    return false;
                }
                disposable = create();
                if (disposable != null)
                {
                    _disposables.Add(disposable);
                }
                return true;
            }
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

        /// <summary>
        /// These overloads fix the handler type, so a lambda can be passed as the handler without
        /// naming THandler.
        /// </summary>
        public void AddDisposableEventHandler(Action<EventHandler> addHandler, Action<EventHandler> removeHandler, EventHandler handler)
        {
            AddDisposableEventHandler<EventHandler>(addHandler, removeHandler, handler);
        }

        public void AddDisposableEventHandler(Action<System.ComponentModel.PropertyChangedEventHandler> addHandler, Action<System.ComponentModel.PropertyChangedEventHandler> removeHandler, System.ComponentModel.PropertyChangedEventHandler handler)
        {
            AddDisposableEventHandler<System.ComponentModel.PropertyChangedEventHandler>(addHandler, removeHandler, handler);
        }

        public void AddDisposableEventHandler(Action<System.Collections.Specialized.NotifyCollectionChangedEventHandler> addHandler, Action<System.Collections.Specialized.NotifyCollectionChangedEventHandler> removeHandler, System.Collections.Specialized.NotifyCollectionChangedEventHandler handler)
        {
            AddDisposableEventHandler<System.Collections.Specialized.NotifyCollectionChangedEventHandler>(addHandler, removeHandler, handler);
        }

        /// <summary>
        /// Calls <paramref name="handler"/> with the new value whenever the property named by
        /// <paramref name="property"/> (e.g. <c>() => owner.Name</c>) changes on its owner, until this object is disposed.
        /// </summary>
        public void AddPropertyChangedEventHandler<T>(Expression<Func<T>> property, Action<object, T> handler)
        {
            // Accepts () => owner.Prop and unwraps a conversion around it; any other body shape
            // throws InvalidCastException.
            var member = (MemberExpression)(property.Body is UnaryExpression unary ? unary.Operand : property.Body);
            // The owner part is compiled and run once, so the subscription stays on that owner. A
            // static property, or an owner without INotifyPropertyChanged, subscribes nothing.
            var owner = member.Expression == null ? null
                : Expression.Lambda<Func<object>>(Expression.Convert(member.Expression, typeof(object))).Compile()() as INotifyPropertyChanged;
            if (owner == null)
            {
                return;
            }
            var getValue = property.Compile();
            AddDisposableEventHandler<PropertyChangedEventHandler>(h => owner.PropertyChanged += h, h => owner.PropertyChanged -= h, (sender, e) =>
            {
                // A null or empty name means every property changed, so the handler fires for it
                // too.
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == member.Member.Name)
                {
                    handler(sender, getValue());
                }
            });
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
                // Set under the lock, so a second call returns early and TryAddDisposable refuses.
                IsDisposed = true;
                disposables = new List<IDisposable>(_disposables);
                _disposables.Clear();
            }

            // OnDispose runs before any registered item, while the subscriptions are still
            // attached.
            OnDispose();
            for (int i = disposables.Count - 1; i >= 0; i--)
            {
                // An exception here stops the loop and leaves the earlier-registered items
                // undisposed.
                disposables[i].Dispose();
            }
            GC.SuppressFinalize(this);
        }
    }
}
