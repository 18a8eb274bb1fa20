/*
 * Edits the parameters of a play-sound command by adding a record button and a wait-for-finish
 * editor to the inherited music-file editor. Pressing the button toggles recording through
 * SetRecordingAsync, which starts the recorder or stops it and updates the button caption and
 * icon. A stopped recording's bytes are wrapped as a media file result, passed to the inherited
 * new-file handler, and then deleted from the recorder. Browsing first offers to drop an active
 * recording, then opens the sound browser and passes the chosen archive entry on the same way.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Sound.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Sound.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.Services;
using SyreVan.IO;
using SyreVan.Services;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	public class SelectSoundFileCommandParametersViewModel : SelectMusicFileCommandParametersViewModel
	{
		private readonly ISoundRecorder _soundRecorder;
		private readonly ButtonCommandParameterEditorViewModel _recordButton;
		/// <summary>
		/// True while a recording is in progress; StartRecording overwrites it with the recorder's
		/// result, so a recorder that fails to start leaves it false.
		/// </summary>
		private bool _recording;

		private readonly string _recordText = T( "Record", "Speech" );

		public SelectSoundFileCommandParametersViewModel( CommandViewModel command )
			: base( command )
		{
			_soundRecorder = ServiceProvider.CreateService<ISoundRecorder>();

			// The number passed to AddItem places the editor among the others.
			_recordButton = new ButtonCommandParameterEditorViewModel( Record, _recordText, ButtonCommandParameterEditorViewModel.ButtonIcons.Record );
			AddItem( _recordButton, 0 );

			var waitParameterEditor = new WaitCommandParameterEditorViewModel( () => Wait );
			AddItem( waitParameterEditor, T( "Wait for sound to finish", "Speech" ), 6 );
		}

		/// <summary>
		/// Read from and written to the command model's parameters, so the model is the only store
		/// of this value.
		/// </summary>
		public CommandExecutionType Wait
		{
			get => PlayEmbeddedFileCommandDefinitionBase.GetWait( Command.Model.Parameters );
			set
			{
				PlayEmbeddedFileCommandDefinitionBase.SetWait( Command.Model.Parameters, value );
				NotifyOfPropertyChange( "Wait" );
			}
		}

		private async Task SetRecordingAsync( bool value )
		{
			// Returning when nothing changes keeps a second stop from reaching the recorder.
			if( _recording == value )
				return;

			_recording = value;
			if( _recording )
				await StartRecording();
			else
				await StopRecording();

			// The button is updated only after start or stop completes, so it shows the final
			// state; if the recorder refused to start, it still reads Record.
			UpdateRecordButton();
		}

		/// <summary>
		/// Passed to the button as its action, so it flips the current state: the first press
		/// starts recording and the next stops it.
		/// </summary>
		private async void Record()
		{
			await SetRecordingAsync( !_recording );
		}

		private async Task StartRecording()
		{
			_recording = await _soundRecorder.StartRecordingAsync();
			// The test button is disabled for the duration of the recording.
			_testButton.Command.IsEnabled = false;
		}

		private async Task StopRecording()
		{
			var fileData = await _soundRecorder.StopRecordingAsync();
			// A null result means no data came back, and the current file is left unchanged.
			if( fileData != null )
				await OnBrowsedForNewFileAsync( new FileDataMediaFileResult( fileData ) );

			// The recorder's copy is deleted whether or not data was returned, once the data has
			// been handed to the new-file handler.
			_soundRecorder.DeleteRecording();
		}

		private void UpdateRecordButton()
		{
			_recordButton.Caption = _recording ? T( "Stop Recording", "Speech" ) : _recordText;
			_recordButton.ButtonIcon = _recording ? ButtonCommandParameterEditorViewModel.ButtonIcons.Stop : ButtonCommandParameterEditorViewModel.ButtonIcons.Record;
		}

		protected override async Task BrowseForFileAsync( object parameter )
		{
			if( _recording )
			{
				var result = await MessageBoxUtility.ShowAsync( SoundRecordingUtility.LoseUnsavedRecordingMessage, null, PlatformMessageBoxButton.YesNo, PlatformMessageBoxResult.No );
				// No is the default button; answering No abandons the browse and leaves the
				// recording running.
				if( PlatformMessageBoxResult.No == result )
					return;

				await SetRecordingAsync( false );
			}

			Sound( false );

			var windowManager = ServiceContainer.GlobalInstance.GetService<IWindowManager>();
			IArchiveEntry archiveEntry;
			// The browser view model is disposed once the selection has been read, so only the
			// archive entry is carried out of the block.
			using( var viewModel = windowManager.CreateSoundBrowserWindowViewModel() )
			{
				await windowManager.ShowInlineTabsBrowserWindow( viewModel, Command.EditingContext.ParentClosable );

				var selectedSound = ( SoundSearchResultViewModel )viewModel.DialogResult;
				// A null dialog result yields a null entry, and nothing is applied.
				archiveEntry = selectedSound?.SearchResult.ArchiveEntry;
			}

			if( archiveEntry != null )
				await OnBrowsedForNewFileAsync( new ArchiveEntryMediaFileResult( archiveEntry ), false );
		}

		/// <summary>
		/// A recording still running is stopped, and its data applied, before base disposal runs
		/// after the await.
		/// </summary>
		protected override async void OnDispose()
		{
			if( _recording )
				await StopRecording();

			base.OnDispose();
		}

		/// <summary>
		/// Adapts recorded bytes to IMediaFileResult; the size is the byte count, and each
		/// GetStream call returns a new MemoryStream over the same array.
		/// </summary>
		private class FileDataMediaFileResult : IMediaFileResult
		{
			private readonly FileData _fileData;

			public string FileExtension => _fileData.FileExtension;
			public string FileName => _fileData.FileName;

			public FileDataMediaFileResult( FileData fileData )
			{
				_fileData = fileData;
			}

			public long GetFileSize()
			{
				return _fileData.Data.Length;
			}

			public Stream GetStream()
			{
				return new MemoryStream( _fileData.Data );
			}
		}

		/// <summary>
		/// Adapts a sound-library entry; for an entry named "sounds/bell.wav" the name is
		/// "bell.wav" and the extension ".wav". Asking this type for a size throws
		/// NotSupportedException.
		/// </summary>
		private class ArchiveEntryMediaFileResult : IMediaFileResult
		{
			private readonly IArchiveEntry _archiveEntry;

			public string FileExtension => Path.GetExtension( _archiveEntry.Name );
			public string FileName => Path.GetFileName( _archiveEntry.Name );

			public ArchiveEntryMediaFileResult( IArchiveEntry archiveEntry )
			{
				_archiveEntry = archiveEntry;
			}

			public long GetFileSize()
			{
				throw new NotSupportedException();
			}

			public Stream GetStream()
			{
				return _archiveEntry.Read();
			}
		}
	}
}
