using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan
{
    /// <summary>Enum helpers for callers whose type parameter is not constrained to enums.</summary>
    public static class EnumUtility
    {
        /// <summary>The enum's values, each once (a value with several names comes once).</summary>
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>().Distinct();
        }

        public static T Parse<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value);
        }

        /// <summary>The value of that name, or the enum's default when the name is not one of its values.</summary>
        public static T TryParse<T>(string value)
        {
            return Enum.TryParse(typeof(T), value, out object result) ? (T)result : default;
        }
    }
}
