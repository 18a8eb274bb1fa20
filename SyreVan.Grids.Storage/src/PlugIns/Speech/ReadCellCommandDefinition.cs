/*
 * Describes the single read-cell command, which speaks a cell's label without adding to the
 * sentence. SpeakNowCommandDefinitionBase gives it the wait and auditory-voice parameters and
 * takes its execution type from the wait value. This class adds the ID, texts and a symbol, and
 * limits where the command may be used.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    public class ReadCellCommandDefinition : SpeakNowCommandDefinitionBase
	{
        private static ReadCellCommandDefinition _instance;
        public static ReadCellCommandDefinition Instance
        {
            get
            {
                // Created on first read and reused afterwards; the private constructor rules out
                // other instances.
                return _instance ?? (_instance = new ReadCellCommandDefinition());
            }
        }

        public override string ID
        {
            get
            {
                return "Speech.ReadCell";
            }
        }

        public override string DisplayName
        {
            get
            {
                return StringTranslator.T("Read cell", "Speech");
            }
        }

        public override string DisplayShortDescription
        {
            get
            {
                return StringTranslator.T("Read the label of this cell.", "Speech");
            }
        }

        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T("Read the label of this cell. This command does not add to the sentence; it just speaks the text aloud.", "Speech");
            }
        }

        public override int SortIndex
        {
            get
            {
                return 2;
            }
        }

        public override bool IsValidGridCommand
        {
            get
            {
                // Both validity flags return false, so the command is offered neither as a grid
                // command nor as a switch command.
                return false;
            }
        }

        public override bool IsValidSwitchCommand
        {
            get
            {
                return false;
            }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // One symbol, the same for every language.
            yield return "speak_cell.wmf";
        }

        private ReadCellCommandDefinition()
        {
        }
	}
}
