/*
 * Reports an exception at most once per exception id for the life of the instance. Later calls
 * with an id already seen return without sending anything.
 */
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Framework.ErrorHandling
{
    public abstract class SentryServiceBase : ISentryService
    {
        private readonly object _hashSetLock = new object();
        private readonly HashSet<string> _uniqueReportedExceptions = new HashSet<string>();

        public void CaptureExceptionOneTime(Exception ex, string exceptionId)
        {
            // The lock covers only the set check, so sending happens outside it.
            lock (_hashSetLock)
            {
                if (!_uniqueReportedExceptions.Add(exceptionId))
                    return;
            }

            SendExceptionToSentry(ex, "ExplicitlyHandledException");
		}

        protected abstract void SendExceptionToSentry(Exception ex, string id);
    }
}
