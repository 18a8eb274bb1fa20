/*
 * Defines the Shift toggle as a lazily built shared instance. Besides the usual on and off options
 * it enables the temporary option, so it supplies toggle, temporary, on and off texts. Its ID and
 * text contexts are computer control ones, while its category is workspace actions. It has a fixed
 * execution type and one symbol file.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Chat
{
    public class ToggleShiftCommandDefinition : ToggleCommandDefinition
    {
        private static ToggleShiftCommandDefinition _instance;
        /// <summary>
        /// Built on first access and reused afterwards; the constructor is private.
        /// </summary>
        public static ToggleShiftCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new ToggleShiftCommandDefinition()); }
        }

        public override string ID
        {
            get { return "ComputerControl.Shift"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Shift", "Computer Control"); }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("When on, the Shift key will be held whilst typing the next letter.\n\nCells with this command can change colour when Shift is being held.", "Computer Control Descriptions"); }
        }

        public override string DisplayShortDescription
        {
            get { return StringTranslator.T("Hold Shift when the next key is pressed.", "Computer Control Short Descriptions"); }
        }

        public override string DisplayIndicatorDescription
        {
            get { return StringTranslator.T("Change colour when Shift is on.", "Computer Control Short Descriptions"); }
        }

        /// <summary>
        /// Returning true makes the toggle base offer the temporary option, which is labelled by
        /// TemporaryOptionText below.
        /// </summary>
        protected override bool IncludeTemporaryOption
        {
            get { return true; }
        }

        public override string ToggleOptionText
        {
            get { return StringTranslator.T("Change", "Computer Control"); }
        }

        public override string TemporaryOptionText
        {
            get { return StringTranslator.T("Shift next", "Computer Control"); }
        }

        public override string OnOptionText
        {
            get { return StringTranslator.T("Shift lock", "Computer Control"); }
        }

        public override string OffOptionText
        {
            get { return StringTranslator.T("Shift off", "Computer Control"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.WorkspaceActions; }
        }

        /// <summary>
        /// Sort index 7 within the workspace actions category.
        /// </summary>
        public override int SortIndex
        {
            get { return 7; }
        }

        /// <summary>
        /// Returns the same synchronous, non-blocking execution type whatever the parameters are.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        /// <summary>
        /// The language is ignored; one symbol name is yielded for every language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "shift.wmf";
        }

        private ToggleShiftCommandDefinition()
        {
        }
    }
}
