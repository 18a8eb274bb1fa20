/*
 * Defines the shared "dwell off" command, a dwell toggle that offers no toggle actions. Its full
 * description comes from MouseDwellCommandDefinitionBase because it does not override
 * DisplayDescription.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class CancelMouseDwellCommandDefinition : MouseDwellCommandDefinitionBase
    {
        private static CancelMouseDwellCommandDefinition _instance;
        /// <summary>
        /// Built on the first read and reused after that, and the private constructor leaves this
        /// as the only instance.
        /// </summary>
        public static CancelMouseDwellCommandDefinition Instance => _instance ?? (_instance = new CancelMouseDwellCommandDefinition());

        public override string ID => "ComputerControl.CancelMouseDwell";

        public override string DisplayName => SyreVan.Translation.StringTranslator.T("Dwell off", "Computer Control");

        public override string DisplayShortDescription => SyreVan.Translation.StringTranslator.T("Cancel the dwell action.", "Computer Control Short Descriptions");

        /// <summary>
        /// Set to 2, against 1 for MouseMoveOnDwellCommandDefinition. The other dwell commands here
        /// do not override SortIndex.
        /// </summary>
        public override int SortIndex => 2;

        /// <summary>
        /// Replaces the base list of Temporary, On and Toggle with an empty sequence.
        /// </summary>
        public override IEnumerable<ToggleAction> AvailableToggleActions
        {
            get
            {
                return Enumerable.Empty<ToggleAction>();
            }
        }
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "rest_pointer.wmf";
        }

        private CancelMouseDwellCommandDefinition()
        {
        }

        /// <summary>
        /// Returns the same shared object as the base class, so this command stays in one group
        /// with the other dwell commands.
        /// </summary>
        public override object IndicatorGroup
        {
            get
            {
                return SelectMouseClickOnDwellIndicatorGroup.Instance;
            }
        }
    }
}
