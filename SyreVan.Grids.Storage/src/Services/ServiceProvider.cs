/*
 * Caches a System.IServiceProvider taken from the global ServiceContainer on first use, and
 * resolves services from it.
 */
using SyreVan.Services;

namespace SyreVan.Grids.Storage.Services;

public static class ServiceProvider
{
    private static System.IServiceProvider _serviceProvider;

    /// <summary>
    /// Initialise these fields lazily to avoid having the class ServiceContainer
    /// beeing referenced by a lot of code making it challenging for the code
    /// to be moved to the cloud service project.
    /// </summary>
    public static T CreateService<T>() where T : class
    {
        _serviceProvider ??= ServiceContainer.GlobalInstance.GetService<System.IServiceProvider>();
        // Returns null when the provider has no registration for T.
        return (T)_serviceProvider.GetService(typeof(T));
    }
}
