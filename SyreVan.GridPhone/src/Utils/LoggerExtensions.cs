using SyreVan.Logging;

namespace SyreVan.GridPhone.Utils;

public static class LoggerExtensions
{
    private const string _gridPhoneTraceLoggingId = "GridPhone";

    public static void Trace(this ILogger logger, string msg) => logger.Trace(msg, _gridPhoneTraceLoggingId);

    public static bool ReturnError(this ILogger logger, string msg)
    {
        logger.Error(msg);
        return false;
    }
}
