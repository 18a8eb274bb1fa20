/*
 * Definition for the phone plug-in: it registers what the plug-in can show and creates the plug-in
 * instance. The constructor maps the dialler workspace, three live cells and a contacts
 * auto-content cell to factories that build the matching view models from a PhonePlugIn and
 * fabrication parameters. It then sets up the command handlers.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Storage.PlugIns.Framework.LiveCells.Special;
using SyreVan.Grids.Storage.PlugIns.Phone;
using SyreVan.Grids.Storage.PlugIns.Phone.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.Phone.LiveCells;
using SyreVan.Grids.Storage.PlugIns.Phone.WorkspaceCells;
using SyreVan.Grids.Storage.PlugIns.Phone.WorkspaceCells.Widget;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone
{
    public class PhonePlugInDefinition : PlugInDefinitionBase<PhonePlugIn>
    {
        internal const EnabledPlugInSet _availablePlugInSet = EnabledPlugInSet.Desktop | EnabledPlugInSet.MedicareBionics;

        public PhonePlugInDefinition()
        {
            RegisterWorkspace(DiallerWorkspaceInfo.Instance,
                (plugIn, parameters) => new PhoneWorkspaceCellViewModel(plugIn, parameters));

            // parameters.Model may be null, and the caption and image content is then null too.
            RegisterLiveCell(PhoneCallLiveCellInfo.Instance,
                (plugIn, parameters) => new PhoneLogLiveCellViewModel(plugIn, parameters.Language, parameters.Style, parameters.Commands, parameters.Model?.CaptionAndImage));

            RegisterLiveCell(PhoneNotificationLiveCellInfo.Instance,
                (plugIn, parameters) => new PhoneNotificationImageContentViewModel(plugIn, parameters.Model?.CaptionAndImage));

            RegisterLiveCell(VolumeLiveCellInfo.Instance,
                (plugIn, parameters) => new PhoneVolumeImageContentViewModel(plugIn, parameters.Model?.CaptionAndImage));

            // Sample content comes from a static factory, while live content uses a new
            // PhoneAutoContentSource bound to this definition.
            RegisterAutoContentCell(PhoneContactsAutoContentInfo.Instance,
                PhoneAutoContentSource.CreateSampleContent,
                () => new PhoneAutoContentSource(this),
                true);

            // The explorer handler is created first because it is passed to PhoneCommandHandler.
            // The same instance is also exposed as ExplorerCommandHandler.
            var explorerCommandHandler = new PhoneExplorerCommandHandler(this);
            ExplorerCommandHandler = explorerCommandHandler;
            CommandHandler = new PhoneCommandHandler(this, explorerCommandHandler);            
        }
               
        public override string ID => "Phone";
        /// <summary>
        /// The state is cast directly, so a null state arrives as null, while a state of any other
        /// type throws InvalidCastException.
        /// </summary>
        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState) => new PhonePlugIn(this, gridViewer, (PhonePlugInState)plugInState);
        public override EnabledPlugInSet AvailablePlugInSet => _availablePlugInSet;
    }
}
