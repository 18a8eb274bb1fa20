/*
 * Registers the environment control plug-in. It sets up the action-queue live cell, one
 * auto-content cell for each entry in EnvironmentControlConstants.AccessoryAutoContentInfos, and
 * the command handler, and it creates EnvironmentControlPlugIn instances from saved state. The
 * plug-in is offered only in the Desktop and LorreRa plug-in sets.
 */
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl
{
    public class EnvironmentControlPlugInDefinition : PlugInDefinitionBase<EnvironmentControlPlugIn>
    {
        internal const EnabledPlugInSet _availablePlugInSet = EnabledPlugInSet.Desktop | EnabledPlugInSet.LorreRa;

        public EnvironmentControlPlugInDefinition()
        {
            // The plugIn is passed to the view model as given. If it is null, the view model shows
            // its own sample entries instead of a shared queue.
            RegisterLiveCell(ActionQueueLiveCellInfo.Instance,
                (plugIn, parameters) => new EnvironmentControlLiveCellViewModel(plugIn,
                    parameters.Style, parameters.Commands, parameters.Model?.CaptionAndImage));

            foreach (var entry in EnvironmentControlConstants.AccessoryAutoContentInfos)
            { 
                var infoDef = entry.Value;
                // Each accessory key provides sample content by index and a fresh
                // AccessoryAutoContentSource whenever one is needed.
                RegisterAutoContentCell(infoDef, index => AccessoryAutoContentSource.CreateSampleContent(entry.Key, index), () => new AccessoryAutoContentSource(entry.Key), true);
            }

            CommandHandler = new EnvironmentControlCommandHandler(this);
        }

        public override string ID => "EnvironmentControl";

        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
        {
            // A null state passes through the cast as null. A state of any other
            // GridViewerPlugInState type throws InvalidCastException.
            return new EnvironmentControlPlugIn(this, gridViewer, (EnvironmentControlPlugInState)plugInState);
        }

        public override EnabledPlugInSet AvailablePlugInSet => _availablePlugInSet;
    }
}
