/*
 * Connects playback, volume and library-browsing commands to the music/video plug-in. The
 * constructor registers one handler per command definition with the base class. Each handler reads
 * its values from the command's parameters and forwards them to the plug-in instance the base
 * supplies. All handlers run on the calling thread except storing an attachment, which runs on the
 * UI thread and hands the current file path to the web browser plug-in. Where a command carries a
 * wait option set to Wait, the context's cancellation token is passed on; otherwise null is
 * passed.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions;
using SyreVan.Grids.Storage.PlugIns.Speech;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo
{
    /// <summary>
    /// Handles commands that relate to audio and video playback.
    /// </summary>
    public class MusicVideoCommandHandler : PlugInCommandHandlerBase<MusicVideoPlugInDefinition, MusicVideoPlugIn>
    {
        /// <summary>
        /// Creates a new MusicVideoCommandHandler object
        /// </summary>
        /// <param name="plugInDefinition">the plugin definition that created this plugin</param>
        public MusicVideoCommandHandler(MusicVideoPlugInDefinition plugInDefinition) : base(plugInDefinition)
        {
            // The toggle action type read from the parameters decides the play/pause behaviour.
            // The cancellation token goes to PlayPause only when the play-wait option equals
            // CommandExecutionType.Wait; any other value sends null.
            AddCommandImplementation(PlayCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                plugIn.PlayPause(ToggleCommandDefinition.GetToggleActionType(parameters), PlayCommandDefinition.GetPlayWait(parameters) == CommandExecutionType.Wait ? context.CancellationToken : null);
            });

            // Fast reverse and fast forward take only the toggle action type; the context is not
            // used.
            AddCommandImplementation(FastReverseCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                plugIn.FastReverse(ToggleCommandDefinition.GetToggleActionType(parameters));
            });

            AddCommandImplementation(FastForwardCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                plugIn.FastForward(ToggleCommandDefinition.GetToggleActionType(parameters));
            });

            AddCommandImplementation(StopCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                plugIn.Stop();
            });

            AddCommandImplementation(PreviousCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                plugIn.Previous();
            });

            AddCommandImplementation(NextCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                plugIn.Next();
            });

            // Mute and shuffle follow the same toggle pattern as fast reverse, so one command can
            // switch a state on, off or over depending on the toggle action type.
            AddCommandImplementation(MuteToggleCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                plugIn.ToggleMute(ToggleCommandDefinition.GetToggleActionType(parameters));
            });

            // Both the option and the specific value are read from the same parameters and
            // forwarded together, leaving it to SetVolume to decide how the value applies to the
            // option.
            AddCommandImplementation(MediaVolumeCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                plugIn.SetVolume(SetValueOptionCommandDefinition.GetOption(parameters), SetValueOptionCommandDefinition.GetSpecificValue(parameters));
            });

            AddCommandImplementation(ShuffleToggleCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                plugIn.ToggleShuffle(ToggleCommandDefinition.GetToggleActionType(parameters));
            });

            // The list commands take no parameters and only switch which library view the plug-in
            // shows.
            AddCommandImplementation(ListAllTracksCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                plugIn.SetContentToAllTracks();
            });

            AddCommandImplementation(ListAllArtistsCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                plugIn.SetContentToAllArtists();
            });

            AddCommandImplementation(ListAllAlbumsCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                plugIn.SetContentToAllAlbums();
            });

            AddCommandImplementation(ListAllPlaylistsCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                plugIn.SetContentToAllPlaylists();
            });

            AddCommandImplementation(ListAllGenresCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                plugIn.SetContentToAllGenres();
            });

            // Unlike Play, the play-wait value is forwarded as is instead of being turned into a
            // cancellation token.
            AddCommandImplementation(ListVideosCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                plugIn.SetContentToVideos(ListVideosCommandDefinition.GetPlayWait(parameters));
            });

            AddCommandImplementation(SetVideoFolderCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                plugIn.SetContentToFolder(SetFolderCommandDefinitionBase.GetFolderName(parameters), SetVideoFolderCommandDefinition.GetPlayWait(parameters));
            });

            AddCommandImplementation(OpenVideoFileCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                // The play-immediately flag is negated before it is passed. For example,
                // GetPlayImmediately returning true sends false as the second argument. The wait
                // option is read through PlayEmbeddedFileCommandDefinitionBase, and only Wait
                // yields the token.
                plugIn.SetContentToEmbeddedFile(OpenEmbeddedFileCommandDefinitionBase.GetFileData(parameters), !OpenVideoFileCommandDefinition.GetPlayImmediately(parameters), PlayEmbeddedFileCommandDefinitionBase.GetWait(parameters) == CommandExecutionType.Wait ? context.CancellationToken : null);
            });

            AddCommandImplementation(OpenMusicFileCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                // Only the file data is forwarded here, with no play or wait options.
                plugIn.SetContentToEmbeddedMusicFile(OpenEmbeddedFileCommandDefinitionBase.GetFileData(parameters));
            });

            AddCommandImplementation(MusicVideoSelectAutoContentCellCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                // The selected cell content comes from the shared select-auto-content parameter.
                // The token is supplied only when the wait option is Wait.
                plugIn.OnAutoContentSelected(SelectAutoContentCellCommandDefinition.GetCellContentParameter(parameters), MusicVideoSelectAutoContentCellCommandDefinition.GetWait(parameters) == CommandExecutionType.Wait ? context.CancellationToken : null);
            });

            // Registered as a method group on the UI thread, so SelectAttachment receives only the
            // execution context.
            AddCommandImplementation(StoreAsAttachmentCommandDefinition.Instance, InvokeOn.UIThread, SelectAttachment);

            // The value 0 is passed because the Increase option alone sets the direction.
            AddCommandImplementation(IncreaseVolumeCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                plugIn.SetVolume(SetValueOptions.Increase, 0);
            });

            // The value 0 is passed here as well, with the Decrease option setting the direction.
            AddCommandImplementation(DecreaseVolumeCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                plugIn.SetVolume(SetValueOptions.Decrease, 0);
            });

            AddCommandImplementation(SetVolumeCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                // The volume comes from this command's own volume parameter, not from the
                // set-value-option parameters used by MediaVolume.
                plugIn.SetVolume(SetValueOptions.Specific, SetVolumeCommandDefinitionBase.GetVolume(parameters));
            });
        }

        /// <summary>
        /// Looks up the plug-in for this context and reads its current file path before finding the
        /// web browser plug-in through the viewer's plug-in manager.
        /// </summary>
        private void SelectAttachment(CommandExecutionContext context)
        {
            var videoPlugIn = GetPlugIn(context);
            var filePath = videoPlugIn.GetCurrentFilePath();
            var webBrowser = videoPlugIn.GridViewer.PlugInManager.GetPlugIn<WebBrowserPlugIn>();

            // If no web browser plug-in is loaded, the null-conditional call skips storing, and
            // the file path is discarded.
            webBrowser?.StoreAttachment(filePath);
        }
    }
}
