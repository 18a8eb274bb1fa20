/*
 * Describes a pitch-raising speech command that is marked obsolete and hidden from the browser. It
 * supplies its ID, translated texts, the SpeechPublicVoice category, sort index, auto-repeat flag,
 * asynchronous execution type and two symbol names. It contains no execution logic itself.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    /// <summary>
    /// Passing false means code still naming this type builds with a warning rather than failing.
    /// </summary>
    [Obsolete("Replaced by SpeechPublicPitchCommandDefinition", false)]
    public class IncreasePublicPitchCommandDefinition : CommandDefinition
	{
        private static IncreasePublicPitchCommandDefinition _instance;

        public override bool IsDisplayedInBrowser
        {
            get
            {
                // Keeps the command out of the browser; Instance still returns the definition.
                return false;
            }
        }

        public static IncreasePublicPitchCommandDefinition Instance
        {
            get
            {
                // The first access constructs the object and every later access returns it; the
                // private constructor prevents other instances.
                return _instance ?? (_instance = new IncreasePublicPitchCommandDefinition());
            }
        }

        public override string ID
        {
            get
            {
                return "Speech.SpeechPitchUp";
            }
        }

        public override string DisplayName
        {
            get
            {
                return StringTranslator.T("Higher", "Speech");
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
                return StringTranslator.T("Increase the speaking voice pitch by 10%.", "Speech");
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
                // Placed just before DecreasePublicPitchCommandDefinition at 22 in the same
                // category.
                return 21;
            }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Asynchronous;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Two names in this fixed order for every language, because the language argument is
            // never read.
            yield return "add.wmf";
            yield return "bird.wmf";
        }

        private IncreasePublicPitchCommandDefinition()
        {
        }
	}
}
