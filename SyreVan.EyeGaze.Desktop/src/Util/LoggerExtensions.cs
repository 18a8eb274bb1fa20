using SyreVan.Logging;

namespace SyreVan.EyeGaze.Desktop
{
    internal static class LoggerExtensions
    {
        /// <summary>Logs the error and gives false, for a failed call to return.</summary>
        public static bool ReturnError(this ILogger logger, string message)
        {
            logger.Error(message);
            return false;
        }
    }
}
