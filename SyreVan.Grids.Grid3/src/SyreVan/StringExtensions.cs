namespace SyreVan
{
    public static class StringExtensions
    {
        /// <summary>string.Format with the string as the format.</summary>
        public static string Fmt(this string format, params object[] args) => string.Format(format, args);
    }

    public static class EnumerableExtensions
    {
        /// <summary>The item as a sequence of one.</summary>
        public static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item;
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}
