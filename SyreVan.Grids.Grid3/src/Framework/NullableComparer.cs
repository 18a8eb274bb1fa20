/*
 * Null-aware equality tests: two nulls are equal and exactly one null is unequal. Only when both
 * values are present is Equals or the supplied comparer called, so the comparer never receives
 * null.
 */
using System;

namespace SyreVan.Grids.Grid3.Framework
{
    public static class NullableComparer
    {
        public static bool AreEqual(object objA, object objB)
        {
            // Objects are equal if they are the same object, or if they are both null
            if (objA == null)
                return objB == null;

            // At this point, objA is not null, so the objects differ if objB is null.
            if (objB == null)
                return false;

            // At this point, we know that both objects are not null, so compare the values
            return objA.Equals(objB);
        }

        /// <summary>
        /// Follows the same null rules, but the final comparison is the supplied delegate, for
        /// example a case-insensitive string check.
        /// </summary>
        public static bool AreEqual(object objA, object objB, Func<object, object, bool> comparer)
        {
            // Objects are equal if they are the same object, or if they are both null
            if (objA == null)
                return objB == null;

            // At this point, objA is not null, so the objects differ if objB is null.
            if (objB == null)
                return false;

            // At this point, we know that both objects are not null, so compare the values
            return comparer(objA, objB);
        }

        /// <summary>
        /// The typed form gives the delegate T rather than object. For a non-nullable value type T
        /// the null checks are always false, so the comparer is always called.
        /// </summary>
        public static bool AreEqual<T>(T objA, T objB, Func<T, T, bool> comparer)
        {
            // Objects are equal if they are the same object, or if they are both null
            if (objA == null)
                return objB == null;

            // At this point, objA is not null, so the objects differ if objB is null.
            if (objB == null)
                return false;

            // At this point, we know that both objects are not null, so compare the values
            return comparer(objA, objB);
        }
    }
}
