/*
 * Base for voice-changing indicator commands. It adds one string parameter, keyed "voice" with an
 * empty default, and gives static helpers to read and write it in a ParameterDictionary. It
 * reports asynchronous execution for every subclass.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    public abstract class ChangeVoiceCommandDefinitionBase : IndicatorCommandDefinition
	{
        private const string VoiceParameterKey = "voice";

        /// <summary>
        /// Sealed, so subclasses cannot add or replace indicator parameters; the voice string is
        /// the only one.
        /// </summary>
        protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
        {
            get
            {
                yield return new StringParameterDefinition(VoiceParameterKey, string.Empty);
            }
        }

        public override string DisplayIndicatorDescription
        {
            get
            {
                return StringTranslator.T("Change colour when the voice is selected.", "Speech");
            }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Asynchronous;
        }

        public static string GetVoice(ParameterDictionary parameters)
        {
            // The cast yields null for a null value and throws InvalidCastException if anything
            // other than a string was stored.
            return (string)parameters[VoiceParameterKey].Value;
        }

        public static void SetVoice(ParameterDictionary parameters, string value)
        {
            parameters[VoiceParameterKey].Value = value;
        }

        protected ChangeVoiceCommandDefinitionBase()
        {
        }
    }
}
