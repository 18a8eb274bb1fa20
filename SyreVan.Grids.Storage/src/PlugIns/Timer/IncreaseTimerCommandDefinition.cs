/*
 * Describes the Timer + command, which increases the countdown time, as one shared object. The
 * minutes and seconds parameters, with defaults of 1 and 0, and their helpers come from
 * TimeCommandDefinitionBase; this class adds the ID Timer.Increase, translated texts in the Timer
 * context, auto-repeat permission and the add symbol. Its execution type matches the base class's.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Timer
{
    /// <summary>
    /// Increases the countdown time.
    /// </summary>
    public class IncreaseTimerCommandDefinition : TimeCommandDefinitionBase
    {
        /// <summary>
        /// Null until Instance is first read; later reads return the object stored here.
        /// </summary>
        private static IncreaseTimerCommandDefinition _instance;

        /// <summary>
        /// Gets the singleton.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static IncreaseTimerCommandDefinition Instance => _instance ?? (_instance = new IncreaseTimerCommandDefinition());

        /// <see cref="CommandDefinition.ID"/>
        public override string ID => "Timer.Increase";

        /// <see cref="CommandDefinition.DisplayName"/>
        public override string DisplayName => StringTranslator.T("Timer +", "Timer");
        
        /// <see cref="CommandDefinition.DisplayShortDescription"/>
        public override string DisplayShortDescription => StringTranslator.T("Increase the countdown time in minutes and seconds.", "Timer");

        /// <see cref="CommandDefinition.DisplayDescription"/>
        public override string DisplayDescription => StringTranslator.T("Increase the countdown time.", "Timer");


        /// <see cref="CommandDefinition.Category"/>
        public override CommandCategory Category => CommandCategories.Timer;



        /// <see cref="CommandDefinition.GetExecutionType"/>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // Same result as the base class, independent of the parameters.
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        /// <see cref="CommandDefinition.IsValidAutoRepeatCommand" />
        public override bool IsValidAutoRepeatCommand => true;

        /// <see cref="CommandDefinition.GetSymbolReferences"/>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // One symbol file, the same for every language.
            yield return "add.wmf";
        }

        /// <summary>
        /// Private; callers share the object from Instance.
        /// </summary>
        private IncreaseTimerCommandDefinition()
        {
        }
    }
}
