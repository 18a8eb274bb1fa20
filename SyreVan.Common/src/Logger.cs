using SyreVan.Logging;
using SyreVan.Services;

namespace SyreVan
{
    /// <summary>
    /// The program's logger: the <see cref="ILogger"/> registered in the global service container,
    /// or a desktop logger when none is registered.
    /// </summary>
    public static class Logger
    {
        private static ILogger _default;

        public static ILogger Instance =>
            ServiceContainer.GlobalInstance.GetServiceOrDefault<ILogger>() ?? (_default ??= new DesktopLogger());
    }
}
