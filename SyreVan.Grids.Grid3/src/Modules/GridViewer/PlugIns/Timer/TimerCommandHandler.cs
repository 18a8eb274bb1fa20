/*
 * Maps five timer commands onto TimerPlugIn methods by registering one lambda per command
 * definition with the base handler, all set to run on the calling thread. Start reads a toggle
 * action from the parameters and starts or pauses, reset stops and rewinds, and set replaces the
 * duration. The increase and decrease commands both go through ChangeTimer, so one clamping
 * routine handles both directions.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Timer;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Timer
{
    public class TimerCommandHandler : PlugInCommandHandlerBase<TimerPlugInDefinition, TimerPlugIn>
    {
        public TimerCommandHandler(TimerPlugInDefinition plugInDefinition)
            : base(plugInDefinition)
        {
            AddCommandImplementation(StartTimerCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread,
                (plugIn, context, parameters) =>
                    plugIn.StartOrPauseTimer(ToggleCommandDefinition.GetToggleActionType(parameters)));

            AddCommandImplementation(ResetTimerCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread,
                (plugIn, context, parameters) => plugIn.StopTimer());

            AddCommandImplementation(SetTimerCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread,
                (plugIn, context, parameters) => plugIn.SetTimer(TimeCommandDefinitionBase.GetTime(parameters)));

            AddCommandImplementation(IncreaseTimerCommandDefinition.Instance,
                GridCommandHandlerBase.InvokeOn.CallingThread,
                (plugIn, context, parameters) => plugIn.ChangeTimer(TimeCommandDefinitionBase.GetTime(parameters)));

            // The minus sign turns a parsed 2 minutes into a delta of -2 minutes for ChangeTimer.
            AddCommandImplementation(DecreaseTimerMinutesCommandDefinition.Instance,
                GridCommandHandlerBase.InvokeOn.CallingThread,
                (plugIn, context, parameters) => plugIn.ChangeTimer(-TimeCommandDefinitionBase.GetTime(parameters)));
        }
    }
}
