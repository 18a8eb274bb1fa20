/*
 * Describes the start/pause toggle for the countdown timer as one shared ToggleCommandDefinition.
 * It supplies the ID Timer.Start, which equals TimerConstants.StartCommandId, texts translated in
 * the Timer context, Start and Pause as the toggle's on and off labels, and the text for its
 * indicator. The analogue timer live cell lists this command as its only command.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Timer
{
    /// <summary>
    /// Starts the countdown timer.
    /// </summary>
    public class StartTimerCommandDefinition : ToggleCommandDefinition
    {
        /// <summary>
        /// Null until Instance is first read; the analogue timer cell's Commands list reads
        /// Instance and so may be the one that creates it.
        /// </summary>
        private static StartTimerCommandDefinition _instance;

        /// <summary>
        /// Gets the singleton.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static StartTimerCommandDefinition Instance => _instance ?? (_instance = new StartTimerCommandDefinition());

        /// <see cref="CommandDefinition.ID"/>
        public override string ID => "Timer.Start";

        /// <see cref="CommandDefinition.DisplayName"/>
        public override string DisplayName => StringTranslator.T("Start/pause", "Timer");


        /// <see cref="CommandDefinition.DisplayShortDescription"/>
        public override string DisplayShortDescription => DisplayDescription;

        /// <see cref="CommandDefinition.DisplayDescription"/>
        public override string DisplayDescription => StringTranslator.T("Start or pause the timer.", "Timer");


        /// <see cref="ToggleCommandDefinition.DisplayIndicatorDescription"/>
        public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when timer in running.", "Timer");


        /// <see cref="ToggleCommandDefinition.OnOptionText"/>
        public override string OnOptionText => StringTranslator.T("Start", "Timer");


        /// <see cref="ToggleCommandDefinition.OffOptionText"/>
        public override string OffOptionText => StringTranslator.T("Pause", "Timer");


        /// <see cref="CommandDefinition.Category"/>
        public override CommandCategory Category => CommandCategories.Timer;



        /// <see cref="CommandDefinition.GetExecutionType"/>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // The parameters are ignored; every use gets the same execution type.
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        /// <see cref="CommandDefinition.GetSymbolReferences"/>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Yields two symbol files, in this order, for every language; the language argument is
            // not used.
            yield return "play_pause.wmf";
            // play.wmf is also the image of the start/pause live cell, there with a [GRID3X]
            // prefix.
            yield return "play.wmf";
        }

        /// <summary>
        /// Private, so Instance is the only way to get the object.
        /// </summary>
        private StartTimerCommandDefinition()
        {
        }
    }
}
