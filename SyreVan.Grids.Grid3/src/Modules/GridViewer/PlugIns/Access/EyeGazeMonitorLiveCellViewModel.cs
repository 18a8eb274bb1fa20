/*
 * Live cell that shows an eye gaze monitor view model, chosen from the types the factory allows
 * for the current camera. After every device rebuild the base calls UpdateDisplay, which runs
 * ChangeMonitor without a toggle so the stored type from the state provider is applied again. User
 * actions call ChangeMonitor with a toggle; this picks a specific or the next type and saves it
 * back to the state provider. UpdateMonitor rebuilds the monitor view model on the UI thread, and
 * it also runs when the grid holding this cell changes or the camera connection status changes. In
 * edit mode a preview monitor is created without a camera.
 */
using SyreVan.Common.Localization.Standard;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Access;
using SyreVan.Grids.Storage.PlugIns.Access.LiveCells;
using SyreVan.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SyreVan.EyeGaze;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Access
{
    public class EyeGazeMonitorLiveCellViewModel : EyeGazeLiveCellViewModelBase
    {
        /// <summary>
        /// The cell owns the current monitor view model: the setter disposes the previous one
        /// before storing the new one.
        /// </summary>
        private MonitorViewModelBase _eyeGazeCustomMonitor;
        public MonitorViewModelBase EyeGazeCustomMonitor
        {
            get
            {
                return _eyeGazeCustomMonitor;
            }
            set
            {
                _eyeGazeCustomMonitor?.Dispose();
                _eyeGazeCustomMonitor = value;
                NotifyOfPropertyChange(nameof(EyeGazeCustomMonitor));
            }
        }

        /// <summary>
        /// The factory is resolved from the global service container on every access rather than
        /// cached.
        /// </summary>
        private IEyeGazeDeviceFactory _eyeGazeDeviceFactory => ServiceContainer.GlobalInstance.GetServiceOrDefault<IEyeGazeDeviceFactory>();

        /// <summary>
        /// Passing null marks this as a refresh, so ChangeMonitor applies the stored type again and
        /// leaves the state provider unchanged.
        /// </summary>
        protected override void UpdateDisplay()
        {
            ChangeMonitor(null);
        }

        /// <summary>
        /// A method group gives equal delegates on each call, which the base constructor's check
        /// requires.
        /// </summary>
        protected override EventHandler<ValueEventArgs<EyeGazeDeviceStatus>> DeviceStatusChangedHandler => OnCameraConnectionStatusChanged;

        /// <summary>
        /// This factory builds the cell. The plug-in serves as state provider, and parameters,
        /// caption and image come from the stored model when there is one.
        /// </summary>
        public static readonly LiveCellFabrication<AccessPlugIn> Create =
            (plugIn, parameters) =>
            {
                var cellParameters = CellParametersViewModel.Create(
                    parameters.Model?.Parameters);

                var content = new CellFixedCaptionAndImageContentViewModel(parameters.Model?.CaptionAndImage);

                return new EyeGazeMonitorLiveCellViewModel(plugIn, cellParameters, parameters.Style,
                                                            parameters.Commands, content);
            };

        public EyeGazeMonitorLiveCellViewModel(IEyeGazeLiveCellStateProvider stateProvider,
                                                CellParametersViewModel cellParameters,
                                                CellStyleContentViewModel style,
                                                ICellCommandsContentViewModel commandsContent = null,
                                                ICellCaptionAndImageContentViewModel content = null)
            : base("Settings.EyeGazeMonitor", stateProvider, style, commandsContent,
                    content ?? new CellFixedCaptionAndImageContentViewModel(new CaptionAndImageCellContent()), cellParameters)
        {
            // Only a state provider that is an AccessPlugIn gives a grid viewer to watch; other
            // providers, and edit mode with none, skip this subscription. It is made after the
            // base constructor has already built the device and run UpdateDisplay.
            if (stateProvider is AccessPlugIn plugIn)
            {
                AddDisposableEventHandler<EventHandler<GridChangedEventArgs>>(
                    h => plugIn.GridViewer.GridChanged += h, h => plugIn.GridViewer.GridChanged -= h, OnGridChanged);
            }
        }

        /// <summary>
        /// This replaces the base step of feeding the sample frame. Edit mode instead gets a
        /// monitor view model built without a camera, styled by the same appearance check that live
        /// cells use.
        /// </summary>
        protected override void UpdateEditModeDisplay()
        {
            EyeGazeCustomMonitor = _eyeGazeDeviceFactory.CreateMonitorViewModel(UseDefaultMonitorStyle());
        }

        private void OnGridChanged(object sender, GridChangedEventArgs args)
        {
            // Changes to grids that do not contain this cell are ignored; otherwise the monitor is
            // rebuilt with the stored type.
            if (args.GridViewModel.Cells.Any(c => c.Content == this))
            {
                UpdateMonitor();
            }
        }

        /// <summary>
        /// True only when cell parameters exist and their appearance is Automatic; with no
        /// parameters the positioning guide style is off.
        /// </summary>
        private bool UseDefaultMonitorStyle()
        {
            return CellParameters != null &&
                    EyeGazeLiveCellInfoDefinitionBase.GetAppearance(CellParameters.Model) == EyeGazeMonitorAppearance.Automatic;
        }
        
        /// <summary>
        /// The type is resolved in three steps. GetNextMonitorType picks the wanted type, a camera
        /// whose status is not Ok forces None, and a type missing from the factory's allowed list
        /// also becomes None. For example, with the camera Ok, stored type Basic and toggle
        /// Advanced, nextType is Advanced. If Advanced is not allowed, None is shown, yet Advanced
        /// is still saved as the user's choice.
        /// </summary>
        public void ChangeMonitor(ChangeMonitorParameter? toggleAction = null)
        {            
            if (IsEditMode) { return; }

            List<EyeGazeMonitorType> allowedMonitors = _eyeGazeDeviceFactory.GetAvailableMonitorImplementations(Camera?.Monitor).ToList();
            var nextType = GetNextMonitorType(toggleAction, _stateProvider.CurrentMonitorType, allowedMonitors);
            var targetType = Camera?.Status == EyeGazeDeviceStatus.Ok ? nextType : EyeGazeMonitorType.None;

            // Ensure requested monitor type is supported
            if (allowedMonitors?.Contains(targetType) != true)
            {
                targetType = EyeGazeMonitorType.None;
            }

            // Only need to switch monitor type if current monitor is different
            if (targetType == EyeGazeMonitorType.None ||
                EyeGazeCustomMonitor == null ||
                EyeGazeCustomMonitor.MonitorType != targetType)
            {
                // None is always applied again, so a lost camera or an unsupported type replaces
                // whatever monitor was showing.
                UpdateMonitor(targetType);

                // Update monitor state represents assigned monitor type, so only update monitor state in response to user
                // selection
                if (toggleAction != null)
                {
                    // nextType, not targetType, is saved, so a choice made while the camera is
                    // unavailable is kept for later.
                    _stateProvider.CurrentMonitorType = nextType;
                }
            }
        }

        /// <summary>
        /// With no argument the stored type is used, and no status or allowed-list check is made
        /// here. The factory receives the camera's monitor, or null when there is no camera.
        /// </summary>
        private void UpdateMonitor(EyeGazeMonitorType? monitorType = null)
        {
            // The type is fixed at this point, but Camera is read when the queued action runs on
            // the UI thread, so it sees whatever camera exists then.
            var targetMonitorType = monitorType ?? _stateProvider.CurrentMonitorType;

            // Pass in null for cancellation token, so message will be processed in any case
            ServiceContainer.GlobalInstance.GetService<Threading.IDispatcher>()
                .InvokeOnUIThread(() =>
                {
                    EyeGazeCustomMonitor = _eyeGazeDeviceFactory
                        .CreateMonitorViewModel(Camera?.Monitor, new EyeGazeMonitorDisplayOptions()
                        {
                            RequestedType = targetMonitorType,
                            UsePositioningGuideStyle = UseDefaultMonitorStyle(),                  
                            CentreMonitor = true,
                        });
                }, false, Threading.InvokePriority.Background);
        }

        /// <summary>
        /// An Ok status while an auto monitor is showing only sets IsWindowFocused on it; any other
        /// monitor is rebuilt. Statuses other than the four handled here throw.
        /// </summary>
        private void OnCameraConnectionStatusChanged(object sender, ValueEventArgs<EyeGazeDeviceStatus> e)
        {
            switch (e.Value)
            {
                case EyeGazeDeviceStatus.Ok:
                    if (EyeGazeCustomMonitor is EyeGazeAutoMonitorViewModel automonitor)
                    {
                        automonitor.IsWindowFocused = true;
                    }
                    else
                    {
                        UpdateMonitor();
                    }
                    break;

                case EyeGazeDeviceStatus.NotConnected:
                    UpdateMonitor();
                    break;
                case EyeGazeDeviceStatus.Disconnected:
                case EyeGazeDeviceStatus.Connecting:
                    // Nothing to do here - already displaying "No camera connected" image
                    break;
                default:
                    throw new NotImplementedException($"Unexpected EyeGazeDeviceStatus - {e.Value}");
            }
        }

        /// <summary>
        /// No stored type yields Automatic, no toggle keeps the stored type, and the four named
        /// toggles map directly to their types. Any other toggle cycles through availableMonitors.
        /// With [Automatic, Basic, Advanced] and current type Basic, the index becomes 2 and
        /// Advanced is returned. From Advanced the index is 3, which equals the count, so it wraps
        /// to Automatic.
        /// </summary>
        private static EyeGazeMonitorType GetNextMonitorType(ChangeMonitorParameter? toggleAction,
                                                                EyeGazeMonitorType? currentType, List<EyeGazeMonitorType> availableMonitors)
        {
            if (currentType == null)
            {
                return EyeGazeMonitorType.Automatic;
            }

            if (toggleAction == null)
            {
                // Cell was refreshed (probably as part of grid composition), so re-evaluate what type to us
                return currentType.Value;
            }
            
            if (toggleAction != null)
            {
                switch (toggleAction)
                {
                    // An ased action should indicate the type to use
                    case ChangeMonitorParameter.Advanced:
                        return EyeGazeMonitorType.Advanced;
                    case ChangeMonitorParameter.Automatic:
                        return EyeGazeMonitorType.Automatic;
                    case ChangeMonitorParameter.Basic:
                        return EyeGazeMonitorType.Basic;
                    case ChangeMonitorParameter.SmallBasic:
                        return EyeGazeMonitorType.SmallBasic;
                    // Else cycle
                }
            }

            // A null or empty list gives None, and only on the cycling path.
            if (availableMonitors == null || !availableMonitors.Any())
            {
                // No monitors available
                return EyeGazeMonitorType.None;
            }

            // Switch to next available monitor implementation
            int currentIndex = availableMonitors.Contains(currentType.Value) ? 
                                    availableMonitors.IndexOf(currentType.Value) + 1 : 1;
            // A current type missing from the list starts at index 1, so the second entry is
            // chosen, or the first when the list has only one entry.
            if (currentIndex < availableMonitors.Count)
            {
                return availableMonitors[currentIndex];
            }
            else
            {
                // Wrap back to start
                return availableMonitors.First();
            }
        }
    }
}
