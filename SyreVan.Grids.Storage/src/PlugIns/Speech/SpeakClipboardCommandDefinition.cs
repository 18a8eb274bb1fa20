/*
 * Describes the single speak-clipboard command, which speaks the text held in the clipboard. It
 * places the command in the WorkspaceEditing category rather than a speech category, declares no
 * parameters of its own, and reports asynchronous execution.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
	public class SpeakClipboardCommandDefinition : CommandDefinition
	{
        private static SpeakClipboardCommandDefinition _instance;
        public static SpeakClipboardCommandDefinition Instance
        {
            get
            {
                // Built on the first read and reused afterwards; the private constructor prevents
                // other instances.
                return _instance ?? (_instance = new SpeakClipboardCommandDefinition());
            }
        }

        public override string ID
        {
            get
            {
                return "Speech.SpeakClipboard";
            }
        }

        public override string DisplayName
        {
            get
            {
                return StringTranslator.T("Speak clipboard", "Speech");
            }
        }

        public override string DisplayShortDescription
        {
            get
            {
                // The short and full descriptions share the same text but call the translator
                // separately, so either one can be changed alone.
                return StringTranslator.T("Speak the text in the clipboard.", "Speech");
            }
        }

        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T("Speak the text in the clipboard.", "Speech");
            }
        }

        public override CommandCategory Category
        {
            get
            {
                return CommandCategories.WorkspaceEditing;
            }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "speak_clipboard.wmf";
        }

        private SpeakClipboardCommandDefinition()
        {
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // Reports asynchronous execution regardless of the parameters.
            return CommandExecutionType.Asynchronous;
        }
	}
}
