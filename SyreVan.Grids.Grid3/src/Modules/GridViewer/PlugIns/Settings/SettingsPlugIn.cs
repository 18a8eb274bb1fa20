/*
 * Runtime settings plug-in for a grid viewer. It mirrors screen brightness into the viewer's
 * brightness indicator and restores the saved recording-allowed flag once all plug-ins are loaded.
 * It also toggles privacy mode and saves the flag back into its state.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Settings;
using SyreVan.Services;
using static SyreVan.Grids.Storage.PlugIns.Settings.ScreenBrightnessCommandDefinition;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings;

public class SettingsPlugIn : PlugInBase
{
    private readonly IBrightness? _brightnessMonitor;
    /// <summary>
    /// Null when no saved state existed; in that case the viewer's own recording setting is left
    /// alone.
    /// </summary>
    private readonly bool? _isRecordingAllowed;

    public SettingsPlugIn(SettingsPlugInDefinition definition, GridViewer gridViewer, SettingsPlugInState? plugInState = null) : base(definition, gridViewer)
    {
        _isRecordingAllowed = plugInState?.IsRecordingAllowed;
        _brightnessMonitor = ServiceContainer.GlobalInstance.GetServiceOrDefault<IBrightness>();
        // Brightness tracking is optional; without the service no indicator is set.
        if (_brightnessMonitor != null)
        {
            AddDisposableEventHandler<EventHandler<ValueEventArgs<int>>>(h => _brightnessMonitor.BrightnessChanged += h, h => _brightnessMonitor.BrightnessChanged -= h, OnBrightnessChanged);
            var brightness = _brightnessMonitor.Brightness;
            if (brightness.HasValue)
            {
                // Pushes the current level once so the indicator is correct before any change
                // event arrives.
                OnBrightnessChanged(this, new ValueEventArgs<int>(brightness.Value));
            }
        }
    }

    public override void AllPlugInsLoaded(IPlugInManager plugInManager)
    {
        if (_isRecordingAllowed.HasValue)
        {
            GridViewer.IsRecordingAllowed = _isRecordingAllowed.Value;
        }
    }

    /// <summary>
    /// Privacy mode is the inverse of recording allowed: enabling private browsing sets
    /// IsRecordingAllowed to false.
    /// </summary>
    public void UpdatePrivacyMode(ToggleAction action) => ToggleCommandUtility.UpdateToggle(() => !GridViewer.IsRecordingAllowed,
                                                                                            privateBrowsingEnabled => GridViewer.IsRecordingAllowed = !privateBrowsingEnabled,
                                                                                            action);

    public override GridViewerPlugInState SaveState() => new SettingsPlugInState {IsRecordingAllowed = GridViewer.IsRecordingAllowed };
     
    private void OnBrightnessChanged(object? sender, ValueEventArgs<int> e)
    {
        var commandDefinition = Instance;
        // The key pairs the brightness command with a selector that reads each command's specific
        // value, plus the new level. This lets commands configured with that value show as active.
        GridViewer.SetIndicatorStatus(new CommandDefinitionIndicatorStateKey<int>(commandDefinition, c => SetValueOptionCommandDefinition.GetSpecificValue(c.Parameters), e.Value, commandDefinition)
                                    , IndicatorStatus.Active);
    }
}
