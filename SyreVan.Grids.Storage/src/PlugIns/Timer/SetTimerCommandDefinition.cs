using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Timer
{
    /// <summary>
    /// Sets the time to be counted down.
    /// </summary>
    public class SetTimerCommandDefinition : TimeCommandDefinitionBase
    {
        private static SetTimerCommandDefinition _instance;

        /// <summary>
        /// Gets the singleton.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static SetTimerCommandDefinition Instance => _instance ?? (_instance = new SetTimerCommandDefinition());

        /// <see cref="CommandDefinition.ID"/>
        public override string ID => "Timer.Set";

        /// <see cref="CommandDefinition.DisplayName"/>
        public override string DisplayName => StringTranslator.T("Set", "Timer");


        /// <see cref="CommandDefinition.DisplayDescription"/>
        public override string DisplayDescription => StringTranslator.T("Set the countdown time.", "Timer");


        /// <see cref="CommandDefinition.DisplayShortDescription"/>
        public override string DisplayShortDescription => StringTranslator.T("Set the countdown time in minutes and seconds.", "Timer");



        /// <see cref="CommandDefinition.GetSymbolReferences"/>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "pie.wmf";
        }

        private SetTimerCommandDefinition()
        {
        }
    }
}
