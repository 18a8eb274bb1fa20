/*
 * Runs the whole loop inside its constructor and blocks the caller. The callback gets the time
 * elapsed since the start and returns whether to continue, with a wait of interval between calls.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;

class ProlongedActivationCommandHelper
{
    private bool _cancelled;

    public ProlongedActivationCommandHelper(Func<TimeSpan, bool> callback, CancellationToken cancellationToken, TimeSpan interval)
    {
        _ = cancellationToken.Register(() => _cancelled = true);
        var startTime = DateTime.Now;
        while (!_cancelled && callback(DateTime.Now - startTime))
        {
            Task.Delay(interval).Wait();
        }
    }
}
