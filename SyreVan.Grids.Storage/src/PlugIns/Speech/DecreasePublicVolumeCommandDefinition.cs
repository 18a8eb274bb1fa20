/*
 * Describes a volume-lowering speech command that is marked obsolete and hidden from the browser.
 * It supplies its ID, translated texts, the SpeechPublicVoice category, sort index, auto-repeat
 * flag, asynchronous execution type and three symbol names. It carries no execution logic of its
 * own.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    /// <summary>
    /// The false argument makes any remaining use of this type a build warning instead of an error.
    /// </summary>
    [Obsolete("Replaced by SpeechPublicVolumeCommandDefinition", false)]
    public class DecreasePublicVolumeCommandDefinition : CommandDefinition
	{
        private static DecreasePublicVolumeCommandDefinition _instance;

        public override bool IsDisplayedInBrowser
        {
            get
            {
                // Hidden from the browser; the definition is still obtainable through Instance.
                return false;
            }
        }

        public static DecreasePublicVolumeCommandDefinition Instance
        {
            get
            {
                // Created lazily on the first read and reused afterwards; the private constructor
                // leaves no other way to construct one.
                return _instance ?? (_instance = new DecreasePublicVolumeCommandDefinition());
            }
        }

        public override string ID
        {
            get
            {
                return "Speech.SpeechVolumeDown";
            }
        }

        public override string DisplayName
        {
            get
            {
                return StringTranslator.T("Quieter", "Speech");
            }
        }

        public override string DisplayShortDescription
        {
            get
            {
                return this.DisplayDescription;
            }
        }

        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T("Decrease the speaking voice volume by 10%.", "Speech");
            }
        }

        public override bool IsValidAutoRepeatCommand
        {
            get
            {
                return true;
            }
        }

        public override CommandCategory Category
        {
            get
            {
                return CommandCategories.SpeechPublicVoice;
            }
        }

        public override int SortIndex
        {
            get
            {
                // Follows IncreasePublicVolumeCommandDefinition, which uses 3 in the same
                // category.
                return 4;
            }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Asynchronous;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Yields the three names in this order; the language argument is not read, so every
            // language gets the same names.
            yield return "speaker_minus.wmf";
            yield return "subtract.wmf";
            yield return "mouse_1.wmf";
        }

        private DecreasePublicVolumeCommandDefinition()
        {
        }
	}
}
