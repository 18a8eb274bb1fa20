/*
 * Builds the switch selection strategy named by the scanning settings, creating its timers through
 * the timer factory. Each timer is registered for disposal here, so this factory owns the timers
 * of every strategy it makes, and disposing it disposes them all. The processor-switch and
 * raw-switch variants of a method get the same strategy type, and an unknown method throws.
 */
using System;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Processors;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;
using SyreVan.Grids.Storage.Grid3.UserSettings;

// ReSharper disable once CheckNamespace
namespace SyreVan.Grids.Input.Connectors.SelectionStrategies
{
  public class SelectionStrategyFactory : SyreVan.ComponentModel.DisposableBase
  {
    public SwitchSelectionStrategy GetSelectionStrategy(IScanningInputProcessor processor, ITimerFactory timerFactory, IScanningAccessSettings settings, ISwitches rawSwitches, TemporarySettings temporarySettings)
    {
      // Null unless the highlight style includes IndicateAdvanceProgress. The same displayer goes
      // to whichever scanning strategy is built.
      var advanceProgressDisplayer = settings.HighlightStyle.HasFlag(CellHighlightStyles.IndicateAdvanceProgress) ? new ProgressDisplayer(CountdownIndicatorStyle.Advance, settings.HighlightColour) : null;

      switch (settings.SelectionMethod)
      {
        case ScanningSelectionMethod.AutomaticSelectionByProcessorSwitches:
        case ScanningSelectionMethod.AutomaticSelectionByRawSwitches:
          return new AutoSelectionStrategy(processor, AddDisposable(timerFactory.CreateTimer(settings.PauseAtStartOfScan)), AddDisposable(timerFactory.CreateAdvanceTimer(settings.ForwardScanSpeed, settings.BackwardsScanSpeed)), settings, temporarySettings, advanceProgressDisplayer, rawSwitches);

        case ScanningSelectionMethod.HoldToAdvanceByProcessorSwitches:
        case ScanningSelectionMethod.HoldToAdvanceByRawSwitches:
          // The accept timer and its displayer are always created here. The countdown runs only
          // when the accept method is CountdownAfterReleaseKey, which is passed as the enable
          // flag.
          return new HoldToAdvanceSelectionStrategy(processor, AddDisposable(timerFactory.CreateTimer(settings.PauseAtStartOfScan)), AddDisposable(timerFactory.CreateAdvanceTimer(settings.ForwardScanSpeed, settings.BackwardsScanSpeed)), settings, temporarySettings, advanceProgressDisplayer, settings.AcceptScanMethodType == AcceptScanType.CountdownAfterReleaseKey, AddDisposable(timerFactory.CreateTimer(settings.DwellTime)), CreateAcceptProgressDisplayer(settings));

        case ScanningSelectionMethod.TapRawSwitch:
          // Here the accept timer is created only for CountdownAfterReleaseKey; otherwise null is
          // passed, which leaves the strategy without an accept helper.
          return new TapToAdvanceSelectionStrategy(processor, settings.AcceptScanMethodType == AcceptScanType.CountdownAfterReleaseKey ? AddDisposable(timerFactory.CreateTimer(settings.DwellTime)) : null, CreateAcceptProgressDisplayer(settings), settings);

        default:
          throw new ArgumentOutOfRangeException("selectionMethod");
      }
    }

    static ProgressDisplayer CreateAcceptProgressDisplayer(IScanningAccessSettings settings)
    {
      return new ProgressDisplayer(CountdownIndicatorStyle.Accept, settings.AcceptOnTimeoutColour);
    }
  }
}
