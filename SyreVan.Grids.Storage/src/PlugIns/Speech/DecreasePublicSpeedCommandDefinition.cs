/*
 * Describes a speed-lowering speech command that is marked obsolete and hidden from the browser.
 * It supplies its ID, translated texts, the SpeechPublicVoice category, sort index, auto-repeat
 * flag, asynchronous execution type and two symbol names. It holds no execution logic of its own.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    /// <summary>
    /// With false as the second argument, remaining uses of this type produce only a build warning,
    /// so they still build.
    /// </summary>
    [Obsolete("Replaced by SpeechPublicSpeedCommandDefinition", false)]
    public class DecreasePublicSpeedCommandDefinition : CommandDefinition
	{
        private static DecreasePublicSpeedCommandDefinition _instance;

        public override bool IsDisplayedInBrowser
        {
            get
            {
                // False keeps the command out of the browser while Instance still hands out the
                // definition.
                return false;
            }
        }

        public static DecreasePublicSpeedCommandDefinition Instance
        {
            get
            {
                // The first read creates the object and later reads return it; the private
                // constructor rules out any other instance.
                return _instance ?? (_instance = new DecreasePublicSpeedCommandDefinition());
            }
        }

        public override string ID
        {
            get
            {
                return "Speech.SpeechSpeedDown";
            }
        }

        public override string DisplayName
        {
            get
            {
                return StringTranslator.T("Slower", "Speech");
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
                return StringTranslator.T("Decrease the speaking voice speed by 10%.", "Speech");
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
                // Sits right after IncreasePublicSpeedCommandDefinition, which uses 11 in the same
                // category.
                return 12;
            }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Asynchronous;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "subtract.wmf";
            // Two names in fixed order; the language argument is ignored, so the list is the same
            // for every language.
            yield return "tortoise.wmf";
        }

        private DecreasePublicSpeedCommandDefinition()
        {
        }
	}
}
