/*
 * Helpers for the shared procedure queue and the AT command handler bag that keep at most one
 * entry per concrete type. EnqueueProcedure skips a procedure whose type is already queued.
 * TryDequeueProcedureWithLogging checks that the item removed is the one the caller expected and
 * logs when it is not.
 */
using SyreVan.GridPhone.HandsFree;
using SyreVan.GridPhone.MessageAccessProfile;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace SyreVan.GridPhone.Utils
{
    public static class ConcurrentCollectionExtensions
    {
        /// <summary>
        /// Queues a procedure, but only if the exact same procedure is not observed in the queue already
        /// Note: will fail to enqueue a procedure if value type T is type ProcedureBase.  In that case, use ConcurrentQueue<ProcedureBase>.Enqueue
        /// </summary>
        public static T EnqueueProcedure<T>(this ConcurrentQueue<ProcedureBase> queue, T procedure) where T : ProcedureBase
        {
            // Deduplication is by type T, so with T as the base type any queued procedure would
            // count as a match; that case throws instead.
            if (typeof(T) == typeof(ProcedureBase))
            {
                throw new Exception($"{nameof(EnqueueProcedure)} must specify non {nameof(ProcedureBase)} type for T in order to evaluate if the procedure T exists in the queue");
            }

            lock (queue)
            {
                // The check and the enqueue happen together only for callers that also lock on
                // this queue; OfType also matches subclasses of T.
                var exists = queue.OfType<T>().Any();
                Logger.Instance.Trace($"{nameof(EnqueueProcedure)}({typeof(T).Name}), exists={exists} current procedures:[{string.Join(", ", queue.Select(p => p.GetType().Name))}]");
                if (!exists)
                {
                    queue.Enqueue(procedure);
                }
            }
            // The passed instance is returned whether or not it was queued, so the result does not
            // tell the caller which happened.
            return procedure;
        }

        public static bool TryDequeueProcedureWithLogging(this ConcurrentQueue<ProcedureBase> queue, ProcedureBase expectedItem)
        {
            if (!queue.TryDequeue(out var item))
            {
                return Logger.Instance.ReturnError($"Failed to dequeue {expectedItem} from concurrent queue");
            }
            // On a mismatch the item has already been removed and is not put back.
            if (item != expectedItem)
            {
                return Logger.Instance.ReturnError($"Dequeued incorrect item {item} from concurrent queue, expected {expectedItem}");
            }
            return true;
        }

        /// <summary>
        /// Uniqueness is by type T, as in EnqueueProcedure, and a null value is never added.
        /// </summary>
        public static void AddUnique<T>(this ConcurrentBag<ATCommandHandlerBase> bag, T value) where T : ATCommandHandlerBase
        {
            //Ignore request to add handler object that is already in queue
            if (!bag.OfType<T>().Any() && value != null)
            {
                Logger.Instance.Info($"Adding AT command handler {value.GetType().Name}");
                bag.Add(value);
            }
        }
    }
}
