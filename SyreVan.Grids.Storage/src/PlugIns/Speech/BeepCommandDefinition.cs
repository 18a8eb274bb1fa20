/*
 * Defines the beep command as one shared CommandDefinition with a fixed ID, names and descriptions
 * translated in the Speech context, the Recordings category, auto-repeat allowed and a single
 * symbol. It only describes the command; no code here plays a sound.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    /// <summary>
    /// Beeps the device.
    /// </summary>
    public class BeepCommandDefinition : CommandDefinition
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read and then holds
        /// the one object.
        /// </summary>
        private static BeepCommandDefinition _instance;

        /// <summary>
        /// Gets the command singleton.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static BeepCommandDefinition Instance => _instance ?? (_instance = new BeepCommandDefinition());

        /// <summary>
        /// Private, so reading Instance is the only way to get the object.
        /// </summary>
        private BeepCommandDefinition()
        {
        }

        #region Members

        /// <see cref="CommandDefinition.ID"/>
        public override string ID => "Speech.Beep";

        /// <see cref="CommandDefinition.DisplayName"/>
        public override string DisplayName => StringTranslator.T("Beep", "Speech");


        /// <see cref="CommandDefinition.DisplayShortDescription"/>
        public override string DisplayShortDescription => StringTranslator.T("Make a beep noise.", "Speech");


        /// <see cref="CommandDefinition.DisplayDescription"/>
        public override string DisplayDescription => StringTranslator.T("Sound an annoying beep.", "Speech");

        /// <see cref="CommandDefinition.IsValidAutoRepeatCommand" />
        public override bool IsValidAutoRepeatCommand => true;


        /// <see cref="CommandDefinition.Category"/>
        public override CommandCategory Category => CommandCategories.Recordings;

        /// <see cref="CommandDefinition.GetExecutionType"/>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // The parameters are ignored, so every use of the command gets the same execution
            // type.
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        /// <see cref="CommandDefinition.GetSymbolReferences"/>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The language argument is not used: every language gets this one symbol file.
            yield return "beep.wmf";
        }
        #endregion
    }
}
