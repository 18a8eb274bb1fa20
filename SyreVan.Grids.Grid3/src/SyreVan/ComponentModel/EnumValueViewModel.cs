/*
 * Wraps enum values as name-value items whose names come from EnumTranslator, and builds lists of
 * them from EnumUtility's values filtered by a predicate, or from any sequence of values.
 */
using SyreVan.Translation;

namespace SyreVan.ComponentModel
{
    /// <summary>An enum value with its translated name.</summary>
    public class EnumValueViewModel<T> : NameValueViewModel<T> where T : struct
    {
        public EnumValueViewModel(T value) : base(value, EnumTranslator.GetTranslation(value))
        {
        }

        public static List<T> GetValues(Func<T, bool> predicate) => EnumUtility.GetValues<T>().Where(predicate).ToList();

        /// <summary>
        /// Makes one view model for each value that passes the predicate, in EnumUtility's order.
        /// </summary>
        public static List<EnumValueViewModel<T>> GetValuesArray(Func<T, bool> predicate) => GetValues(predicate).ConvertAll(v => new EnumValueViewModel<T>(v));
    }

    public static class EnumValueViewModelExtensions
    {
        /// <summary>
        /// Deferred: each enumeration makes new view model instances.
        /// </summary>
        public static IEnumerable<EnumValueViewModel<T>> ToViewModels<T>(this IEnumerable<T> values) where T : struct
            => values.Select(v => new EnumValueViewModel<T>(v));
    }
}
