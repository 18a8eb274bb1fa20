using System;

namespace SyreVan.Grids.Grid3
{
    /// <summary>
    /// This attribute works with the FeatureFlags enum to help when adding a new feature.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method |
                    AttributeTargets.Property |
                    AttributeTargets.Field)]
    public class ToBeDeletedOnFeatureCompletionAttribute : Attribute
    {
        readonly FeatureFlags _feature;

        public ToBeDeletedOnFeatureCompletionAttribute(FeatureFlags feature)
        {
            _feature = feature;
        }
    }
}
