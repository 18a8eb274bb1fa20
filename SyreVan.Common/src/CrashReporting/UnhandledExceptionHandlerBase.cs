using System;
using System.Threading.Tasks;

namespace SyreVan.CrashReporting
{
    /// <summary>
    /// Logs an unhandled exception and reports it, under the reporting application's name, to the
    /// crash-reporting service. A failure to report is logged, not thrown.
    /// </summary>
    public abstract class UnhandledExceptionHandlerBase : IUnhandledExceptionHandler
    {
        private readonly ICrashReportingService _service;

        protected UnhandledExceptionHandlerBase(ICrashReportingService service)
        {
            _service = service;
        }

        protected abstract string GetReportingApplication();

        public async Task OnUnhandledException(Exception exception)
        {
            Logger.Instance.Error($"Unhandled exception - {exception}");
            try
            {
                await _service.ReportCrashAsync(GetReportingApplication(), exception);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error($"Failed to report the unhandled exception - {ex}");
            }
        }
    }
}
