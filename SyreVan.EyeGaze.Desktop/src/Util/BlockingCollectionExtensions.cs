using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace SyreVan.EyeGaze.Util
{
    internal static class BlockingCollectionExtensions
    {
        /// <summary>Waits for an item (or cancellation), then takes it and every other item already there.</summary>
        public static List<T> TakeAll<T>(this BlockingCollection<T> collection, CancellationToken cancellationToken)
        {
            var items = new List<T> { collection.Take(cancellationToken) };
            while (collection.TryTake(out var item))
            {
                items.Add(item);
            }
            return items;
        }
    }
}
