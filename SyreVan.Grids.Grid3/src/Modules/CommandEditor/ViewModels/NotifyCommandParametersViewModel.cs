/*
 * Edits a notification command. Text is read from and written to the command's parameter model,
 * and each write raises a change so Summary, which depends on Text, refreshes too. The constructor
 * adds a text box bound to Text and a "Show Now" button that runs Test. Test queues a preview of
 * the notification, passing the grid set's locale settings when a grid editor is open.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Settings;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class NotifyCommandParametersViewModel : CommandParametersViewModel
    {
        private readonly TextBoxCommandParameterEditorViewModel _textEditor;

        public string Text
        {
            get => NotifyCommandDefinition.GetText( Command.Model.Parameters );
            set
            {
                NotifyCommandDefinition.SetText( Command.Model.Parameters, value );
                NotifyOfPropertyChange( () => Text );
            }
        }

        [DependsOn( nameof( Text ) )]
        public override string Summary => string.Format( StringTranslator.T( "Show notification '{0}'", "Miscellaneous" ), Text );

        public void Test()
        {
            // When no grid editor is open, the null-conditional chain yields null, and the preview
            // is queued with null settings.
            var studio = Command.EditingContext.GridEditor?.GridSet.Locale.Settings ?? null;
            Notification.Enqueue( Text, new LibrarySymbol( "[GRID3X]information.wmf" ), CommandCategories.EnvironmentControl.DefaultColour, studio, null );
        }

        public NotifyCommandParametersViewModel( CommandViewModel command ) : base( command )
        {
            AddItem( _textEditor = new TextBoxCommandParameterEditorViewModel( () => Text ), StringTranslator.T( "Notification text:", "Miscellaneous" ) );
            // 99 goes in the slot where other editors pass an item index, so the button comes
            // after the text box.
            AddItem( new ButtonCommandParameterEditorViewModel( Test, StringTranslator.T( "Show Now", "Grid Editor" ), ButtonCommandParameterEditorViewModel.ButtonIcons.Test ), 99 );
        }
    }
}
