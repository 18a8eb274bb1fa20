/*
 * Maps each photos command definition to the PhotosPlugIn method that carries it out, looking up
 * the plug-in from the execution context on every call. Arguments such as toggle actions, folder
 * names, embedded file data and the selected cell are unpacked from the command's parameters by
 * static helpers on the definitions before being passed on. Every handler runs on the calling
 * thread except the one for storing an attachment. That handler is marshalled to the UI thread and
 * passes the current photo's path to the web browser plug-in.
 */
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.PlugIns.Photos.CommandDefinitions;
using static SyreVan.Grids.Grid3.Modules.GridViewer.Commands.GridCommandHandlerBase;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos
{
    public class PhotosCommandHandler : PlugInCommandHandlerBase<PhotosPlugInDefinition, PhotosPlugIn>
    {
        /// <summary>
        /// All registrations happen here, so the handler answers only the commands listed below.
        /// </summary>
        public PhotosCommandHandler(PhotosPlugInDefinition plugInDefinition)
            : base(plugInDefinition)
        {
            AddCommandImplementation(PreviousCommandDefinition.Instance, InvokeOn.CallingThread, (context) => GetPlugIn(context).PreviousPhoto());
            AddCommandImplementation(NextCommandDefinition.Instance, InvokeOn.CallingThread, (context) => GetPlugIn(context).NextPhoto());
            // The toggle action decoded from the parameters tells the plug-in to switch the
            // slideshow on, off or to the opposite state.
            AddCommandImplementation(PlayPauseToggleCommandDefinition.Instance, InvokeOn.CallingThread, (context) => GetPlugIn(context).ToggleSlideShow(ToggleCommandDefinition.GetToggleActionType(context.Command.Parameters)));
            AddCommandImplementation(DeleteCommandDefinition.Instance, InvokeOn.CallingThread, (context) => GetPlugIn(context).DeletePhoto());
            AddCommandImplementation(MyPicturesCommandDefinition.Instance, InvokeOn.CallingThread, (context) => GetPlugIn(context).SetContentToMyPicturesFolder());
            AddCommandImplementation(CameraFolderCommandDefinition.Instance, InvokeOn.CallingThread, (context) => GetPlugIn(context).SetContentToSnapshotsFolder());
            // The folder name comes from the command parameters and is opened as a default-command
            // navigation.
            AddCommandImplementation(SetFolderCommandDefinition.Instance, InvokeOn.CallingThread, (context) => GetPlugIn(context).SetContentToFolder(SetFolderCommandDefinitionBase.GetFolderName(context.Command.Parameters), CommandExecutionType.DefaultCommand));
            AddCommandImplementation(OpenFileCommandDefinition.Instance, InvokeOn.CallingThread, (context) => GetPlugIn(context).SetContentToEmbeddedFile(OpenEmbeddedFileCommandDefinitionBase.GetFileData(context.Command.Parameters), false));
            // A selected auto-content cell arrives here through the select command that
            // PhotosAutoContentSource attaches to each media cell.
            AddCommandImplementation(PhotosSelectAutoContentCellCommandDefinition.Instance, InvokeOn.CallingThread, (context) => GetPlugIn(context).OnAutoContentSelected(SelectAutoContentCellCommandDefinition.GetCellContentParameter(context.Command.Parameters)));
            // This is the only handler registered with InvokeOn.UIThread.
            AddCommandImplementation(StoreAsAttachmentCommandDefinition.Instance, InvokeOn.UIThread, (context) => SelectAttachmentPath(context));
            AddCommandImplementation(SnapshotCommandDefinition.Instance, InvokeOn.CallingThread, (context) => GetPlugIn(context).TakeSnapshot());
            // The same toggle decoding is used for the camera, where On means front-facing and Off
            // means the other camera.
            AddCommandImplementation(ChangeCameraCommandDefinition.Instance, InvokeOn.CallingThread, (context) => GetPlugIn(context).ChangeCamera(ToggleCommandDefinition.GetToggleActionType(context.Command.Parameters)));
        }

        /// <summary>
        /// Does nothing when no web browser plug-in is loaded. The path is passed on without being
        /// checked here.
        /// </summary>
        private void SelectAttachmentPath(CommandExecutionContext context)
        {
            var photosPlugIn = GetPlugIn(context);
            var path = photosPlugIn.GetCurrentFilePath();
            var webBrowserPlugIn = photosPlugIn.GridViewer.PlugInManager.GetPlugIn<WebBrowserPlugIn>();
            webBrowserPlugIn?.StoreAttachment(path);
        }
    }
}
