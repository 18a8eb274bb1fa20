using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan
{
    public static class EnumUtility
    {
        /// <summary>The enum's values, each once (a member and its aliases share one value).</summary>
        public static IEnumerable<T> GetValues<T>() where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>().Distinct();
        }
    }
}
