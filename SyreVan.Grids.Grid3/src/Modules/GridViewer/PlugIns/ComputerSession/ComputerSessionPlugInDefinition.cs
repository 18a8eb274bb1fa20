/*
 * Declares the computer-session plug-in for the Desktop, Medicare and MedicareBionics plug-in
 * sets. Its constructor registers two second-screen live cells with their view-model factories. It
 * creates one command handler and uses it for both grid viewer and explorer commands. Each grid
 * viewer gets a new ComputerSessionPlugIn; the saved plug-in state is not used.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Storage.PlugIns.ComputerSession.LiveCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerSession
{
    public class ComputerSessionPlugInDefinition : PlugInDefinitionBase<ComputerSessionPlugIn>
    {
        /// <summary>
        /// A flags combination; the plug-in is available in any of these three sets.
        /// </summary>
        internal const EnabledPlugInSet _availablePlugInSet = EnabledPlugInSet.Desktop | EnabledPlugInSet.Medicare | EnabledPlugInSet.MedicareBionics;
        public ComputerSessionPlugInDefinition()
        {
            RegisterLiveCell(SecondScreenLiveCellInfo.Instance, SecondScreenImageContentViewModel.Create);
            RegisterLiveCell(ShowSymbolsSecondScreenLiveCellInfo.Instance, SetSymbolSecondScreenImageContentViewModel.Create);
            // The chained assignment makes both properties refer to one handler instance.
            CommandHandler = ExplorerCommandHandler = new ComputerSessionCommandHandler(this);
        }

        public override string ID => "SettingsComputerSession";

        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
        {
            return new ComputerSessionPlugIn(this, gridViewer);
        }

        public override EnabledPlugInSet AvailablePlugInSet => _availablePlugInSet;
    }
}
