/*
 * Attaches a Grid3ErrorCategory to error codes through an attribute, and caches a category for
 * every code once in a static constructor, so later lookups are plain dictionary reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SyreVan.Grids.Storage
{
    public class ErrorCategoryAttribute : Attribute
    {
        public Grid3ErrorCategory Category { get; private set; }

        public ErrorCategoryAttribute(Grid3ErrorCategory category)
        {
            Category = category;
        }
    }

    public static class Grid3ErrorCodeUtility
    {
        private static readonly Dictionary<Grid3ErrorCode, Grid3ErrorCategory> CachedCategories;

        static Grid3ErrorCodeUtility()
        {
            CachedCategories = new Dictionary<Grid3ErrorCode, Grid3ErrorCategory>();

            // Every defined enum value gets an entry, and Other is used when no
            // ErrorCategoryAttribute is found.
            foreach (Grid3ErrorCode code in Enum.GetValues(typeof (Grid3ErrorCode)).Cast<Grid3ErrorCode>())
            {
                var errorCategory = code.GetType().GetField(code.ToString()).GetCustomAttribute<ErrorCategoryAttribute>();

                var category = errorCategory == null ? Grid3ErrorCategory.Other : errorCategory.Category;
                CachedCategories[code] = category;
            }
        }

        public static Grid3ErrorCategory GetCategory(this Grid3ErrorCode errorCode)
        {
            // A value cast from an integer outside the defined set has no entry and throws
            // KeyNotFoundException.
            return CachedCategories[errorCode];
        }
    }
}
