/*
 * Registers the implementations of the access plug-in's commands, pairing each command definition
 * with the thread it runs on and a delegate that carries it out. Most commands change temporary
 * access settings (dwell, zoom magnification, zoom time, scan time) through ActivateAccessCommand,
 * which either sets the watchers in GridApp.TemporarySettings to a value taken from the command or
 * scales them by 1.25 or 0.8. It then marks a matching indicator active on the grid viewer. Other
 * commands toggle IR illumination, fast typing and smart button glow, run or improve eye gaze
 * calibration, speak the tracker's track status, change the eye gaze monitor view or set temporary
 * computer control access. Shared state is read and written through GridApp.User.Settings,
 * GridApp.TemporarySettings and GridApp.IndicatorStatus.
 */
using SyreVan.EyeGaze;
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Access;

using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Input;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using SyreVan.Symbols;
using SyreVan.Services;
using SyreVan.Translation;
using System;
using System.Linq;
using System.Threading;
using SyreVan.Threading;

/// <summary>
/// Command handler for <see cref="AccessPlugIn"/> commands.
/// </summary>
internal class AccessCommandHandler :
    PlugInCommandHandlerBase<AccessPlugInDefinition, AccessPlugIn>
{
    /// <summary>
    /// Creates a new instance of <see cref="AccessCommandHandler"/>.
    /// </summary>
    /// <param name="plugInDefinition"></param>
    public AccessCommandHandler(AccessPlugInDefinition plugInDefinition)
        : base(plugInDefinition)
    {
        // Both computer control access commands, pointer here and eye gaze below, go through
        // SetComputerControlAccess; only the TemporarySetting passed in differs, and that choice
        // decides whether the eye gaze switch-over check runs.
        this.AddCommandImplementation(
            SetPointerComputerControlAccessCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.SetComputerControlAccess(
                c,
                TemporarySetting.PointerComputerControl));

        // The plain "set" commands give ActivateAccessCommand no option or definition, so both
        // come from the command itself. The type argument must match the type of the watcher
        // registered for that setting: TimeSpan for dwell and time values, double for
        // magnification.
        this.AddCommandImplementation(
            SetPointerDwellCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(c.GridViewer, c.Command));

        this.AddCommandImplementation(
            SetPointerComputerControlDwellCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(c.GridViewer, c.Command));

        this.AddCommandImplementation(
            SetPointerZoomMagnificationCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<double>(c.GridViewer, c.Command));

        this.AddCommandImplementation(
            SetPointerZoomTimeCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(c.GridViewer, c.Command));

        this.AddCommandImplementation(
            SetEyeGazeComputerControlAccessCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.SetComputerControlAccess(
                c,
                TemporarySetting.EyeGazeComputerControl));

        this.AddCommandImplementation(
            SetEyeGazeDwellCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(c.GridViewer, c.Command));

        this.AddCommandImplementation(
            SetEyeGazeComputerControlDwellCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(c.GridViewer, c.Command));

        this.AddCommandImplementation(
            SetEyeGazeZoomMagnificationCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<double>(c.GridViewer, c.Command));

        this.AddCommandImplementation(
            SetEyeGazeZoomTimeCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(c.GridViewer, c.Command));

        // The toggle reads and writes the plug-in's IsIrIlluminationEnabled; the action type from
        // the parameters decides the new value that SetIlluminationMode stores.
        this.AddCommandImplementation(
            SetIlluminationModeToggleCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            (plugIn, context, parameters) => ToggleCommandUtility.UpdateToggle(
                () => plugIn.IsIrIlluminationEnabled,
                v => SetIlluminationMode(v, plugIn),
                ToggleCommandDefinition.GetToggleActionType(parameters)));

        // Calibration runs on the calling thread because Calibrate blocks until the calculation
        // task finishes, and it moves its own UI work onto the UI thread through the dispatcher.
        this.AddCommandImplementation(
            ImproveEyeGazeCalibrationCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => Calibrate(true, c.GridViewer));

        this.AddCommandImplementation(
            CalibrateEyeGazeCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            (c => Calibrate(false, c.GridViewer)));

        // Runs on the UI thread because it reaches into a live cell view model in the current
        // grid.
        this.AddCommandImplementation(
            EyeGazeChangeMonitorCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.UIThread,
            this.ChangeMonitor);

        this.AddCommandImplementation(
            SpeakTrackStatusCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            this.SpeakTrackStatus);

        // The plug-in argument is ignored; fast typing is a property of the grid viewer in the
        // context, not of the access plug-in.
        this.AddCommandImplementation(
            FastTypingCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            (_, context, parameters) => this.UpdateFastTypingMode(context.GridViewer, parameters));

        this.AddCommandImplementation(
            SetTouchDwellCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(c.GridViewer, c.Command));

        this.AddCommandImplementation(
            SetScanTimeCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(c.GridViewer, c.Command));

        // Resolves the popup service from the global container at execution time, not at
        // registration, so whatever service is registered when the command runs is used.
        this.AddCommandImplementation(
            TogglePositioningGuideCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.UIThread,
            _ => SyreVan.Services. ServiceContainer.GlobalInstance.GetService<IAccessiblePopupService>().ToggleDisplayPositionGuide());

        this.AddCommandImplementation(
            SyreVan.Grids.Storage.PlugIns.Access.CommandDefinitions.SmartButtonGlowCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            context =>
            {
                // Read before toggling, because the toggle action type in the parameters decides
                // whether the new value is fixed or the inverse of the current one.
                var action = ToggleCommandDefinition.GetToggleActionType(context.Command.Parameters);
                var config = GridApp.User.Settings.AccessSettings.SwitchSettings.AccessibleButtonConfig;
                // The setter writes the config flag and passes the result of that assignment,
                // which is the new value, to UpdateSmartButtonGlowIndicator, so the stored setting
                // and the indicator change together.
                ToggleCommandUtility.UpdateToggle(
                    () => config.IsButtonBacklightEnabled,
                    (value) => UpdateSmartButtonGlowIndicator(config.IsButtonBacklightEnabled = value), action);
                // Saves the whole user settings container after the toggle, so the new backlight
                // state is persisted as well as applied in memory.
                StorageContainerPersister.Save(GridApp.User.Settings);

                // Only window content that owns an input system is refreshed; other content skips
                // this step, and the saved setting takes effect for it through other paths.
                if (context.WindowContent is IInputSystemOwner inputSystemOwner)
                    inputSystemOwner.RefreshInputSystem();
            });

        // Increase and decrease commands name the matching "set" definition, because
        // ActivateAccessCommand needs a SetAccessSettingsCommandDefinitionBase to find the
        // TemporarySetting. The fixed option overrides any option in the command's parameters.
        this.AddCommandImplementation(
            IncreasePointerDwellCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Increase,
                SetPointerDwellCommandDefinition.Instance));

        this.AddCommandImplementation(
            DecreasePointerDwellCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Decrease,
                SetPointerDwellCommandDefinition.Instance));

        this.AddCommandImplementation(
            IncreasePointerComputerControlDwellCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Increase,
                SetPointerComputerControlDwellCommandDefinition.Instance));

        this.AddCommandImplementation(
            DecreasePointerComputerControlDwellCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Decrease,
                SetPointerComputerControlDwellCommandDefinition.Instance));

        this.AddCommandImplementation(
            IncreaseEyeGazeDwellCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Increase,
                SetEyeGazeDwellCommandDefinition.Instance));

        this.AddCommandImplementation(
            DecreaseEyeGazeDwellCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Decrease,
                SetEyeGazeDwellCommandDefinition.Instance));

        this.AddCommandImplementation(
            IncreaseEyeGazeComputerControlDwellCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Increase,
                SetEyeGazeComputerControlDwellCommandDefinition.Instance));

        this.AddCommandImplementation(
            DecreaseEyeGazeComputerControlDwellCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Decrease,
                SetEyeGazeComputerControlDwellCommandDefinition.Instance));

        this.AddCommandImplementation(
            IncreaseTouchDwellCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Increase,
                SetTouchDwellCommandDefinition.Instance));

        this.AddCommandImplementation(
            DecreaseTouchDwellCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Decrease,
                SetTouchDwellCommandDefinition.Instance));

        this.AddCommandImplementation(
            IncreasePointerZoomMagnificationCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<double>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Increase,
                SetPointerZoomMagnificationCommandDefinition.Instance));

        this.AddCommandImplementation(
            DecreasePointerZoomMagnificationCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<double>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Decrease,
                SetPointerZoomMagnificationCommandDefinition.Instance));

        this.AddCommandImplementation(
            IncreasePointerZoomTimeCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Increase,
                SetPointerZoomTimeCommandDefinition.Instance));

        this.AddCommandImplementation(
            DecreasePointerZoomTimeCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Decrease,
                SetPointerZoomTimeCommandDefinition.Instance));

        this.AddCommandImplementation(
            IncreaseEyeGazeZoomMagnificationCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<double>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Increase,
                SetEyeGazeZoomMagnificationCommandDefinition.Instance));

        this.AddCommandImplementation(
            DecreaseEyeGazeZoomMagnificationCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<double>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Decrease,
                SetEyeGazeZoomMagnificationCommandDefinition.Instance));

        this.AddCommandImplementation(
            IncreaseEyeGazeZoomTimeCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Increase,
                SetEyeGazeZoomTimeCommandDefinition.Instance));

        this.AddCommandImplementation(
            DecreaseEyeGazeZoomTimeCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Decrease,
                SetEyeGazeZoomTimeCommandDefinition.Instance));

        this.AddCommandImplementation(
            DecreaseScanTimeCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Decrease,
                SetScanTimeCommandDefinition.Instance));

        this.AddCommandImplementation(
            IncreaseScanTimeCommandDefinition.Instance,
            GridCommandHandlerBase.InvokeOn.CallingThread,
            c => this.ActivateAccessCommand<TimeSpan>(
                c.GridViewer,
                c.Command,
                SetValueOptions.Increase,
                SetScanTimeCommandDefinition.Instance));
    }

    /// <summary>
    /// Stores the value chosen by the toggle straight into the plug-in property;
    /// ToggleCommandUtility works out that value.
    /// </summary>
    private void SetIlluminationMode(bool setLowIR, AccessPlugIn accessPlugIn)
    {
        accessPlugIn.IsIrIlluminationEnabled = setLowIR;
    }
    
    /// <summary>
    /// Reads the current eye tracker's track status and speaks it as text; it returns quietly after
    /// logging when the tracker can't supply a frame.
    /// </summary>
    private void SpeakTrackStatus(CommandExecutionContext context)
    {
        // Picks the one enabled eye gaze access method; this is null when none is enabled, and
        // SingleOrDefault throws when more than one is enabled.
        var settings = GridApp.User.Settings.AccessSettings.AccessMethods.OfType<EyeGazeAccessMethod>().SingleOrDefault(a => a.IsEnabled);
        
        // create a new device so that we don't interefere with any main eye tracking operations
        using var device = ServiceContainer.GlobalInstance.GetService<IEyeGazeDeviceFactory>().CreateEyeGazeDevice(settings);

        // We need the advanced monitoring frames for track status
        if (device.Monitor is not IAdvancedCustomMonitor advancedMonitor)
        {
            // Logged at info level, not error, because a tracker without advanced frames is a
            // supported case in which the command simply does nothing.
            Logger.Instance.Info("Speak track status command activated but current eye tracker does not support advanced monitor frames");
            return;
        }

        // only works if it's connected
        if (device.Status != EyeGazeDeviceStatus.Connected)
        {
            Logger.Instance.Info("Speak track status command activated but camera not connected");
            return;
        }

        // The using declaration disposes the separate device on every return path from here on,
        // including the early returns.
        var lastFrame = advancedMonitor.GetLastFrame();
        if (lastFrame == null)
        {
            Logger.Instance.Info("Speak track status command activated but no last frame found");
            return;
        }

        // An empty or null status text means there is nothing to say, so no speech is queued.
        var result = EyeGazeTrackStatusLiveCellViewModel.GetTrackStatusText(lastFrame, false);

        if (string.IsNullOrEmpty(result))
        {
            return;
        }

        // Speech blocks unless the command asks for asynchronous execution, so any other execution
        // type waits for speech to finish before the command completes.
        var wait = SpeakNowCommandDefinitionBase.GetWait(context.Command.Parameters) != CommandExecutionType.Asynchronous;
        var auditoryVoice = SpeakNowCommandDefinitionBase.GetUseAuditoryVoice(context.Command.Parameters);
        
        SpeechCommandHandler.Speak(result, false, wait, auditoryVoice, context.GridViewer, context.CancellationToken);
    }

    /// <summary>
    /// Toggles fast typing on the given grid viewer; the parameters choose between switching on,
    /// switching off and inverting the current value.
    /// </summary>
    private void UpdateFastTypingMode(GridViewer gridViewer, ParameterDictionary parameters)
    {
        ToggleCommandUtility.UpdateToggle(
            () => gridViewer.IsFastTypingEnabled,
            v => gridViewer.IsFastTypingEnabled = v,
            ToggleCommandDefinition.GetToggleActionType(parameters));
    }

    /// <summary>
    /// Applies a temporary computer control access value for pointer or eye gaze. It returns an
    /// empty result, or one that carries the eye gaze access method when the change should lead to
    /// a switch of access method.
    /// </summary>
    private CommandExecutionResult SetComputerControlAccess(
        CommandExecutionContext commandExecutionContext,
        TemporarySetting setting)
    {
        // The default result is returned unless the eye gaze switch-over case below applies.
        var result = new CommandExecutionResult();
        
        var setValue = SetComputerControlAccessCommandDefinitionBase
            .GetComputerControlAccess(commandExecutionContext.Command.Parameters);

        if (setting == TemporarySetting.EyeGazeComputerControl)
        {
            // if changing eye gaze from direct to something else
            // and there is an eye gaze access method, return a response
            // asking to switch eye gaze direct to computer control
            if (commandExecutionContext.AccessMethod?.DeviceType == AccessDeviceType.Pointer)
            {
                // Read before the new value is applied, because the check compares the old setting
                // with the requested one.
                var existingSetting = commandExecutionContext.GridViewer
                    .GetComputerControlAccess(setting);

                // Any eye gaze access method counts here, enabled or not; SingleOrDefault throws
                // if more than one is configured.
                var eyeGazeAccessMethod = GridApp.User.Settings.AccessSettings.AccessMethods
                    .OfType<EyeGazeAccessMethod>()
                    .SingleOrDefault();

                // All three conditions must hold. For example, the current access method is
                // pointer, eye gaze was Direct and the request is Toggle or any other non-Direct
                // value; Direct to Direct leaves the default result.
                if (eyeGazeAccessMethod != null
                    && existingSetting == ComputerControlAccess.Direct
                    && setValue != ComputerControlAccess.Direct)
                {
                    result = new CommandExecutionResult(null, null, eyeGazeAccessMethod);
                }
            }
        }
        
        // Toggle is passed on as null, leaving the grid viewer to work out the toggled value;
        // every other value is passed unchanged.
        commandExecutionContext.GridViewer.SetTemporaryComputerControlAccess(setValue == ComputerControlAccess.Toggle ? null : setValue, setting);

        return result;
    }
    
    /// <summary>
    /// Runs a full or improving eye gaze calibration, hides the computer control window while it
    /// runs and then posts a notification with the outcome. It blocks the calling thread until the
    /// calibration is calculated. Both parameters are optional, so it can be called without a grid
    /// viewer.
    /// </summary>
    public static void Calibrate(bool improve = false, GridViewer gridViewer = null)
    {
        var dispatcher = ServiceContainer.GlobalInstance.GetService<IDispatcher>();

        // Null when there is no grid viewer or no computer control plug-in; the window handling
        // below then does nothing.
        var computerControlPlugIn = gridViewer?.PlugInManager.GetPlugIn<ComputerControlPlugIn>();

        if (computerControlPlugIn != null)
        {
            // Cancels any mouse action that computer control has already prepared, so it can't
            // fire while calibration has the screen.
            computerControlPlugIn.CancelPreparedMouseCommand();
            // The null-forgiving operator holds here because the plug-in could only be found
            // through a non-null grid viewer.
            if (gridViewer!.IsComputerControl)
            {
                dispatcher.InvokeOnUIThread(() =>
                    {
                        computerControlPlugIn.GridWindow.Minimise();
                    },
                    true,
                    InvokePriority.Highest);
            }
        }

        // Set on every path, by the calibration process or by the catch block, before the
        // notification at the end reads it.
        CalibrationResult calibrationResult;
        
        // Local helper so progress and result notifications share the same symbol and the eye gaze
        // category colour.
        void AddNotification(string message) =>
            Notification.Enqueue(message,
                new LibrarySymbol("[GRID3X]information.wmf"),
                CommandCategories.AccessEyeGaze.DefaultColour);

        try
        {
            // SingleOrDefault takes any eye gaze access method, enabled or not, and passes null to
            // the factory when none exists.
            var factory = ServiceContainer.GlobalInstance.GetService<IEyeGazeDeviceFactory>();
            var deviceSettings = GridApp.User.Settings.AccessSettings.AccessMethods
                .OfType<EyeGazeAccessMethod>()
                .SingleOrDefault();

            // The three scopes hide the auto monitors, hold an input-disabling token and own the
            // calibration process. They are disposed in reverse order once the result has been
            // read, or when an exception leaves the block.
            using (factory.HideAllAutoMonitors())
            using (InputManager.GetCurrentDisablingToken(true))
            using (var calibrationProcess = factory.GetCalibrationProcess(
                       gridViewer?.IsComputerControl ?? false,
                       deviceSettings))
            {
                // The calibration UI is started on the UI thread at highest priority; the
                // calculation step below only starts after this dispatch call returns.
                dispatcher.InvokeOnUIThread(() =>
                {
                    if (improve)
                    {
                        calibrationProcess.ImproveCalibration();
                    }
                    else
                    {
                        calibrationProcess.Calibrate();
                    }
                }, true, InvokePriority.Highest);
                // The calculation runs as a task; the "calculating" notice is shown only if the
                // task hasn't already finished, so a result that is ready at once shows no
                // progress message.
                var calculateCalibrationTask = calibrationProcess.CalculateCalibration();

                if (!calculateCalibrationTask.IsCompleted)
                    AddNotification(StringTranslator.T("Calculating calibration...", "User Settings Access Eye Gaze"));
                
                // Blocks the calling thread until the calculation ends. A fault in the task comes
                // out of Wait wrapped in an AggregateException and is handled by the catch below.
                calculateCalibrationTask.Wait();
                calibrationResult = calibrationProcess.Result;
            }
        }
        catch(Exception ex)
        {
            // Any failure, whether in setup, the UI dispatch or the calculation, is logged and
            // reported as DeviceError instead of being passed to the caller.
            Logger.Instance.Error($"Eye gaze calibration failed - {ex}");
            calibrationResult = CalibrationResult.DeviceError;
        }
        finally
        {
            // Runs after success or failure, so a window minimised at the start is restored. The
            // flag is read again here, and the null check on the plug-in also guarantees the grid
            // viewer is not null.
            if (computerControlPlugIn != null && gridViewer.IsComputerControl)
            {
                dispatcher.InvokeOnUIThread(() =>
                {
                    computerControlPlugIn.GridWindow.Restore();
                }, true, InvokePriority.Highest);
            }
        }

        // The message may be null for some results, for example NotAvailable during a full
        // calibration, and it is still passed to AddNotification.
        AddNotification(GetCalibrationResultNotification(calibrationResult, improve));
    }

    /// <summary>
    /// Sends the requested monitor change to the first eye gaze monitor live cell in the current
    /// grid; with no such cell the command has no effect.
    /// </summary>
    private void ChangeMonitor(CommandExecutionContext context)
    {
        var eyeGazeMonitor = context.GridViewer.Grid.Cells
            .Select(c => c.Content)
            .OfType<EyeGazeMonitorLiveCellViewModel>()
            .FirstOrDefault();

        eyeGazeMonitor?.ChangeMonitor(EyeGazeChangeMonitorCommandDefinition.GetChangeMonitorType(context.Command.Parameters));
    }

    /// <summary>
    /// Sets a temporary access setting or scales it up or down, then reports the resulting value as
    /// an active indicator. The setting comes from the given definition, or the command's own
    /// definition when none is given.
    /// </summary>
    private void ActivateAccessCommand<T>(
        GridViewer gridViewer,
        Command command,
        SetValueOptions? valueOption = null,
        CommandDefinition commandDefinition = null)
    {
        // The increase and decrease registrations pass the "set" definition here; plain set
        // commands fall back to the command's own definition.
        commandDefinition = commandDefinition ?? command.CommandDefinition;

        // Only definitions derived from SetAccessSettingsCommandDefinitionBase carry a
        // TemporarySettingType, so any other definition is rejected before any setting changes.
        if (commandDefinition is not SetAccessSettingsCommandDefinitionBase setAccessSettingsCommandDefinition)
        {
            throw new InvalidOperationException(
                "Multiply on a temporary setting requires a command of type SetAccessSettingsCommandDefinitionBase");
        }

        var setValue = default(T);
        
        // A fixed option from the registration wins; otherwise the option is read from the
        // command's parameters.
        var option = valueOption ?? SetValueOptionCommandDefinition.GetOption(command.Parameters);

        switch (option)
        {
            case SetValueOptions.Increase:
            case SetValueOptions.Decrease:
                // The two factors multiply to exactly 1 (1.25 × 0.8), so one increase followed by
                // one decrease gives back the starting scale.
                var multipler = option == SetValueOptions.Increase ? 1.25 : 0.8;

                // After scaling, the new value is read back from the first matching watcher so the
                // indicator shows the value actually in effect.
                this.Multiply<T>(setAccessSettingsCommandDefinition.TemporarySettingType, multipler);
                setValue = this.GetSpecificValue<T>(setAccessSettingsCommandDefinition);
                break;

            case SetValueOptions.Set:
                // The value comes from the command's parameters as T and is applied to every
                // watcher of that setting.
                setValue = SetAccessSettingsCommandDefinitionBase.GetParameterValue<T>(command);
                this.SetSpecificValue(setAccessSettingsCommandDefinition.TemporarySettingType, setValue);
                break;

            default:
                throw new NotImplementedException("Invalid SetValueOptions value for SetValueOptionCommandDefinition");
        }

        // Skipped when no grid viewer is given. The key holds the value just applied, so the
        // indicator status is tied to that value.
        gridViewer?.SetIndicatorStatus(
            CreateIndicatorStateKey(setAccessSettingsCommandDefinition, setValue),
            IndicatorStatus.Active);
    }
    
    /// <summary>
    /// Returns the current value of the first watcher registered for the setting with value type T,
    /// or default(T) when none matches. That default is TimeSpan.Zero for TimeSpan and 0 for
    /// double.
    /// </summary>
    private T GetSpecificValue<T>(SetAccessSettingsCommandDefinitionBase commandDefintion)
    {
        // OfType drops watchers whose value type isn't T, so a type mismatch between the command
        // and the watcher ends in the default value, not an exception.
        var settings = GridApp.TemporarySettings
            .Where(s => s.Setting == commandDefintion.TemporarySettingType)
            .OfType<TemporarySettingWatcher<T>>();
            
        if (!settings.Any())
        {
            return default;
        }
        
        return settings.FirstOrDefault().CurrentValue;
    }
    
    /// <summary>
    /// Passes the multiplier to every watcher registered for the setting with value type T; when
    /// none matches, nothing changes.
    /// </summary>
    private void Multiply<T>(TemporarySetting setting, double multiplier)
    {
        var settings = GridApp.TemporarySettings
            .Where(s => s.Setting == setting)
            .OfType<TemporarySettingWatcher<T>>();

        foreach (var temporarySetting in settings)
        {
            temporarySetting.SetValue(multiplier);
        }
    }

    /// <summary>
    /// Writes the same value to every watcher registered for the setting with value type T; a
    /// setting with no matching watcher is left unchanged.
    /// </summary>
    private void SetSpecificValue<T>(TemporarySetting setting, T value)
    {
        var settings = GridApp.TemporarySettings
            .Where(s => s.Setting == setting)
            .OfType<TemporarySettingWatcher<T>>();
            
        foreach (var temporarySetting in settings)
        {
            temporarySetting.SetSpecificValue(value);
        }
    }

    /// <summary>
    /// Builds an indicator key from the definition, a function that reads a command's parameter
    /// value as T, and the value now in effect.
    /// </summary>
    private static CommandDefinitionIndicatorStateKey<T> CreateIndicatorStateKey<T>(
        SetAccessSettingsCommandDefinitionBase commandDefinition,
        T currentValue)
        => new(
            commandDefinition,
            c => SetAccessSettingsCommandDefinitionBase.GetParameterValue<T>(c), currentValue);

    /// <summary>
    /// Maps a calibration result to translated notification text; unlisted results, and
    /// NotAvailable during a full calibration, give null.
    /// </summary>
    private static string GetCalibrationResultNotification(CalibrationResult result, bool improve)
    {
        return result switch
        {
            CalibrationResult.NotAvailable => improve ? StringTranslator.T(
                "No existing calibration data found to improve.",
                "User Settings Access Eye Gaze") : null,
            CalibrationResult.DeviceError => StringTranslator.T(
                "Eye gaze calibration failed.",
                "User Settings Access Eye Gaze"),
            CalibrationResult.Successful_Normal 
                or CalibrationResult.Successful_Quick 
                or CalibrationResult.Successful_Detailed 
                or CalibrationResult.Successful_Fallback => StringTranslator.T(
                "Eye gaze calibration successful.",
                "User Settings Access Eye Gaze"),
            CalibrationResult.AlreadyCalibrated => StringTranslator.T(
                "No eye gaze calibration targets require improvement.",
                "User Settings Access Eye Gaze"),
            CalibrationResult.NotSupported => StringTranslator.T(
                "This eye gaze device does not support this command.",
                "User Settings Access Eye Gaze"),
            CalibrationResult.Completed => StringTranslator.T(
                "Calibration process complete",
                "User Settings Access Eye Gaze"),
            _ => null
        };
    }

    /// <summary>
    /// Sets the smart button glow indicator to Active or Inactive. It is public and static so code
    /// outside the command handler can bring the indicator in line with the stored setting.
    /// </summary>
    public static void UpdateSmartButtonGlowIndicator(bool? enabled = null, bool notifyListeners = false)
    {
        // With no explicit value, the stored backlight setting is used, so a call with no
        // arguments shows the saved state.
        enabled ??= GridApp.User.Settings.AccessSettings.SwitchSettings.AccessibleButtonConfig
            .IsButtonBacklightEnabled;

        // The key comes from the glow command's definition, so the indicator is tied to that
        // command and not to any one cell. The notifyListeners flag is passed through unchanged.
        GridApp.IndicatorStatus.SetIndicatorStatus(
            SyreVan.Grids.Storage.PlugIns.Access.CommandDefinitions.SmartButtonGlowCommandDefinition.Instance.ToIndicatorStateKey(),
            enabled.Value ? IndicatorStatus.Active : IndicatorStatus.Inactive,
            notifyListeners,
            true);
    }
}
