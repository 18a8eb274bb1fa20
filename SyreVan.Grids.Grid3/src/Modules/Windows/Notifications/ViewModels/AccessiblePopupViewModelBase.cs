/*
 * Base class for popup windows that expose their content as targets to the access-input system.
 * ITargetProvider calls for targets and command activation are passed to the
 * PopupContentViewModelBase given at construction. When activation reports success, a close
 * request is queued on the UI thread. Rest state is read from an optional IRestStateService, and
 * each of its changes is raised again as TargetsAvailable. Hit-testing compares the window under a
 * point with _wndHandle, which derived classes must set; until they do, every point counts as
 * inside the popup. All desktop and computer-control members return fixed "none" answers.
 */
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.UI;
using SyreVan.Extensions;
using SyreVan.Grids.Grid3.Framework.UndoRedo;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.EditActions.Results;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Media;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Switches;
using SyreVan.Grids.Input;
using SyreVan.Grids.Input.Dwell;
using SyreVan.Grids.Input.DwellDispatching;
using SyreVan.Grids.Input.Keyboard;
using SyreVan.Grids.Input.Mouse;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Targets.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.DwellSettings;
using SyreVan.Grids.Storage.Grid3.Settings.SharedSettings;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.Grid3.WindowsSettings;
using SyreVan.Input.Mouse;
using SyreVan.Native.Windows;
using SyreVan.Services;
using SyreVan.Shared;
using SyreVan.Text.Prosody;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Transforms;
using SyreVan.Threading;
using SyreVan.Translation;
using System;
using System.Collections.Generic;
using System.Threading;

namespace SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels
{
    public abstract class AccessiblePopupViewModelBase : ClosableViewModelBase, ITargetProvider, IScreenBounds
    {
        private readonly IRestStateService _restStateService;
        private readonly IComputerControlImplementation _computerControl;
        /// <summary>
        /// Zero means unset; IsWindowAtPoint then treats every point as inside this window.
        /// </summary>
        protected IntPtr _wndHandle;

        public UserLanguage Language { get; }
        public PopupContentViewModelBase ContentViewModel { get; }
        public CancelScanViewModel CancelScanViewModel { get; } = new CancelScanViewModel();

        public ScreenPointRenderer ScreenPointRenderer { get; } = new ScreenPointRenderer();

        public Common.Rect ScreenBounds { get; set; }

        public event EventHandler<AccessTypeEventArgs> TargetsAvailable;

        public AccessiblePopupViewModelBase(PopupContentViewModelBase content, UserLanguage language, IRestStateService restStateService, IComputerControlImplementation computerControl)
        {
            ContentViewModel = content;
            Language = language;
            _restStateService = restStateService;
            _computerControl = computerControl;


            if (restStateService != null)
            {
                // The add and remove delegates let the base class detach the handler later; the
                // handler forwards the original sender and args unchanged to TargetsAvailable.
                AddDisposableEventHandler<EventHandler<AccessTypeEventArgs>>(h => restStateService.RestStateChanged += h, h => restStateService.RestStateChanged -= h, (s, args) =>
                {
                    TargetsAvailable?.Invoke(s, args);
                });
            }
        }

        void ITargetProvider.ActivateCommands(IEnumerable<Storage.Grid3.Common.Command> commands, ITarget trigger, Action activatedCallback, UserAccessMethod accessMethod)
        {
            // Only a true return from the content closes the popup. The close is dispatched
            // through IDispatcher so that RequestCloseWindow runs on the UI thread whatever thread
            // activation came from.
            if (ContentViewModel.ActivateCommands(commands, trigger, activatedCallback, accessMethod))
            {
                // close
                ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() => RequestCloseWindow());
            }
        }

        TargetCollection ITargetProvider.CreateTargets()
        {
            // A new TargetCollection is built from the content's current Targets on each call.
            return new TargetCollection(ContentViewModel.Targets);
        }

        bool ITargetProvider.IsResting(AccessDeviceType deviceType, Point point)
        {
            // Only the device type is used; the point is ignored. Without a rest state service
            // this always reports not resting.
            return _restStateService?.GetRestState(deviceType) ?? false;
        }

        bool ITargetProvider.IsWindowAtPoint(int x, int y, CancellationToken cancellationToken)
        {
            if (_wndHandle == IntPtr.Zero)
                return true;

            // When no window is found, the null-conditional yields null and the comparison below
            // is false.
            var wndAtPoint = _computerControl.Windows.WindowAtPoint(x, y, cancellationToken);
            return _wndHandle == wndAtPoint?.HWnd;
        }


        /// <summary>
        /// These fixed answers declare that the popup has no desktop target or dwell displayer, is
        /// not computer control, is never minimised and has no fast typing.
        /// </summary>
        IDesktopDwellDisplayer ITargetProvider.DesktopDwellDisplayer => null;
        IDesktopTarget ITargetProvider.DesktopTarget => null;
        bool ITargetProvider.HasCreatedDesktopTarget => false;
        bool ITargetProvider.HasCreatedDesktopDwellDisplayer => false;
        bool ITargetProvider.IsComputerControl => false;
        bool ITargetProvider.IsWindowMinimised => false;
        bool ITargetProvider.IsFastTypingEnabled => false;


        bool ITargetProvider.HasPendingComputerControlAction(AccessDeviceType deviceType)
        {
            return false;
        }

        void ITargetProvider.ActivateComputerControlAction(Common.Int32Point point, AccessDeviceType deviceType, Action onCompleted)
        {
        }
    }
}
