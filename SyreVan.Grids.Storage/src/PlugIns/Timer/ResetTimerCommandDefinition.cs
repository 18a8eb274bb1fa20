using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Timer
{
    /// <summary>
    /// Stops and resets the countdown timer back to its original time.
    /// </summary>
    public class ResetTimerCommandDefinition : CommandDefinition
    {
        private static ResetTimerCommandDefinition _instance;

        /// <summary>
        /// Gets the singleton.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static ResetTimerCommandDefinition Instance => _instance ?? (_instance = new ResetTimerCommandDefinition());

        /// <see cref="CommandDefinition.ID"/>
        public override string ID => "Timer.Reset";

        /// <see cref="CommandDefinition.DisplayName"/>
        public override string DisplayName => StringTranslator.T("Stop", "Timer");


        /// <see cref="CommandDefinition.DisplayShortDescription"/>
        public override string DisplayShortDescription => DisplayDescription;

        /// <see cref="CommandDefinition.DisplayDescription"/>
        public override string DisplayDescription => StringTranslator.T("Stop and reset the timer.", "Timer");


        /// <see cref="CommandDefinition.Category"/>
        public override CommandCategory Category => CommandCategories.Timer;



        /// <see cref="CommandDefinition.GetExecutionType"/>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        /// <see cref="CommandDefinition.GetSymbolReferences"/>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "stop.wmf";
        }

        private ResetTimerCommandDefinition()
        {
        }
    }
}
