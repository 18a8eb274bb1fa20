/*
 * Edits an open-video command's parameters on top of the embedded-file editor, which is set up for
 * video files. It adds a play-immediately check box and a wait-for-finish editor, each bound to a
 * property that reads and writes the command model's parameters directly and raises a change
 * notification on set.
 */
using System.Linq.Expressions;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	public class SelectVideoFileCommandParametersViewModel : SelectEmbeddedFileCommandParametersViewModel
	{
		public SelectVideoFileCommandParametersViewModel( CommandViewModel command )
			: base( command, ExternalFileType.Video )
		{
			var playImmediatelyParameterEditor = new CheckBoxCommandParameterEditorViewModel( () => PlayImmediately );
			// Both editors are passed the same placement value, 1.
			AddItem( playImmediatelyParameterEditor, T( "Play immediately", "Speech" ), 1 );

			var waitParameterEditor = new WaitCommandParameterEditorViewModel( () => Wait );
			AddItem( waitParameterEditor, T( "Wait for video to finish", "Speech" ), 1 );
		}

		/// <summary>
		/// Stored only in the command parameters; the setter notifies so the bound check box
		/// refreshes.
		/// </summary>
		public bool PlayImmediately
		{
			get => OpenVideoFileCommandDefinition.GetPlayImmediately( Command.Model.Parameters );
			set
			{
				OpenVideoFileCommandDefinition.SetPlayImmediately( Command.Model.Parameters, value );
				NotifyOfPropertyChange( "PlayImmediately" );
			}
		}

		public CommandExecutionType Wait
		{
			get => PlayEmbeddedFileCommandDefinitionBase.GetWait( Command.Model.Parameters );
			set
			{
				PlayEmbeddedFileCommandDefinitionBase.SetWait( Command.Model.Parameters, value );
				NotifyOfPropertyChange( "Wait" );
			}
		}
	}
}
