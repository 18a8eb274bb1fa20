/*
 * Strips single-item AggregateException wrappers and detects cancellation anywhere in an exception
 * chain.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SyreVan.Grids.Storage
{
    public static class ExceptionHelper
    {
        public static Exception Unwrap(this Exception e)
        {
            var aggregateException = e as AggregateException;
            // An aggregate with zero or several inner exceptions is returned as it is, and nested
            // single-item aggregates are peeled recursively.
            if (aggregateException != null && aggregateException.InnerExceptions.Count == 1)
                return aggregateException.InnerExceptions.Single().Unwrap();

            return e;
        }

        public static bool IsCancellation(this Exception e)
        {
            e = e.Unwrap();

            // Each InnerException level is unwrapped in turn before it is tested.
            return e is OperationCanceledException || e is TaskCanceledException || (e.InnerException != null && e.InnerException.IsCancellation());
        }
    }
}
