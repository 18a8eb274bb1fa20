/*
 * Builds and wires all input handling for one user's access settings. Initialise creates the
 * mouse, touch, switch, joystick, eye gaze and voice devices, and wraps their switch, screen and
 * axis outputs in redirect, disable and power-saving filter chains. For each enabled access method
 * it builds an activator, a highlighter, a processor and selection or accept strategies, then a
 * connector that feeds device input into the processor. Each connector also listens for disabling
 * tokens from the input manager. Nearly everything created is registered with AddDisposable, so
 * disposing the profile tears down the devices, filters, processors and event subscriptions
 * together. Initialise may run only once, and target population is started only after every
 * processor has registered as an observer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Connectors;
using SyreVan.Grids.Input.Connectors.PointerAcceptStrategies;
using SyreVan.Grids.Input.Connectors.SelectionStrategies;
using SyreVan.Grids.Input.Filtering;
using SyreVan.Grids.Input.Filtering.AxesFilters;
using SyreVan.Grids.Input.Filtering.EventFilters;
using SyreVan.Grids.Input.Filtering.ScreenFilters;
using SyreVan.Grids.Input.Filtering.SwitchFilters;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Input.Processors;
using SyreVan.Grids.Input.Processors.Elimination;
using SyreVan.Grids.Input.Processors.GroupScanning;
using SyreVan.Grids.Input.Processors.GroupScanning.ScanGrouping;
using SyreVan.Grids.Input.Processors.JoystickScanning;
using SyreVan.Grids.Input.Processors.Pointer;
using SyreVan.Grids.Input.Processors.Pointer.ActivationStrategies;
using SyreVan.Grids.Input.Processors.Pointer.HighlightingStrategies;
using SyreVan.Grids.Input.Services;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;
using SyreVan.Grids.Input.Util;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;
using SyreVan.Grids.Storage.Utils;
using SyreVan.Services;
using SyreVan.Threading;
using Activator = SyreVan.Grids.Input.Targets.Activator;

namespace SyreVan.Grids.Input
{
    /// <summary>
    /// Owns every input object it creates, through DisposableBase. The constructor only stores
    /// dependencies, and nothing is wired until Initialise receives the InputManager. Several
    /// members read _inputManager, so none of the Create methods or lazy properties may be used
    /// before Initialise.
    /// </summary>
    public class InputProfile : DisposableBase
    {
        /// <summary>
        /// Creates the mouse, touch, eye gaze, voice and grid pad hardware devices, and is also
        /// passed into the SwitchDeviceFactory.
        /// </summary>
        private readonly IInputDeviceFactory _inputDeviceFactory;
        private readonly ITargetProvider _targetProvider;
        private readonly IRestStateService _restStateService;
        private readonly ITimerFactory _timerFactory;
        private readonly AccessDevicesSettings _accessDevicesSettings;
        private readonly UserAccessSettings _accessSettings;
        private readonly IAuditoryFeedback _auditoryFeedback;
        private readonly ICommandRepeater _commandRepeater;
        private readonly EyeGaze.UI.ScreenPointRenderer _screenPointRenderer;
        private readonly TemporarySettings _temporarySettings;
        /// <summary>
        /// Collects each processor through AddTargetObserver and fills them all with targets in
        /// InitialiseTargets, at the end of Initialise.
        /// </summary>
        private readonly ProcessorTargetPopulator _processorTargetPopulator;
        private readonly ILakeHardwareService _lakeHardwareService;

        /// <summary>
        /// Null until Initialise runs. It is used as the "already initialised" marker, and filters,
        /// strategies and activators subscribe to it.
        /// </summary>
        private InputManager _inputManager;
        /// <summary>
        /// Non-null only when group scanning has swap scan enabled and the selection method accepts
        /// it. The same instance goes to the switch filter chain and to the group scanning
        /// connector.
        /// </summary>
        private SwapScanHelper _swapScanHelper;
        /// <summary>
        /// Created lazily by the ActivationStrategyFactory property and disposed with the profile.
        /// </summary>
        private ActivationStrategyFactory _activationStrategyFactory;
        /// <summary>
        /// Built lazily from the access settings on first use of SwitchActions, then shared by
        /// every connector.
        /// </summary>
        private SwitchActionDictionary _switchActions;
        /// <summary>
        /// Switch output with only the disable filter applied, not the user filters. The selection
        /// strategies for group and joystick scanning read it. It stays null when CreateSwitches
        /// returns false.
        /// </summary>
        private ISwitches _rawSwitches;
        /// <summary>
        /// Fully filtered switch output: user filters, redirect, power saving and disable. It is
        /// null when no switch device was created, and it is still passed to pointer, touch and eye
        /// gaze accept strategies in that case.
        /// </summary>
        private ISwitches _filteredSwitches;
        /// <summary>
        /// Cached joystick axes, built only when the Axes property is first read.
        /// </summary>
        private IAxes _axes;
        /// <summary>
        /// Created lazily because it needs _inputManager.DisablingTokenSource, which exists only
        /// after Initialise.
        /// </summary>
        private SwitchDeviceFactory _switchDeviceFactory;

        public InputProfile(
            IInputDeviceFactory inputDeviceFactory,
            ITargetProvider targetProvider,
            IRestStateService restStateService,
            IIndicatorStatusOwner indicatorStatusOwner,
            AccessDevicesSettings accessDevicesSettings,
            UserAccessSettings accessSettings,
            ICommandRepeater commandRepeater,
            EyeGaze.UI.ScreenPointRenderer screenPointRenderer,
            TemporarySettings temporarySettings)
        {
            _inputDeviceFactory = inputDeviceFactory;
            _targetProvider = targetProvider;
            _restStateService = restStateService;
            _accessDevicesSettings = accessDevicesSettings;
            _accessSettings = accessSettings;
            _commandRepeater = commandRepeater;
            _screenPointRenderer = screenPointRenderer;
            _temporarySettings = temporarySettings;

            // These three services come from the global container rather than the parameters, so a
            // container without them registered yields whatever GetService returns for a missing
            // service.
            _timerFactory = ServiceContainer.GlobalInstance.GetService<ITimerFactory>();
            _auditoryFeedback = ServiceContainer.GlobalInstance.GetService<IAuditoryFeedback>();
            _lakeHardwareService = ServiceContainer.GlobalInstance.GetService<ILakeHardwareService>();
            // The populator is disposed together with the profile. The indicatorStatusOwner
            // parameter is used only here and is not stored in a field.
            _processorTargetPopulator = AddDisposable(
                new ProcessorTargetPopulator(
                    _targetProvider,
                    _restStateService,
                    indicatorStatusOwner));

            // The renderer is optional. When present, disposing the profile queues a Hide on the
            // UI thread instead of calling Hide on the disposing thread.
            if (_screenPointRenderer != null)
            {
                AddDisposeAction(() =>
                    ServiceContainer.GlobalInstance.GetService<IDispatcher>()
                        .QueueOnUIThread(() => _screenPointRenderer.Hide()));
            }
        }

        /// <summary>
        /// Builds every device, filter chain, processor and connector for the enabled access
        /// methods. The order matters: the swap scan helper must exist before CreateSwitches,
        /// switch connectors need CreateSwitches to have succeeded, and target population must come
        /// last.
        /// </summary>
        public void Initialise(InputManager inputManager)
        {
            // A second call throws, because a second call would create a second set of devices and
            // subscriptions on the same profile.
            if (_inputManager != null) throw new InvalidOperationException("Already initialised");

            _inputManager = inputManager;

            // The mouse device is created whether or not pointer access is enabled. Its screen
            // gets a power-saving filter that is kept only for disposal.
            var mouseInputDevice = AddDisposable(_inputDeviceFactory.CreateMouseDevice(_inputManager));
            var mouseScreen = mouseInputDevice.GetBehaviourOfType<IScreen>();
            AddDisposable(new ScreenPowerSavingFilter(mouseScreen));

            // The touch device is likewise always created. The power-saving filter on its switches
            // is held only through AddDisposable.
            var touchDevice = AddDisposable(_inputDeviceFactory.CreateTouchDevice());
            var touchSwitches = touchDevice.GetBehaviourOfType<ISwitches>();
            AddDisposable(new SwitchPowerSavingFilter(touchSwitches, false));

            // Collects the switches that advance scanning while held. CreateSwitches passes the
            // list into the user filter chain.
            var holdToAdvance = new List<SwitchIdentifier>();

            // Takes the first group scanning method that is enabled, so disabled entries earlier
            // in the list are skipped.
            var groupScanningAccessMethod =
                _accessSettings.AccessMethods.OfType<GroupScanningAccessMethod>().FirstOrDefault(m => m.IsEnabled);
            if (groupScanningAccessMethod != null)
            {
                if (groupScanningAccessMethod.ScanningAccessSettings.IsHoldToAdvance)
                {
                    // add the advance switch so if its an eye gaze device, the dwell will be ignored.
                    holdToAdvance.Add(groupScanningAccessMethod.AdvanceScanSwitch);
                }
            }

            var joystickScanningAccessMethod =
                _accessSettings.AccessMethods.OfType<JoystickScanningAccessMethod>().FirstOrDefault(m => m.IsEnabled);
            // The joystick's four direction switches are added only when the joystick method is
            // driven by switches. A Joystick device type adds nothing here.
            if (joystickScanningAccessMethod != null
                && joystickScanningAccessMethod.ScanningAccessSettings.IsHoldToAdvance
                && joystickScanningAccessMethod.DeviceType == AccessDeviceType.Switches)
            {
                // add the advance switches so if its an eye gaze device, the dwell will be ignored.
                holdToAdvance.Add(joystickScanningAccessMethod.LeftSwitch);
                holdToAdvance.Add(joystickScanningAccessMethod.RightSwitch);
                holdToAdvance.Add(joystickScanningAccessMethod.UpSwitch);
                holdToAdvance.Add(joystickScanningAccessMethod.DownSwitch);
            }

            // This must happen before CreateSwitches, which passes _swapScanHelper into the user
            // filters. Without group scanning, the field stays null.
            if (groupScanningAccessMethod != null)
            {
                var settings = groupScanningAccessMethod.ScanningAccessSettings;
                // Example: swap scan is switched on but IsSwapScanValid returns false for the
                // accept method, so no helper is made and both the filters and the connector
                // receive null.
                _swapScanHelper = settings.IsSwapScanEnabled
                                  && settings.SelectionMethod.IsSwapScanValid(settings.AcceptScanMethodType)
                                      ? new SwapScanHelper()
                                      : null;
            }

            // create the devices for physical switch and/or joystick redirection as needed.
            var switches = CreateSwitches(holdToAdvance);

            // enable the switch device if not null and register it for group scanning if its enabled.
            if (switches)
            {
                // Group scanning, elimination, joystick scanning and the switch command processor
                // are all built only when a switch device exists. Each connector is wrapped by
                // AddDisablingTokenListener, so a disabling token can cancel it.
                if (groupScanningAccessMethod != null)
                {
                    AddDisposable(AddDisablingTokenListener(
                        CreateGroupScanningConnector(groupScanningAccessMethod),
                        groupScanningAccessMethod.Type));
                }

                // Looked up only inside the switch branch, because elimination is driven purely by
                // switches.
                var eliminationAccessMethod =
                    _accessSettings.AccessMethods.OfType<EliminationAccessMethod>().FirstOrDefault(m => m.IsEnabled);
                if (eliminationAccessMethod != null)
                {
                    AddDisposable(AddDisablingTokenListener(
                        CreateEliminationConnector(eliminationAccessMethod),
                        eliminationAccessMethod.Type));
                }

                if (joystickScanningAccessMethod != null)
                {
                    AddDisposable(AddDisablingTokenListener(
                        CreateJoystickScanningConnector(joystickScanningAccessMethod),
                        joystickScanningAccessMethod.Type));
                }

                // create the "environment control" command processor
                var switchCommands = _accessSettings.SwitchSettings.SwitchCommandsCollection;
                // Switch commands get a connector only when the collection has at least one
                // command.
                if (switchCommands.HasCommands())
                {
                    // Picks elimination first, then joystick scanning, then group scanning, and
                    // may end as null. The "as UserAccessMethod" casts give the ?? chain one
                    // common type.
                    var disablingAccessMethod =
                        eliminationAccessMethod as UserAccessMethod
                        ?? joystickScanningAccessMethod as UserAccessMethod
                        ?? groupScanningAccessMethod;

                    AddDisposable(new SwitchDeviceToCommandsConnector(_targetProvider, _restStateService,
                        _filteredSwitches, SwitchActions, switchCommands, disablingAccessMethod, AccessDeviceType.Switches));
                }
            }

            // The grid pad hardware is always requested. It supplies the off-screen eye gaze
            // targets, the touch button connector and the firmware controller further down.
            var gridPadHardware = _inputDeviceFactory.CreateGridPadAccessibleHardware(_accessSettings.SwitchSettings.AccessibleButtonConfig);

            // Unlike the scanning methods, this takes the first pointer method and then checks
            // IsEnabled. If the first one is disabled, later pointer entries are never considered.
            var pointerAccessMethod = _accessSettings.AccessMethods.OfType<PointerAccessMethod>().FirstOrDefault();
            if (pointerAccessMethod != null && pointerAccessMethod.IsEnabled)
            {
                // Mouse buttons are enabled only when the switch device is not acting as a
                // pointer. CreatePointerConnector may yield two or three connectors, and each one
                // gets its own disabling-token listener.
                foreach (var connector in CreatePointerConnector(pointerAccessMethod, mouseInputDevice,
                    !_accessDevicesSettings.Switches.IsPointer))
                {
                    AddDisposable(AddDisablingTokenListener(connector, pointerAccessMethod.Type));
                }
            }

            var touchAccessMethod = _accessSettings.AccessMethods.OfType<TouchAccessMethod>().FirstOrDefault();
            // Touch access is skipped completely while the switches act as a pointer, even when
            // touch is enabled.
            if (touchAccessMethod != null && touchAccessMethod.IsEnabled && !_accessDevicesSettings.Switches.IsPointer
            )
            {
                AddDisposable(AddDisablingTokenListener(CreateTouchConnector(touchAccessMethod, touchDevice),
                    touchAccessMethod.Type));
            }

            var eyeGazeAccessMethod = _accessSettings.AccessMethods.OfType<EyeGazeAccessMethod>().FirstOrDefault();
            if (eyeGazeAccessMethod != null && eyeGazeAccessMethod.IsEnabled)
            {
                // CreateEyeGazeConnector returns an empty sequence when no eye gaze device could
                // be created, and then this loop registers nothing.
                foreach (var connector in CreateEyeGazeConnector(eyeGazeAccessMethod,
                    gridPadHardware.CreateEyeGazeTargets()))
                {
                    AddDisposable(AddDisablingTokenListener(connector, eyeGazeAccessMethod.Type));
                }
            }

            // Voice recognition is wired only when the first voice method found is enabled.
            var voiceRecognitionAccessMethod =
                _accessSettings.AccessMethods.OfType<VoiceRecognitionAccessMethod>().FirstOrDefault();
            if (voiceRecognitionAccessMethod != null && voiceRecognitionAccessMethod.IsEnabled)
            {
                AddDisposable(AddDisablingTokenListener(
                    CreateVoiceRecognitionConnector(voiceRecognitionAccessMethod),
                    voiceRecognitionAccessMethod.Type));
            }

            // A missing touch method yields a null highlight colour here. The hardware may return
            // no connector, which is why the result is checked before it is registered.
            var gridPadTouchButtonsConnector = gridPadHardware.CreateGridPadTouchButtonsConnector(
                _targetProvider, _restStateService, _auditoryFeedback, _inputManager,
                touchAccessMethod?.HighlightColour,
                _processorTargetPopulator);
            if (gridPadTouchButtonsConnector != null)
                AddDisposable(gridPadTouchButtonsConnector);

            // The controller is registered for disposal only when the hardware reports that it
            // created one.
            if (gridPadHardware.CreateFirmwareConfigController(_inputManager, _restStateService, out var controller))
            {
                AddDisposable(controller);
            }

            // this needs to happen last
            _processorTargetPopulator.InitialiseTargets();
        }

        /// <summary>
        /// Subscribes to DisablingTokenCreated for the profile's lifetime, with the unsubscription
        /// registered for disposal. When a token names this connector's access type as the one to
        /// ignore, the connector survives; every other connector is cancelled. Example: a token
        /// ignoring EyeGaze cancels the switch and pointer connectors but leaves the eye gaze
        /// connectors running.
        /// </summary>
        private IConnector AddDisablingTokenListener(IConnector connector, UserAccessMethodType type)
        {
            AddDisposableEventHandler<EventHandler<DisablingTokenCreatedEventArgs>>(
                h => _inputManager.DisablingTokenCreated += h,
                h => _inputManager.DisablingTokenCreated -= h,
                (s, args) =>
                {
                    if (type != args.AccessToIgnoreCancellation)
                        connector.Cancel();
                });
            return connector;
        }

        /// <summary>
        /// Builds the group scanning pipeline. The activator and highlighter go into the processor;
        /// scan groupers, a selection strategy and target observation are added; and finally a
        /// connector routes filtered switches into the processor.
        /// </summary>
        private IConnector CreateGroupScanningConnector(GroupScanningAccessMethod groupScanningAccessMethod)
        {
            var switchActivator = new Activator(
                groupScanningAccessMethod.ScanningAccessSettings.HighlightStyle,
                groupScanningAccessMethod.ScanningAccessSettings.HighlightColour,
                groupScanningAccessMethod,
                _auditoryFeedback,
                _inputManager,
                _targetProvider);

            var switchHighlighter = new Highlighter(
                groupScanningAccessMethod.ScanningAccessSettings.HighlightStyle,
                groupScanningAccessMethod.ScanningAccessSettings.HighlightColour,
                groupScanningAccessMethod.DeviceType,
                groupScanningAccessMethod.IsUnhighlightingEnabled,
                _targetProvider);

            PopulateHighlighter(switchHighlighter,
                groupScanningAccessMethod.ScanningAccessSettings.HighlightAuditoryFeedbackType); 

            // The command repeater is passed only when RepeatWithSecondarySwitch is set; otherwise
            // the processor gets null.
            var processor = AddDisposable(
                new GroupScanningProcessor(
                    groupScanningAccessMethod,
                    _targetProvider.CancelScanViewModel,
                    groupScanningAccessMethod.RepeatWithSecondarySwitch ? _commandRepeater : null,
                    switchActivator,
                    switchHighlighter));

            // The groupers are chosen from the block scan and cell scanning order settings, then
            // appended to the processor's own ScanGroupers list.
            var grouper = ScanGrouperFactory.GetScanGroupers(groupScanningAccessMethod.BlockScan,
                groupScanningAccessMethod.CellScanningOrder);

            processor.ScanGroupers.AddRange(grouper);

            var strategyFactory = AddDisposable(new SelectionStrategyFactory());
            // The selection strategy reads _rawSwitches, so it sees switch presses before the user
            // filters, redirect and power-saving stages.
            var selectionStrategy = AddDisposable(strategyFactory.GetSelectionStrategy(processor, _timerFactory,
                groupScanningAccessMethod.ScanningAccessSettings, _rawSwitches, _temporarySettings));

            // ScanWorkspace is passed as the third argument here, while other methods pass a fixed
            // true or false, or leave it out.
            _processorTargetPopulator.AddTargetObserver(processor, groupScanningAccessMethod.DeviceType,
                groupScanningAccessMethod.ScanWorkspace);

            // The connector gets the fully filtered switches, while the selection strategy above
            // uses the raw ones.
            return AddDisposable(new SwitchDeviceToGroupScanningProcessorConnector(
                _filteredSwitches,
                processor,
                SwitchActions,
                selectionStrategy,
                _swapScanHelper));
        }

        /// <summary>
        /// Elimination uses its own array of group colours, not a single highlight colour, for both
        /// the activator and the highlighter.
        /// </summary>
        private IConnector CreateEliminationConnector(EliminationAccessMethod eliminationAccessMethod)
        {
            var switchActivator = new Activator(
                eliminationAccessMethod.HighlightStyle,
                eliminationAccessMethod.GroupColours.ToArray(),
                eliminationAccessMethod,
                _auditoryFeedback,
                _inputManager,
                _targetProvider);

            var switchHighlighter = new Highlighter(
                eliminationAccessMethod.HighlightStyle,
                eliminationAccessMethod.GroupColours.ToArray(),
                eliminationAccessMethod.DeviceType,
                eliminationAccessMethod.IsUnhighlightingEnabled,
                _targetProvider);

            // NoAuditoryFeedback matches neither case in PopulateHighlighter, so elimination
            // highlighting never plays a sound.
            PopulateHighlighter(switchHighlighter,
                HighlightAuditoryFeedbackType.NoAuditoryFeedback);

            // The last argument is true only when the cell filter type is ScannableOnly.
            var processor = AddDisposable(
                new EliminationProcessor(
                    eliminationAccessMethod.EliminationMethod,
                    switchHighlighter,
                    switchActivator,
                    eliminationAccessMethod.CellFilterType == CellFilterType.ScannableOnly));

            _processorTargetPopulator.AddTargetObserver(processor, eliminationAccessMethod.DeviceType, true);

            return AddDisposable(new SwitchDeviceToEliminationProcessorConnector(
                _filteredSwitches, processor, SwitchActions));
        }

        /// <summary>
        /// Builds the joystick scanning pipeline, driven either by switches or by joystick axes,
        /// depending on DeviceType.
        /// </summary>
        private IConnector CreateJoystickScanningConnector(
            JoystickScanningAccessMethod joystickScanningAccessMethod)
        {
            var switchActivator = new Activator(
                joystickScanningAccessMethod.ScanningAccessSettings.HighlightStyle,
                joystickScanningAccessMethod.ScanningAccessSettings.HighlightColour,
                joystickScanningAccessMethod,
                _auditoryFeedback,
                _inputManager,
                _targetProvider);

            // Unhighlighting is always on for joystick scanning, regardless of any setting.
            var switchHighlighter = new Highlighter(
                joystickScanningAccessMethod.ScanningAccessSettings.HighlightStyle,
                joystickScanningAccessMethod.ScanningAccessSettings.HighlightColour,
                joystickScanningAccessMethod.DeviceType,
                isUnhighlightingEnabled: true,
                _targetProvider);

            PopulateHighlighter(switchHighlighter,
                joystickScanningAccessMethod.ScanningAccessSettings.HighlightAuditoryFeedbackType);

            var processor = AddDisposable(
                new JoystickScanningProcessor(
                    switchHighlighter,
                    switchActivator,
                    joystickScanningAccessMethod.CellFilterType == CellFilterType.ScannableOnly));

            var strategyFactory = AddDisposable(new SelectionStrategyFactory());
            var selectionStrategy = AddDisposable(strategyFactory.GetSelectionStrategy(processor, _timerFactory,
                joystickScanningAccessMethod.ScanningAccessSettings, _rawSwitches, _temporarySettings));

            // The observer is registered with AccessDeviceType, whereas the activator, highlighter
            // and connector choice use DeviceType.
            _processorTargetPopulator.AddTargetObserver(processor, joystickScanningAccessMethod.AccessDeviceType);

            // Only Switches and Joystick produce a connector.
            switch (joystickScanningAccessMethod.DeviceType)
            {
                case AccessDeviceType.Switches:
                    return AddDisposable(
                        new SwitchDeviceToJoystickScanningProcessorConnector(
                            _filteredSwitches,
                            processor,
                            SwitchActions,
                            joystickScanningAccessMethod.ScanningAccessSettings.AcceptScanMethodType,
                            selectionStrategy));
                // Reading Axes here is what first creates the joystick axes and their filters.
                case AccessDeviceType.Joystick:
                    return AddDisposable(new JoystickDeviceToJoystickScanningProcessorConnector(
                        _filteredSwitches, Axes, processor, SwitchActions,
                        joystickScanningAccessMethod.ScanningAccessSettings.AcceptScanMethodType,
                        selectionStrategy));
            }

            // Any other device type throws, after the processor and strategy have already been
            // registered for disposal.
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Builds the pointer pipeline. Mouse switches are filtered according to enableButtons, a
        /// dwell processor handles points over a grid window, and a computer-control processor may
        /// handle the rest of the desktop. Returns one or two connectors from
        /// CreateScreenToScreenConnectors.
        /// </summary>
        private IEnumerable<IConnector> CreatePointerConnector(PointerAccessMethod pointerAccessMethod,
            IInputDevice mouseDevice, bool enableButtons)
        {
            var mouseSwitches = mouseDevice.GetBehaviourOfType<ISwitches>();
            if (enableButtons)
            {
                // With buttons enabled, presses pass through the redirect filter and then a
                // disable filter tied to the input manager.
                mouseSwitches = AddDisposable(new RedirectInputFilter(mouseSwitches, _inputManager, false));
                mouseSwitches = AddDisposable(new Filtering.SwitchFilters.DisableInputFilter(mouseSwitches, _inputManager));
            }
            else
            {
                mouseSwitches = AddDisposable(new Filtering.SwitchFilters.DisableInputFilter(mouseSwitches, null)); // no buttons
            }

            var mouseScreen = mouseDevice.GetBehaviourOfType<IScreen>();
            mouseScreen = AddDisposable(new Filtering.ScreenFilters.DisableInputFilter(mouseScreen, _inputManager));

            var switchActivator = new Activator(
                pointerAccessMethod.HighlightStyle,
                pointerAccessMethod.HighlightColour,
                pointerAccessMethod,
                _auditoryFeedback,
                _inputManager,
                _targetProvider);

            var dwellScreenAcceptStrategy =
                AddDisposable(ScreenAcceptStrategyFactory.GetScreenAcceptStrategy(mouseSwitches,
                    pointerAccessMethod.SelectionMethod, _filteredSwitches, SwitchActions));

            // The activation strategy and the processor depend on each other. The local is
            // declared first, and the lambda reads it only when the strategy asks for the
            // highlighted target. By then the processor has been assigned a few lines below.
            IScreenProcessor processor = null;
            var dwellActivationStrategy = AddDisposable(
                ActivationStrategyFactory.GetActivationStrategy(_inputManager,
                    switchActivator,
                    () => processor.HighlightedTarget,
                    _timerFactory,
                    pointerAccessMethod,
                    _temporarySettings,
                    TemporarySetting.DwellTime_SpecifyAccessMethodAs_Pointer,
                    pointerAccessMethod.SelectionMethod,
                    _accessSettings.IsFastTypingEnabled));

            var switchHighlighter = new Highlighter(
                pointerAccessMethod.HighlightStyle,
                pointerAccessMethod.HighlightColour,
                pointerAccessMethod.DeviceType,
                true,
                _targetProvider);

            PopulateHighlighter(switchHighlighter, pointerAccessMethod.HighlightAuditoryFeedbackType);

            processor = CreateScreenProcessor(dwellActivationStrategy, null, switchHighlighter, pointerAccessMethod);

            _processorTargetPopulator.AddTargetObserver(processor, pointerAccessMethod.DeviceType);

            // A temporary setting overrides the stored computer-control access. With no matching
            // temporary setting, or a null Value, the access method's own value is used.
            var computerControlAccessSetting = _temporarySettings.OfType<TemporarySetting<ComputerControlAccess>>()
                .Where(t => t.Setting == TemporarySetting.ComputerControlAccess_SpecifyAccessMethodAs_Pointer)
                .FirstOrDefault();
            var ccAccess = computerControlAccessSetting?.Value ?? pointerAccessMethod.ComputerControlAccess;

            // The mapped selection method drives both the accept strategy and the activation
            // strategy for the desktop side.
            var computerControlSelectionMethod = GetScreenSelectionMethodForComputerControlAccess(ccAccess);
            var computerControlAcceptStrategy =
                AddDisposable(ScreenAcceptStrategyFactory.GetScreenAcceptStrategy(mouseSwitches,
                    computerControlSelectionMethod, _filteredSwitches, SwitchActions));

            // The desktop-side strategy always targets _targetProvider.DesktopTarget rather than
            // the processor's highlighted target.
            var computerControlActivationStrategy = AddDisposable(
                ActivationStrategyFactory.GetActivationStrategy(_inputManager,
                    switchActivator,
                    () => _targetProvider.DesktopTarget,
                    _timerFactory,
                    pointerAccessMethod,
                    _temporarySettings,
                    TemporarySetting.ComputerControlAccess_DwellTime_SpecifyAccessMethodAs_Pointer,
                    computerControlSelectionMethod,
                    _accessSettings.IsFastTypingEnabled));

            // May return null, for example when ccAccess is a value GetComputerControlProcessor
            // does not list. Then no splitter is made and only the grid connector is returned.
            var computerControlActivationProcessor = GetComputerControlProcessor(pointerAccessMethod,
                computerControlActivationStrategy, ccAccess, TemporarySetting.ComputerControlAccess_DwellTime_SpecifyAccessMethodAs_Pointer,
                TemporarySetting.ComputerControlAccess_Zoom_MagnificationPercentage_SpecifyAccessMethodAs_Pointer,
                 TemporarySetting.ComputerControlAccess_Zoom_ZoomTimeMs_SpecifyAccessMethodAs_Pointer);

            return CreateScreenToScreenConnectors(
                mouseScreen,
                dwellScreenAcceptStrategy,
                processor,
                computerControlActivationProcessor,
                computerControlAcceptStrategy);
        }

        /// <summary>
        /// Builds the single touch connector. Touch switches and screen are filtered, and the
        /// processor uses TouchHighlightingStrategy instead of ScreenHighlightingStrategy.
        /// </summary>
        private IConnector CreateTouchConnector(TouchAccessMethod touchAccessMethod, IInputDevice touchDevice)
        {
            var touchSwitches = touchDevice.GetBehaviourOfType<ISwitches>();
            // This one selection method sets the redirect filter's flag to true, and it changes
            // the method passed to the activation strategy.
            var isWorkspaceTouchToClickWithDevie =
                touchAccessMethod.SelectionMethod == ScreenSelectionMethod.WorkspaceTouchClickWithDevice;
            touchSwitches =
                AddDisposable(new RedirectInputFilter(touchSwitches, _inputManager, isWorkspaceTouchToClickWithDevie));
            touchSwitches = AddDisposable(new Filtering.SwitchFilters.DisableInputFilter(touchSwitches, _inputManager));
            var touchScreen = touchDevice.GetBehaviourOfType<IScreen>();
            touchScreen = AddDisposable(new Filtering.ScreenFilters.DisableInputFilter(touchScreen, _inputManager));

            var switchActivator = new Activator(
                touchAccessMethod.HighlightStyle,
                touchAccessMethod.HighlightColour,
                touchAccessMethod,
                _auditoryFeedback,
                _inputManager,
                _targetProvider);

            // The accept strategy receives the unchanged selection method, while the activation
            // strategy below may receive a substitute.
            var touchAcceptStrategy =
                AddDisposable(ScreenAcceptStrategyFactory.GetScreenAcceptStrategy(touchSwitches,
                    touchAccessMethod.SelectionMethod, _filteredSwitches, SwitchActions));

            IScreenProcessor processor = null;
            var touchActivationStrategy = AddDisposable(
                ActivationStrategyFactory.GetActivationStrategy( _inputManager,
                    switchActivator,
                    () => processor.HighlightedTarget,
                    _timerFactory,
                    touchAccessMethod,
                    _temporarySettings,
                    TemporarySetting.DwellTime_SpecifyAccessMethodAs_Touch,
                    (isWorkspaceTouchToClickWithDevie ? ScreenSelectionMethod.WorkspaceTouchClick : touchAccessMethod.SelectionMethod)
                    , _accessSettings.IsFastTypingEnabled));

            var switchHighlighter = new Highlighter(
                touchAccessMethod.HighlightStyle,
                touchAccessMethod.HighlightColour,
                touchAccessMethod.DeviceType,
                true,
                _targetProvider);

            PopulateHighlighter(switchHighlighter, touchAccessMethod.HighlightAuditoryFeedbackType);

            processor = AddDisposable(
                new ScreenProcessor(
                    touchActivationStrategy,
                    new TouchHighlightingStrategy(),
                    null,
                    switchHighlighter,
                    touchAccessMethod.DeviceType));

            _processorTargetPopulator.AddTargetObserver(processor, touchAccessMethod.DeviceType);

            // This connector is returned without AddDisposable here. Initialise then disposes it
            // only through the AddDisposable call wrapped around AddDisablingTokenListener.
            return new ScreenDeviceToScreenProcessorConnector(touchScreen, touchAcceptStrategy, processor);
        }

        /// <summary>
        /// Builds the eye gaze pipeline: temporary overrides are applied to the device settings,
        /// the device is created, and dwell, computer-control and off-screen processors are wired.
        /// Up to three connectors are returned.
        /// </summary>
        private IEnumerable<IConnector> CreateEyeGazeConnector(
            EyeGazeAccessMethod eyeGazeAccessMethod,
            IEnumerable<ITarget> offScreenTargets)
        {
            var ccAccessSetting = _temporarySettings
                .OfType<TemporarySetting<ComputerControlAccess>>()
                .Where(t => t.Setting == TemporarySetting.ComputerControlAccess_SpecifyAccessMethodAs_EyeGaze)
                .FirstOrDefault();

            // A temporary bool setting that controls the illumination mode below.
            var autoTargetSetting = _temporarySettings
                .OfType<TemporarySetting<bool>>()
                .Where(t => t.Setting == TemporarySetting.AutoTargetWhilstInControl)
                .FirstOrDefault();

            var ccAccess = ccAccessSetting?.Value ?? eyeGazeAccessMethod.ComputerControlAccess;
            var settings = eyeGazeAccessMethod.Clone();
            // This branch runs only when a temporary override exists and differs from the stored
            // value, so ccAccessSetting is non-null whenever its Value is read here.
            if (eyeGazeAccessMethod.ComputerControlAccess != ccAccess)
            {
                settings.UsingManufacturerComputerControl = ccAccessSetting.Value == ComputerControlAccess.Tobii;
            }

            // True selects AutoTarget and false selects Off. A setting with no value leaves the
            // cloned illumination mode as it was.
            if (autoTargetSetting != null)
            {
                if (autoTargetSetting.Value.HasValue)
                {
                    settings.IlluminationMode = autoTargetSetting.Value.Value
                        ? EyeGaze.Device.IlluminationMode.AutoTarget
                        : EyeGaze.Device.IlluminationMode.Off;
                }
            }

            // The object returned by Clone, carrying any overrides, is what configures the device,
            // not eyeGazeAccessMethod itself.
            var eyeGazeInputDevice = _inputDeviceFactory.CreateEyeGazeDevice(settings, _targetProvider, _timerFactory);

            // With no device, nothing more is created, and the caller registers no eye gaze
            // connectors.
            if (eyeGazeInputDevice == null)
                return Enumerable.Empty<IConnector>();

            AddDisposable(eyeGazeInputDevice);

            var eyeGazeSwitches = eyeGazeInputDevice.GetBehaviourOfType<ISwitches>();
            eyeGazeSwitches = AddDisposable(new RedirectInputFilter(eyeGazeSwitches, _inputManager, false));
            eyeGazeSwitches = AddDisposable(new Filtering.SwitchFilters.DisableInputFilter(eyeGazeSwitches, _inputManager));
            var eyeGazeScreen = eyeGazeInputDevice.GetBehaviourOfType<IScreen>();
            eyeGazeScreen = AddDisposable(new Filtering.ScreenFilters.DisableInputFilter(eyeGazeScreen, _inputManager));

            var switchActivator = new Activator(
                eyeGazeAccessMethod.HighlightStyle,
                eyeGazeAccessMethod.HighlightColour,
                eyeGazeAccessMethod,
                _auditoryFeedback,
                _inputManager,
                _targetProvider);

            // dwell for screen
            var dwellScreenAcceptStrategy =
                AddDisposable(ScreenAcceptStrategyFactory.GetScreenAcceptStrategy(eyeGazeSwitches,
                    eyeGazeAccessMethod.SelectionMethod, _filteredSwitches, SwitchActions));

            // Declared before the strategy so the strategy's lambda can read the processor once it
            // is assigned below.
            IScreenProcessor processor = null;

            var dwellActivationStrategy = AddDisposable(
                ActivationStrategyFactory.GetActivationStrategy( _inputManager,
                    switchActivator,
                    () => processor.HighlightedTarget,
                    _timerFactory,
                    eyeGazeAccessMethod,
                    _temporarySettings,
                    TemporarySetting.DwellTime_SpecifyAccessMethodAs_EyeGaze,
                    eyeGazeAccessMethod.SelectionMethod,
                    _accessSettings.IsFastTypingEnabled));

            var switchHighlighter = new Highlighter(
                eyeGazeAccessMethod.HighlightStyle,
                eyeGazeAccessMethod.HighlightColour,
                eyeGazeAccessMethod.DeviceType,
                true,
                _targetProvider);

            PopulateHighlighter(switchHighlighter, eyeGazeAccessMethod.HighlightAuditoryFeedbackType);

            // The processor receives the renderer only when the gaze dot is shown. Colour and size
            // are still written to the shared renderer whenever one exists.
            var pointrRenderer = eyeGazeAccessMethod.ShowEyeGazeDot ? _screenPointRenderer : null;
            if (_screenPointRenderer != null)
            {
                _screenPointRenderer.DotColor = eyeGazeAccessMethod.EyeGazeDotHighlightColour;
                _screenPointRenderer.DotSize = eyeGazeAccessMethod.EyeGazeDotSize;
            }

            processor = CreateScreenProcessor(dwellActivationStrategy, pointrRenderer, switchHighlighter,
                eyeGazeAccessMethod);

            _processorTargetPopulator.AddTargetObserver(processor, eyeGazeAccessMethod.DeviceType);

            // computer control for screen
            var computerControlSelectionMethod = GetScreenSelectionMethodForComputerControlAccess(ccAccess);
            // Either factory may return null here, so each result is registered for disposal only
            // when present.
            var computerControlAcceptStrategy =
                ScreenAcceptStrategyFactory.GetScreenAcceptStrategy(eyeGazeSwitches,
                    computerControlSelectionMethod, _filteredSwitches, SwitchActions);
            if (computerControlAcceptStrategy != null)
                AddDisposable(computerControlAcceptStrategy);

            var computerControlActivationStrategy = ActivationStrategyFactory.GetActivationStrategy(_inputManager,
                switchActivator,
                () => _targetProvider.DesktopTarget,
                _timerFactory,
                eyeGazeAccessMethod,
                _temporarySettings,
                TemporarySetting.ComputerControlAccess_DwellTime_SpecifyAccessMethodAs_EyeGaze,
                computerControlSelectionMethod,
                _accessSettings.IsFastTypingEnabled);

            if (computerControlActivationStrategy != null)
                AddDisposable(computerControlActivationStrategy);

            var computerControlActivationProcessor = GetComputerControlProcessor(eyeGazeAccessMethod,
                computerControlActivationStrategy, ccAccess,
                TemporarySetting.ComputerControlAccess_DwellTime_SpecifyAccessMethodAs_EyeGaze,
                TemporarySetting.ComputerControlAccess_Zoom_MagnificationPercentage_SpecifyAccessMethodAs_EyeGaze,
                 TemporarySetting.ComputerControlAccess_Zoom_ZoomTimeMs_SpecifyAccessMethodAs_EyeGaze);

            // off target
            var offTargetProcessor = CreateOffScreenProcessor(switchActivator, eyeGazeAccessMethod, offScreenTargets,
                TemporarySetting.DwellTime_SpecifyAccessMethodAs_EyeGaze);

            // The device that will receive data from the physical screen
            return CreateScreenToScreenConnectors(
                eyeGazeScreen,
                dwellScreenAcceptStrategy,
                processor,
                computerControlActivationProcessor,
                computerControlAcceptStrategy,
                offTargetProcessor);
        }

        /// <summary>
        /// Wraps the screen processor construction shared by pointer and eye gaze.
        /// ScreenHighlightingStrategy is always used, and the processor is registered for disposal.
        /// </summary>
        private IScreenProcessor CreateScreenProcessor(IScreenActivationStrategy activationStrategy,
            EyeGaze.UI.ScreenPointRenderer pointRenderer, Highlighter highlighter,
            ScreenAccessMethodBase access)
        {
            return AddDisposable(new ScreenProcessor(
                activationStrategy,
                new ScreenHighlightingStrategy(),
                pointRenderer,
                highlighter,
                access.DeviceType));
        }

        /// <summary>
        /// Builds a dwell processor for targets outside the screen area, which is given the
        /// supplied target list through AddTargetObserver.
        /// </summary>
        private IScreenProcessor CreateOffScreenProcessor(Activator activator,
            ScreenAccessMethodBase accessMethod,
            IEnumerable<ITarget> offScreenTargets,
            TemporarySetting dwellTemporarySetting)
        {
            if (!offScreenTargets.Any(t => t.IsActivatable(AccessDeviceType.Desktop)))
            {
                // this means blocked zones cover the whole desktop.
                return null;
            }

            // As elsewhere, the lambda reads the processor only after the assignment below has
            // run.
            IScreenProcessor processor = null;
            var activationStrategy = AddDisposable(
                ActivationStrategyFactory.GetActivationStrategy(_inputManager,
                    activator,
                    () => processor.HighlightedTarget,
                    _timerFactory,
                    accessMethod,
                    _temporarySettings,
                    dwellTemporarySetting,
                    accessMethod.SelectionMethod,
                    _accessSettings.IsFastTypingEnabled));

            var highlighter = new Highlighter(
                accessMethod.HighlightStyle,
                accessMethod.HighlightColour,
                accessMethod.DeviceType,
                true,
                _targetProvider);

            PopulateHighlighter(highlighter, accessMethod.HighlightAuditoryFeedbackType);

            processor = AddDisposable(
                new ScreenProcessor(
                    activationStrategy,
                    new ScreenHighlightingStrategy(),
                    null,
                    highlighter,
                    accessMethod.DeviceType));

            // Unlike the other observers, this one also receives the explicit off-screen target
            // list.
            _processorTargetPopulator.AddTargetObserver(processor, accessMethod.DeviceType, true, offScreenTargets);

            return processor;
        }

        /// <summary>
        /// An iterator, so the splitter or filter and the connectors are created only when the
        /// caller enumerates the result. Initialise does this in its foreach. Points over a window
        /// go to the grid processor; other points go to the computer-control and off-screen
        /// processors.
        /// </summary>
        private IEnumerable<IConnector> CreateScreenToScreenConnectors(
            IScreen screen,
            ScreenAcceptStrategy acceptStrategy,
            IScreenProcessor processor,
            IScreenProcessor computerControlProcessor,
            ScreenAcceptStrategy computerControlAcceptStrategy,
            IScreenProcessor offScreenProcessor = null)
        {
            if (computerControlProcessor != null || offScreenProcessor != null)
            {
                // The splitter sends a point to ScreenA when IsWindowAtPoint is true and to
                // ScreenB otherwise. Example: a gaze point over the grid window goes to ScreenA
                // and the dwell processor, while a point on the bare desktop goes to ScreenB.
                var splitter = AddDisposable(new ScreenSplitter(screen, (args) =>
                    {
                        if (_targetProvider.IsWindowAtPoint((int)args.Position.X, (int)args.Position.Y,
                                args.CancellationToken))
                            return ScreenSpitterScreen.ScreenA;
                        else
                            return ScreenSpitterScreen.ScreenB;
                    }
                ));
                var gridDevice = splitter.ScreenA;
                var offGrid = splitter.ScreenB;

                yield return new ScreenDeviceToScreenProcessorConnector(gridDevice, acceptStrategy, processor);

                if (computerControlProcessor != null)
                {
                    // The computer-control side uses its own accept strategy, while the off-screen
                    // processor below reuses the grid's strategy.
                    yield return new ScreenDeviceToScreenProcessorConnector(offGrid, computerControlAcceptStrategy,
                        computerControlProcessor);
                }

                // When both are present, the computer-control and off-screen connectors listen to
                // the same ScreenB.
                if (offScreenProcessor != null)
                {
                    yield return new ScreenDeviceToScreenProcessorConnector(offGrid, acceptStrategy, offScreenProcessor);
                }
            }
            else
            {
                // With no desktop-side processors, the screen is filtered by the same
                // window-at-point test and only the grid connector is produced.
                var gridDevice = AddDisposable(new ScreenConditionFilter(screen,
                    (args) => _targetProvider.IsWindowAtPoint((int)args.Position.X, (int)args.Position.Y,
                        args.CancellationToken)));
                yield return new ScreenDeviceToScreenProcessorConnector(gridDevice, acceptStrategy, processor);
            }
        }

        /// <summary>
        /// Builds the voice pipeline. Highlighting is always Individually, and recognised targets
        /// reach the connector through redirect and disable event filters.
        /// </summary>
        private IConnector CreateVoiceRecognitionConnector(VoiceRecognitionAccessMethod settings)
        {
            var switchActivator = new Activator(
                CellHighlightStyles.Individually,
                settings.HighlightColour,
                settings,
                _auditoryFeedback,
                _inputManager,
                _targetProvider);

            var switchHighlighter = new Highlighter(
                CellHighlightStyles.Individually,
                settings.HighlightColour,
                settings.DeviceType,
                true,
                _targetProvider);

            var processor = AddDisposable(new SimpleInputProcessor(switchHighlighter));

            var voiceRecognitionDevice = AddDisposable(
                _inputDeviceFactory.CreateVoiceRecognitionDevice(_targetProvider, _restStateService, settings));

            // The device's target activator is wrapped in a redirect filter first and then a
            // disable filter, the same order used for switch chains.
            var targetActivator = voiceRecognitionDevice.GetBehaviourOfType<ITargetActivator>();
            targetActivator = AddDisposable(new RedirectEventFilter(targetActivator, _inputManager));
            targetActivator = AddDisposable(new DisableEventFilter(targetActivator, _inputManager));

            var connector = AddDisposable(
                new VoiceRecognitionConnector(
                    voiceRecognitionDevice, processor, targetActivator, switchActivator));

            _processorTargetPopulator.AddTargetObserver(processor, settings.DeviceType, false);
            return connector;
        }

        /// <summary>
        /// Maps a computer-control access mode to the selection method used for accept and
        /// activation. Example: DwellToClick gives WorkspaceTouchClick; ZoomToClick, and any other
        /// unlisted value, falls to the default MouseMove.
        /// </summary>
        private static ScreenSelectionMethod GetScreenSelectionMethodForComputerControlAccess(
            ComputerControlAccess computerControlAccess)
        {
            switch (computerControlAccess)
            {
                case ComputerControlAccess.MoveMouse:
                    return ScreenSelectionMethod.MouseNormalClick;
                case ComputerControlAccess.DwellToClick:
                    return ScreenSelectionMethod.WorkspaceTouchClick;
                case ComputerControlAccess.PerformDwell:
                    return ScreenSelectionMethod.MouseRightClick;
                case ComputerControlAccess.OffScreen:
                case ComputerControlAccess.TobiiWithDwell:
                    return ScreenSelectionMethod.MouseDrag;
                default:
                    return ScreenSelectionMethod.MouseMove;
            }
        }

        /// <summary>
        /// Chooses the desktop processor for the access mode. OffScreen, PerformDwell, MoveMouse
        /// and TobiiWithDwell share DesktopProcessor; DwellToClick and ZoomToClick each have their
        /// own; any other value returns null.
        /// </summary>
        private IScreenProcessor GetComputerControlProcessor(ScreenAccessMethodBase access,
            IScreenActivationStrategy activationStrategy, ComputerControlAccess ccAccess,
            TemporarySetting dwellTimeSetting, TemporarySetting zoomMagificationSetting, TemporarySetting zoomTimeSetting)
        {
            switch (ccAccess)
            {
                case ComputerControlAccess.OffScreen:
                case ComputerControlAccess.PerformDwell:
                case ComputerControlAccess.MoveMouse:
                case ComputerControlAccess.TobiiWithDwell:
                    // The boolean argument is true only for TobiiWithDwell.
                    return AddDisposable(new DesktopProcessor(_targetProvider,
                        access, activationStrategy, ccAccess == ComputerControlAccess.TobiiWithDwell, _temporarySettings, dwellTimeSetting));

                case ComputerControlAccess.DwellToClick:
                    return AddDisposable(new DwellToClickDesktopProcessor(_targetProvider, access, _temporarySettings, dwellTimeSetting));

                case ComputerControlAccess.ZoomToClick:
                    // The zoom processor takes the magnification and zoom-time temporary settings
                    // instead of an activation strategy.
                    return AddDisposable(new ZoomToClickDesktopProcessor(_targetProvider, access, _inputManager, _temporarySettings,
                        zoomMagificationSetting, zoomTimeSetting));
            }

            return null;
        }

        private ActivationStrategyFactory ActivationStrategyFactory =>
            _activationStrategyFactory ?? (_activationStrategyFactory =
                AddDisposable(new ActivationStrategyFactory()));

        private SwitchActionDictionary SwitchActions =>
            _switchActions ?? (_switchActions = _accessSettings.GetSwitchActionLinks());

        /// <summary>
        /// Returns false, leaving both switch fields null, when no adapter is configured or the
        /// factory yields no device. Otherwise it builds the raw chain and the full chain and
        /// returns true.
        /// </summary>
        private bool CreateSwitches(List<SwitchIdentifier> holdToAdvance)
        {
            if (_accessDevicesSettings.Switches.AdapterType == SwitchAdapterType.None)
                return false;

            var switches = SwitchDeviceFactory.CreateSwitches(_accessDevicesSettings.Switches);
            if (switches == null)
                return false; // the switch interface isn't there

            #region Filter chain here

            // _rawSwitches branches off straight after the first disable filter. Everything below
            // wraps the unwrapped switches, so the raw and filtered chains have separate disable
            // filters.
            _rawSwitches = AddDisposable(new Filtering.SwitchFilters.DisableInputFilter(switches, _inputManager));
            // The user filters come first in the full chain and receive the hold-to-advance list
            // and swap scan helper prepared in Initialise.
            switches = AddDisposable(new UserInputFilterHelper()).AddUserFilters(switches,
                _accessSettings.SwitchSettings,
                holdToAdvance, _timerFactory, _auditoryFeedback, _swapScanHelper);
            switches = AddDisposable(new RedirectInputFilter(switches, _inputManager,false));
            switches = AddDisposable(new SwitchPowerSavingFilter(switches, true)); // this must be just after redirectinputfilter.
            // The last stage is a second disable filter, so the connectors see switch input only
            // after every other filter has run.
            _filteredSwitches = AddDisposable(new Filtering.SwitchFilters.DisableInputFilter(switches, _inputManager));

            #endregion

            return true;
        }

        /// <summary>
        /// Created on first read, with a power-saving filter over a disable filter. When CreateAxes
        /// returns null, _axes stays null and each later read tries again.
        /// </summary>
        private IAxes Axes
        {
            get
            {
                if (_axes == null)
                {
                    var axes = SwitchDeviceFactory.CreateAxes(_accessDevicesSettings.Switches);
                    if (axes != null)
                    {
                        _axes = AddDisposable(new Filtering.AxesFilters.DisableInputFilter(axes, _inputManager));
                        _axes = AddDisposable(new AxesPowerSavingFilter(_axes));
                    }
                }

                return _axes;
            }
        }

        /// <summary>
        /// Reading this before Initialise fails, because it dereferences _inputManager to get the
        /// disabling token source.
        /// </summary>
        private SwitchDeviceFactory SwitchDeviceFactory =>
            _switchDeviceFactory ??
            (_switchDeviceFactory =
                AddDisposable(new SwitchDeviceFactory(_inputDeviceFactory, _lakeHardwareService,
                    _inputManager.DisablingTokenSource)));

        /// <summary>
        /// Attaches a sound to each highlight according to the feedback type. Any value other than
        /// the two handled cases adds no handler at all.
        /// </summary>
        private void PopulateHighlighter(Highlighter highlighter, HighlightAuditoryFeedbackType highlightAuditoryFeedbackType)
        {
            switch (highlightAuditoryFeedbackType)
            {
                case HighlightAuditoryFeedbackType.SameFeedbackForAllCells:
                    highlighter.HighlightedTarget += (sender, e) =>
                        _auditoryFeedback.PlayFeedback(AuditoryFeedbackType.Highlight);
                    break;
                case HighlightAuditoryFeedbackType.DifferentFeedbackForEachCell:
                    highlighter.HighlightedTarget += (sender, e) =>
                    {
                        // A cell with a description plays feedback built from its event arguments.
                        // A cell without one falls back to the generic highlight sound.
                        if (!string.IsNullOrEmpty(e.Description))
                        {
                            _auditoryFeedback.PlayFeedback(AuditoryFeedbackType.None, e);
                        }
                        else
                        {
                            _auditoryFeedback.PlayFeedback(AuditoryFeedbackType.Highlight);
                        }
                    };
                    break;
            }
        }
    }
}
