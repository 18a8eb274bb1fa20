/*
 * Abstract base shared by the four scroll commands. It gives each one a single enum parameter, the
 * movement size, which defaults to Medium and is read and written through static accessors that
 * use the "size" key. ParameterDefinitions is sealed, so subclasses cannot add or change
 * parameters, and they are filed in the view category unless they override Category.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public abstract class ScrollCommandDefinitionBase : WebBrowserCommandDefinition
    {
        private const string SizeParameterKey = "size";

        public static ScrollMovementSize GetMovementSize(ParameterDictionary parameters)
        {
            // Unboxing cast: the stored value must be a ScrollMovementSize, otherwise this throws
            // InvalidCastException.
            return (ScrollMovementSize)parameters[SizeParameterKey].Value;
        }

        public static void SetMovementSize(ParameterDictionary parameters, ScrollMovementSize value)
        {
            parameters[SizeParameterKey].Value = value;
        }

        protected ScrollCommandDefinitionBase()
        {
        }

        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                // The key must match the one the accessors use; Medium is the starting value for
                // every new scroll command.
                yield return new EnumParameterDefinition<ScrollMovementSize>(SizeParameterKey, ScrollMovementSize.Medium);
            }
        }

        public override CommandCategory Category => CommandCategories.WebBrowserView;
    }
}
