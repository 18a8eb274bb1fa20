/*
 * Tracks whether low IR illumination is on for eye gaze, and keeps that state, the illumination
 * toggle indicator and the eye-gaze device in step. Reading prefers a session override and
 * otherwise falls back to the mode saved on the first EyeGazeAccessMethod in the user's access
 * settings. Writing stores the override, pushes the matching mode to the device factory, refreshes
 * the indicator and raises IsIrIlluminationChanged.
 */
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using SyreVan.EyeGaze.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Input;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Input.PlugIns.Framework;
using SyreVan.Grids.Input.Util;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Services;
using System;
using System.Linq;
using SyreVan.EyeGaze;
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Access;

public class AccessPlugIn : PlugInBase, IEyeGazeLiveCellStateProvider
{
    public static TimeSpan MinimumBlink => TimeSpan.FromSeconds(0.1);
    public static TimeSpan MaximumBlink => TimeSpan.FromSeconds(3);
    public static TimeSpan TimeBetweenMinMaxBlinkTime => TimeSpan.FromSeconds(0.1);
    private readonly TemporarySetting<bool> _temporaryIlluminationModeAccessSetting;

    public EyeGazeMonitorType CurrentMonitorType { get; set; }

    public AccessPlugIn(AccessPlugInDefinition definition, GridViewer gridViewer)
        : base(definition, gridViewer) 
    {
        // Holds the session override; a null Value means no override, so the saved user mode is
        // used instead.
        _temporaryIlluminationModeAccessSetting = AddDisposable(new TemporarySetting<bool>(GridApp.TemporarySettings, TemporarySetting.SetIlluminationModeToggleCommand));

        AddDisposableEventHandler(
            h => GridApp.User.UserSettingsChanged += h,
            h => GridApp.User.UserSettingsChanged -= h,
            (s, e) =>
            {
                // A user-settings change can alter the fallback value, so listeners and the
                // indicator are refreshed even when no override is set.
                IsIrIlluminationChanged?.Invoke(this, EventArgs.Empty);
                UpdateIlluminationModeIndicators();
            });
    }

    public event EventHandler IsIrIlluminationChanged;

    public bool IsIrIlluminationEnabled
    {
        // Example: with no override and a saved LowIr mode this returns true; with no eye-gaze
        // access method it returns false.
        get => _temporaryIlluminationModeAccessSetting.Value ?? IlluminationModeToIsLowIr();
        set
        {
            _temporaryIlluminationModeAccessSetting.SetValue(value);

            // Only the first eye-gaze access method is used, and the device gets the Clone result
            // rather than the stored entry; with none, the device is left alone but the override
            // is still stored.
            var temporaryEyegazeSetting = GridApp.User.Settings.AccessSettings.AccessMethods.OfType<EyeGazeAccessMethod>().FirstOrDefault()?.Clone();
            if (temporaryEyegazeSetting != null)
            {
                // true maps to LowIr and false to HighIr, matching how the getter reads IsLowIr.
                temporaryEyegazeSetting.IlluminationMode = value ? IlluminationMode.LowIr : IlluminationMode.HighIr;
                ServiceContainer.GlobalInstance.GetService<IEyeGazeDeviceFactory>().ApplySettings(temporaryEyegazeSetting);
            }

            UpdateIlluminationModeIndicators();
            IsIrIlluminationChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    private bool IlluminationModeToIsLowIr()
    {
        var illuminationMode = GridApp.User.Settings.AccessSettings.AccessMethods.OfType<EyeGazeAccessMethod>()?.FirstOrDefault()?.IlluminationMode;
        // A missing eye-gaze method gives a null mode, which counts as not low IR.
        return illuminationMode.HasValue && illuminationMode.Value.IsLowIr();
    }

    public void UpdateIlluminationModeIndicators()
    {
        GridViewer.SetIndicatorStatus(
            SetIlluminationModeToggleCommandDefinition.Instance,
            IsIrIlluminationEnabled
                ? IndicatorStatus.ActiveSecondary
                : IndicatorStatus.Normal);
    }
}
