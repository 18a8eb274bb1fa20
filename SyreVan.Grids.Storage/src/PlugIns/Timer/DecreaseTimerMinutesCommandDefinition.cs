/*
 * Describes the Timer - command, which decreases the countdown time, as one shared object. The
 * minutes and seconds parameters, with defaults of 1 and 0, and their get and set helpers come
 * from TimeCommandDefinitionBase; this class adds the ID Timer.Decrease, translated texts,
 * auto-repeat permission and the subtract symbol.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Timer
{
    /// <summary>
    /// Decreases the countdown time.
    /// </summary>
    public class DecreaseTimerMinutesCommandDefinition : TimeCommandDefinitionBase
    {
        /// <summary>
        /// Null until Instance is first read; later reads return the object stored here.
        /// </summary>
        private static DecreaseTimerMinutesCommandDefinition _instance;

        /// <summary>
        /// Gets the singleton.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static DecreaseTimerMinutesCommandDefinition Instance => _instance ?? (_instance = new DecreaseTimerMinutesCommandDefinition());

        /// <see cref="CommandDefinition.ID"/>
        public override string ID => "Timer.Decrease";

        /// <see cref="CommandDefinition.DisplayName"/>
        public override string DisplayName => StringTranslator.T("Timer -", "Timer");


        /// <see cref="CommandDefinition.DisplayShortDescription"/>
        public override string DisplayShortDescription => DisplayDescription;

        /// <see cref="CommandDefinition.IsValidAutoRepeatCommand" />
        public override bool IsValidAutoRepeatCommand => true;

        /// <see cref="CommandDefinition.DisplayDescription"/>
        public override string DisplayDescription => StringTranslator.T("Decrease the countdown time in minutes and seconds.", "Timer");


        /// <see cref="CommandDefinition.Category"/>
        public override CommandCategory Category => CommandCategories.Timer;

        /// <see cref="CommandDefinition.GetSymbolReferences"/>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The language argument is not used; one symbol file serves every language.
            yield return "subtract.wmf";
        }

        /// <summary>
        /// Private, so Instance is the only way to get the object.
        /// </summary>
        private DecreaseTimerMinutesCommandDefinition()
        {
        }

        /// <see cref="CommandDefinition.GetExecutionType"/>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // Returns the same value the base class already returns, for any parameters.
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }
    }
}
