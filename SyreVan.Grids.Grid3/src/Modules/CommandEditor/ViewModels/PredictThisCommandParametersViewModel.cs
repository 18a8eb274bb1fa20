/*
 * Edits a predict-this command's word list and the action applied to it. A word-list editor is
 * built over the list stored in the command's parameters, and its items are added in order. A
 * word-list action editor is appended after them. When the word-list editor finishes editing,
 * Summary is re-raised so it reflects the new list.
 */
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Prediction;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class PredictThisCommandParametersViewModel : CommandParametersViewModel
    {
        private readonly WordListCommandParameterEditorViewModel _wordListEditor;

        public override string Summary => _wordListEditor.GetSummary( StringTranslator.T( "Suggest", "Word List Editor" ) );

        public PredictThisCommandParametersViewModel( CommandViewModel command ) : base( command )
        {
            _wordListEditor = new WordListCommandParameterEditorViewModel( command, () => PredictThisCommandDefinition.GetWordList( command.Model.Parameters ) );
            AddDisposableEventHandler( h => _wordListEditor.FinishedEditing += h, h => _wordListEditor.FinishedEditing -= h, ( s, e ) => NotifyOfPropertyChange( () => Summary ) );

            // itemIndex keeps the word-list items in their own order and puts the action editor
            // right after them. For example, three items take 0, 1 and 2, and the action takes 3.
            int itemIndex = 0;

            foreach( var item in _wordListEditor.Items )
            {
                AddItem( item, itemIndex++ );
            }

            // The action label is shown only on WinForms; other platforms pass a null label.
            var actionText = PlatformUtility.PlatformType == PlatformType.WinForms ? StringTranslator.T( "Action", "Grid Editor" ) : null;
            AddItem( new WordListActionCommandParameterEditorViewModel( () => WordListAction ), actionText, itemIndex++ );
        }

        public WordListAction WordListAction
        {
            get => PredictThisCommandDefinition.GetWordListAction( Command.Model.Parameters );
            // Writes straight to the parameters without raising a change notification.
            set => PredictThisCommandDefinition.SetWordListAction( Command.Model.Parameters, value );
        }
    }
}
