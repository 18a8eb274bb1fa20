/*
 * Combines the hash codes of several objects by XOR, counting null as int.MinValue.
 */
using System.Linq;

namespace SyreVan.Grids.Storage
{
    public static class HashCodeHelper
    {
        public static int HashObjects(params object[] objects)
        {
            // Equal values cancel out, so HashObjects(a, a) is 0; an empty argument list throws
            // from Aggregate.
            return objects.Select(x => GetHashCodeOrDefault(x)).Aggregate((h1, h2) => h1 ^ h2);
        }

        public static int GetHashCodeOrDefault(object obj)
        {
            return obj == null ? int.MinValue : obj.GetHashCode();
        }
    }
}
