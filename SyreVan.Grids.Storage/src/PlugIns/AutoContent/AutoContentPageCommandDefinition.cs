/*
 * Supplies the common behaviour of commands that page through auto content cells. A subclass gives
 * an ID and a content name, and that name is formatted into the translated name and both
 * descriptions. Every instance declares one page direction parameter, defaulting to Next, which
 * the static helpers read and write by the same key. These commands run asynchronously, are valid
 * for auto-repeat, set PreventSelfClosing and offer the same five symbol files.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.AutoContent
{
    public abstract class AutoContentPageCommandDefinition : CommandDefinition
    {
        #region Overrides of CommandDefinition

        public override bool PreventSelfClosing
        {
            get { return true; }
        }

        public override string DisplayName
        {
            // The translated pattern is formatted with AutoContentName on each read. For example,
            // the name "chat history" gives "More chat history", provided the translation keeps
            // the {0} placeholder.
            get { return string.Format(StringTranslator.T("More {0}", "Auto Content"), AutoContentName); }
        }

        public override string DisplayShortDescription
        {
            get { return string.Format(StringTranslator.T("Change page of auto content cells displaying {0}.", "Auto Content"), AutoContentName); }
        }

        public override string DisplayDescription
        {
            get { return string.Format(StringTranslator.T("When there are not enough cells to display all {0}, they will be spread across multiple pages.\n\nThis command takes you to the other pages - you can choose which page this command takes you to.", "Auto Content"), AutoContentName); }
        }

        public override bool IsValidAutoRepeatCommand
        {
            get { return true; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Asynchronous;
        }

        /// <summary>
        /// Sealed so that every paging command declares exactly this one parameter. Its key must
        /// stay equal to the one used by GetPageDirection and SetPageDirection.
        /// </summary>
        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new EnumParameterDefinition<AutoContentPageDirection>(PageDirectionParameterKey, AutoContentPageDirection.Next);
            }
        }

        /// <summary>
        /// Sealed, so all paging commands share these five symbol names, in this order, whatever
        /// the language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "autocells_next.wmf";
            yield return "autocells_previous.wmf";
            yield return "autocells_start.wmf";
            yield return "autocells_end.wmf";
            yield return "a_z.wmf";
        }

        #endregion

        private const string PageDirectionParameterKey = "pagedirection";
        /// <summary>
        /// Reads the entry stored under the direction key and casts it to the enum. The entry has
        /// to be present and hold a direction value.
        /// </summary>
        public static AutoContentPageDirection GetPageDirection(ParameterDictionary parameters)
        {
            return (AutoContentPageDirection)parameters[PageDirectionParameterKey].Value;
        }
        /// <summary>
        /// Sets Value on the entry the dictionary returns for the key, so that entry has to exist
        /// already.
        /// </summary>
        public static void SetPageDirection(ParameterDictionary parameters, AutoContentPageDirection value)
        {
            parameters[PageDirectionParameterKey].Value = value;
        }

        /// <summary>
        /// Each subclass supplies this text. It fills the {0} slot in the name and both
        /// descriptions, and it is read again each time one of those is built.
        /// </summary>
        protected abstract string AutoContentName { get; }
    }
}
