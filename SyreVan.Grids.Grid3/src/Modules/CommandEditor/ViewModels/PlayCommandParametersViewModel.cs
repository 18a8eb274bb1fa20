/*
 * Edits a play command on top of the toggle parameter editor. PlayWait reads and writes the
 * execution type in the command's parameter model and raises a change on each write. The
 * constructor adds a wait editor bound to PlayWait, labelled for waiting until the video finishes.
 */
using System.Linq.Expressions;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class PlayCommandParametersViewModel : ToggleCommandParametersViewModel
    {
        public CommandExecutionType PlayWait
        {
            get => PlayCommandDefinition.GetPlayWait( Command.Model.Parameters );
            set
            {
                PlayCommandDefinition.SetPlayWait( Command.Model.Parameters, value );
                NotifyOfPropertyChange( () => PlayWait );
            }
        }

        public PlayCommandParametersViewModel( CommandViewModel command ) : base( command, "" )
        {
            AddItem( new WaitCommandParameterEditorViewModel( () => PlayWait ), StringTranslator.T( "Wait for video to finish when played", "Speech" ) );
        }
    }
}
