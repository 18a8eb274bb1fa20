/*
 * Tap-to-advance scanning: each switch press moves the processor's highlight one step, and a
 * failed step stops the scan and raises Cancelled. When an accept timer is given, each release
 * starts an accept countdown, which the next press or another action cancels. Without that timer,
 * activating a target may advance the scan directly.
 */
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Processors;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings.Behaviour;

// ReSharper disable once CheckNamespace
namespace SyreVan.Grids.Input.Connectors.SelectionStrategies
{
  public class TapToAdvanceSelectionStrategy : SwitchSelectionStrategy
  {
    private readonly IScanningInputProcessor _processor;
    private readonly IScanningAccessSettings _settings;
    private readonly AcceptOnTimeoutHelper _acceptOnTimeoutHelper;

    public TapToAdvanceSelectionStrategy(IScanningInputProcessor processor, ITimer acceptTimer, ProgressDisplayer acceptProgressDisplayer, IScanningAccessSettings settings)
    {
      _processor = processor;
      // A null timer means no accept countdown, and every use of the helper checks for null.
      if (acceptTimer != null)
        _acceptOnTimeoutHelper = AddDisposable(new AcceptOnTimeoutHelper(processor, acceptTimer, acceptProgressDisplayer));
      _settings = settings;
    }

    public override void OnDown()
    {
      if (_acceptOnTimeoutHelper != null)
        _acceptOnTimeoutHelper.Cancel();
      if (!_processor.Advance())
        StopScan();
    }

    public override void OnUp()
    {
      if (_acceptOnTimeoutHelper != null)
        _acceptOnTimeoutHelper.StartCountdown();
    }

    public override void OnBeforeOtherAction(SwitchAction action)
    {
      if (_acceptOnTimeoutHelper != null)
        _acceptOnTimeoutHelper.Cancel();
    }

    public override void OnAfterOtherAction(SwitchAction action)
    {
      if (action == SwitchAction.AdvanceIndynamo || action == SwitchAction.SpeechAutoActivateControls)
      {
        if (_acceptOnTimeoutHelper != null)
          _acceptOnTimeoutHelper.StartCountdown();
      }
    }

    public override void OnTargetActivated(bool hasChildren, bool isScanning)
    {
      if (_acceptOnTimeoutHelper == null)
      {
        // && binds tighter than ||, so this reads as (has children and swap scan off) or (no
        // children, automatic next scan on, not scanning). A target with children under swap scan
        // therefore does not advance.
        if (hasChildren && !_settings.IsSwapScanEnabled || (!hasChildren && _settings.StartNextScanAutomatically && !isScanning))
          _processor.Advance();
      }
    }
  }
}
