/*
 * Logs the full text of an unobserved task exception as an error, with a signature that fits an
 * UnobservedTaskException handler.
 */
using System;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Framework.Startup;

using System;
using System.Threading.Tasks;

public class StartupHelpers
{
    public static void LogUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
    {
        Logger.Instance.Error(e.Exception.ToString());
    }
}
