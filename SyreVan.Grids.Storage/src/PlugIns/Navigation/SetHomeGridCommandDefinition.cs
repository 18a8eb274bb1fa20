/*
 * Describes the set-home-grid command as a single instance built on the indicator base. Its
 * indicator parameters are a single string named grid defaulting to empty, the indicator starts
 * disabled, and its indicator text carries a {0} format item. It needs a jump target, is valid as
 * a grid command but not as a switch command, and always runs as
 * SynchronousSingleActivationBlocking.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Navigation
{
    public class SetHomeGridCommandDefinition : IndicatorCommandDefinition, IGridNameCommandDefinition
    {
        private static SetHomeGridCommandDefinition _instance;
        public static SetHomeGridCommandDefinition Instance => _instance ?? (_instance = new SetHomeGridCommandDefinition());
        public override string ID => "Jump.SetHome";
        public override CommandRequirement Requirement => CommandRequirement.JumpTarget;
        public override string DisplayName => StringTranslator.T("Set home grid", "Navigation");
        public override string DisplayDescription => StringTranslator.T("Set the home grid for this grid set.", "Navigation");
        public override string DisplayShortDescription => StringTranslator.T("Set the home grid.", "Navigation");
        public override CommandCategory Category => CommandCategories.Navigation;
        public override bool IsValidGridCommand => true;
        public override bool IsValidSwitchCommand => false;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
        {
            get
            {
                yield return new StringParameterDefinition("grid", string.Empty);
            }
        }
        /// <summary>
        /// Defaults to false, so the colour-change indicator is off until it is turned on.
        /// </summary>
        protected override bool IndicatorEnabledDefault => false;
        /// <summary>
        /// Holds a {0} format item; formatting it with string.Format and no argument would throw
        /// FormatException.
        /// </summary>
        public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when {0} is the home grid.", "Navigation");

        protected override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "set_home.wmf";
        }

        private SetHomeGridCommandDefinition()
        {
        }
    }
}
