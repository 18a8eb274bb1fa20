/*
 * Represents one prediction shown in a cell and turns it into an insert command. The first
 * constructor sets the caption and image from a text. The second wraps a WordListItem and forces
 * exact insertion for verbs and auxiliaries. It also keeps the item, so that CreateCommand can
 * mark the source as an exact dictionary word and attach the item's grammar details.
 */
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.Services.Telemetry;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Grammar;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction
{
    public class PredictionCellContent : CellContentBase
    {
        private readonly WordListItem _wordListItem;
        public TextBase Text { get; }
        public InsertAutoContentType InsertType { get; }
        public VerbState Form { get; }

        public PredictionCellContent(TextBase text, VerbState form, InsertAutoContentType insertType, TextProcessor textProcessor, ISymbol conjugationSymbol=null)
        {
            InsertType = insertType;
            Text = text;
            Form = form;
            Caption = text.Text;
            // An explicit conjugation symbol wins over the predictor's choice; if neither is
            // given, Image is left unassigned.
            if (conjugationSymbol != null)
            {
                Image = conjugationSymbol;
            }
            else if (textProcessor != null)
            {
                Image = text.GetBestSymbol(textProcessor.Predictor);
            }
        }

        public PredictionCellContent(WordListItem wordListItem, InsertAutoContentType insertType, TextProcessor textProcessor)
            : this(wordListItem.Text, 
                    null,
                    wordListItem.PartOfSpeech == PartOfSpeech.Verb || wordListItem.PartOfSpeech == PartOfSpeech.Auxillary
                        ? InsertAutoContentType.Exact 
                        : insertType, 
                    textProcessor, 
                    wordListItem.Image?.GetSymbol())
        {
            _wordListItem = wordListItem;
        }

        public virtual Command CreateCommand()
        {
            var command = new Command(InsertAutoContentCommandDefinition.Instance);
            InsertAutoContentCommandDefinition.SetInsertTextType(command.Parameters, InsertType);
            GrammarCommandDefinition.SetText(command.Parameters, TextUtility.AddTrailingSpace(Text.Clone()));
            if (Form != null)
            {
                InsertAutoContentCommandDefinition.SetVerbState(command.Parameters, Form);
            }
            // The second constructor sets Text from the word list item's own Text, so content
            // built from an item reports DictionaryExactWord, while content built without one
            // reports Prediction.
            if (_wordListItem != null && _wordListItem.Text == Text)
            {
                InsertAutoContentCommandDefinition.SetAutoContentSource(command.Parameters, UtteranceCommandType.DictionaryExactWord);
            }
            else
            {
                InsertAutoContentCommandDefinition.SetAutoContentSource(command.Parameters, UtteranceCommandType.Prediction);
            }

            // Part of speech, person, number and gender come only from the word list item, so
            // content built from plain text sends none of them.
            if (_wordListItem != null)
            {
                GrammarCommandDefinition.SetPartOfSpeech(command.Parameters, _wordListItem.PartOfSpeech);
                GrammarCommandDefinition.SetPerson(command.Parameters, _wordListItem.Person);
                GrammarCommandDefinition.SetNumber(command.Parameters, _wordListItem.Number);
                GrammarCommandDefinition.SetGender(command.Parameters, _wordListItem.Gender);    
            }

            return command;
        }

    }
}
