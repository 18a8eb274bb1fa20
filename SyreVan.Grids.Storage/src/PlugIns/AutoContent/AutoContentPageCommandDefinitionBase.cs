/*
 * Base for auto content commands that carry a content-type string parameter, defaulting to
 * "Prediction". A subclass can add further parameters through PageParameterDefinitions, and these
 * are yielded after the content type. These commands return null for their name and descriptions,
 * are hidden from the browser, are not valid grid commands, sit in the auto content category and
 * run asynchronously.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Symbols;
using SyreVan.Translation;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.AutoContent
{
    public abstract class AutoContentPageCommandDefinitionBase : CommandDefinition
    {
        #region Overrides of CommandDefinition

        /// <summary>
        /// Sealed so the content-type parameter always comes first. Subclasses can only append to
        /// the list, by overriding PageParameterDefinitions.
        /// </summary>
        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new StringParameterDefinition(AutoContentTypeParameterKey, "Prediction");

                foreach (ParameterDefinition definition in PageParameterDefinitions)
                {
                    yield return definition;
                }
            }
        }

        /// <summary>
        /// Empty by default, which leaves the content type as the only parameter.
        /// </summary>
        protected virtual IEnumerable<ParameterDefinition> PageParameterDefinitions
        {
            get
            {
                return Enumerable.Empty<ParameterDefinition>();
            }
        }

        public AutoContentPageCommandDefinitionBase()
        {
        }

        private const string AutoContentTypeParameterKey = "autocontenttype";
        /// <summary>
        /// Casts the entry under the content-type key to a string. The dictionary must hold that
        /// key, as it does when it is built from ParameterDefinitions above.
        /// </summary>
        public static string GetAutoContentType(ParameterDictionary parameters)
        {
            return (string)parameters[AutoContentTypeParameterKey].Value;
        }
        /// <summary>
        /// Overwrites the Value of the existing entry for the key rather than adding a new one.
        /// </summary>
        public static void SetAutoContentType(ParameterDictionary parameters, string value)
        {
            parameters[AutoContentTypeParameterKey].Value = value;
        }

        /// <summary>
        /// Null here and in both descriptions below, so any code that reads these texts must allow
        /// for null.
        /// </summary>
        public override string DisplayName
        {
            get { return null; }
        }

        public override string DisplayDescription
        {
            get { return null; }
        }

        public override string DisplayShortDescription
        {
            get { return null; }
        }

        public override bool IsDisplayedInBrowser
        {
            get { return false; }
        }

        public override bool IsValidGridCommand
        {
            get { return false; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.AutoContent; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Asynchronous;
        }

        #endregion
    }
}
