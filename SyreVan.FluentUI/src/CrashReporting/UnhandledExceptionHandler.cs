/*
 * Supplies the base crash handler with a reporting-application name fixed at construction, and
 * passes the crash reporting service straight to the base constructor.
 */
using SyreVan.CrashReporting;

namespace SyreVan.FluentUI.CrashReporting
{
    public class UnhandledExceptionHandler : UnhandledExceptionHandlerBase
    {
        private readonly string _reportingApplication;

        public UnhandledExceptionHandler(string reportingApplication, ICrashReportingService service)
            : base(service)
        {
            _reportingApplication = reportingApplication;
        }

        protected override string GetReportingApplication()
        {
            return _reportingApplication;
        }
    }
}
