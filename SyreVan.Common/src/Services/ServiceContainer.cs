using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Services
{
    /// <summary>
    /// The program's service registry: each service is registered under the type it is asked for.
    /// A later registration of the same type replaces the earlier one.
    /// </summary>
    public class ServiceContainer : IServiceProvider
    {
        private readonly object _lock = new object();
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public static ServiceContainer GlobalInstance { get; } = new ServiceContainer();

        public void AddService<T>(T service) where T : class
        {
            lock (_lock)
            {
                _services[typeof(T)] = service;
            }
        }

        /// <summary>Registers a service that is made afresh each time it is asked for; whoever asks owns it.</summary>
        public void AddService<T>(Func<T> create) where T : class
        {
            lock (_lock)
            {
                _services[typeof(T)] = create;
            }
        }

        public T GetService<T>() where T : class
        {
            var service = GetServiceOrDefault<T>();
            if (service == null)
            {
                throw new InvalidOperationException($"No service registered for {typeof(T).FullName}");
            }
            return service;
        }

        public T GetServiceOrDefault<T>() where T : class
        {
            return (T)GetService(typeof(T));
        }

        public IEnumerable<T> GetServices<T>() where T : class
        {
            lock (_lock)
            {
                return _services.Values.OfType<T>().ToList();
            }
        }

        public object GetService(Type serviceType)
        {
            lock (_lock)
            {
                var service = _services.TryGetValue(serviceType, out var registered) ? registered : null;
                return service is Func<object> create && !typeof(Delegate).IsAssignableFrom(serviceType) ? create() : service;
            }
        }
    }
}
