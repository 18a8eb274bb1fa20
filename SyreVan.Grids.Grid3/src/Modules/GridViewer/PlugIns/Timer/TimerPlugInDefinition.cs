/*
 * Registers the timer's three live cell kinds with their view model factories and attaches a
 * TimerCommandHandler bound to this definition. On request it creates a new TimerPlugIn for a grid
 * viewer, without using the stored plug-in state. The plug-in is offered in the Desktop, IOS and
 * MedicareBionics plug-in sets.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Timer.ViewModels;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Timer.LiveCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Timer
{
    public class TimerPlugInDefinition : PlugInDefinitionBase<TimerPlugIn>
    {
        public TimerPlugInDefinition()
        {
            RegisterLiveCell(DigitalTimerLiveCellInfo.Instance, DigitalTimerContentViewModel.Create);
            // When the model is missing, the view model receives null caption content.
            RegisterLiveCell(AnalogueTimerLiveCellInfo.Instance, (plugIn, parameters) => new AnalogueTimerImageContentViewModel(plugIn, parameters.Model?.CaptionAndImage));
            RegisterLiveCell(PlayPauseLiveCellInfo.Instance, (plugIn, parameters) => new PlayPauseImageContentViewModel(plugIn, parameters.Model?.CaptionAndImage));

            CommandHandler = new TimerCommandHandler(this);
        }

        public override string ID => "Timer";

        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
        {
            return new TimerPlugIn(this, gridViewer);
        }

        public override EnabledPlugInSet AvailablePlugInSet => EnabledPlugInSet.Desktop | EnabledPlugInSet.IOS | EnabledPlugInSet.MedicareBionics;
    }
}
