using System;
using System.Threading.Tasks;

namespace SyreVan.CrashReporting
{
    /// <summary>The program's crash hook: handles an exception nothing else caught.</summary>
    public interface IUnhandledExceptionHandler
    {
        Task OnUnhandledException(Exception exception);
    }
}
