/*
 * Converts the five Grid 2 speak commands into one Grid 3 Action.Speak command. Its unit parameter
 * records which command it came from, and a move-caret flag is set alongside it. Only the
 * speak-all unit converts back; other units give an empty sequence.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;

using G2Command = SyreVan.Grids.Storage.Grid2.Common.Command;
using G3CommandDefinition = SyreVan.Grids.Storage.Grid3.Common.CommandDefinition;
using G3Command = SyreVan.Grids.Storage.Grid3.Common.Command;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    internal class SpeakCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "action.speakall";
                yield return "action.speakparagraph";
                yield return "action.speaksentence";
                yield return "action.speakword";
                yield return "action.speakselection";
            }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get { yield return "Action.Speak"; }
        }

        protected override IEnumerable<G3Command> OnConvert(G2Command g2Command, CommandConversionContext context)
        {
            // Each case must assign speakUnit before the command is built. An id added to
            // G2CommandIds without a matching case falls into the ArgumentOutOfRangeException,
            // which surfaces only when the iterator's result is enumerated.
            SpeakUnit speakUnit;
            bool moveCaret = false;
            switch (g2Command.Id)
            {
                case "action.speakall":
                    {
                        speakUnit = SpeakUnit.All;
                        break;
                    }
                case "action.speakparagraph":
                    {
                        speakUnit = SpeakUnit.Paragraph;
                        // Move-caret comes from P1 only for paragraph and sentence: "1" turns it
                        // on, and any other value or a missing P1 leaves it false. The other units
                        // always send false.
                        moveCaret = g2Command.Parameters.ContainsKey(1) ? g2Command.Parameters[1].Value == "1" : false;
                        break;
                    }
                case "action.speaksentence":
                    {
                        speakUnit = SpeakUnit.Sentence;
                        moveCaret = g2Command.Parameters.ContainsKey(1) ? g2Command.Parameters[1].Value == "1" : false;
                        break;
                    }
                case "action.speakword":
                    {
                        speakUnit = SpeakUnit.Word;
                        break;
                    }
                case "action.speakselection":
                    {
                        speakUnit = SpeakUnit.Selection;
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException();
            }
            var g3Command = new G3Command(SpeakCommandDefinition.Instance);
            SpeakCommandDefinition.SetUnit(g3Command.Parameters, speakUnit);
            SpeakCommandDefinition.SetMoveCaret(g3Command.Parameters, moveCaret);
            yield return g3Command;
        }

        protected override IEnumerable<G2Command> OnConvertBack(G3Command g3Command)
        {
            // Only SpeakUnit.All maps back, to "action.speakall" with no parameters. The
            // move-caret flag is not carried back, and any other unit produces no Grid 2 command.
            switch(SpeakCommandDefinition.GetUnit(g3Command.Parameters))
            {
                case SpeakUnit.All:
                    yield return new G2Command { Id = "action.speakall" };
                    break;
            }

        }
    }
}
