/*
 * Tags trace messages with the Eriskay id; FalseWithLogging logs an error and returns false for
 * one-line failure returns.
 */
using SyreVan.Logging;

namespace SyreVan.EriskayLib.Utils;

public static class LoggerExtensions
{
    private const string EriskayTraceLoggingId = "Eriskay";

    public static void Trace(this ILogger logger, string msg) => logger.Trace(msg, EriskayTraceLoggingId);

    public static bool FalseWithLogging(this ILogger logger, string msg)
    {
        logger.Error(msg);
        return false;
    }
}
