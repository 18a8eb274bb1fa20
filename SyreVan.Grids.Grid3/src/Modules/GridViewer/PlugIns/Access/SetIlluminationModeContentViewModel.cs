/*
 * A live cell for setting the illumination mode that empties itself when the setting cannot be
 * applied. Create builds its caption content around the access plug-in and its style from the cell
 * parameters. It hands the plug-in to the base class as the state provider under the key
 * "Settings.IlluminationMode". IsEmpty is worked out afresh on each read, and a camera status
 * change raises its notice so the cell is checked again.
 */
using System;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Device;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Services;
using SyreVan.EyeGaze;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Access
{
    public class SetIlluminationModeContentViewModel : EyeGazeLiveCellViewModelBase
    {
        protected override EventHandler<ValueEventArgs<EyeGazeDeviceStatus>> DeviceStatusChangedHandler => OnCameraConnectionStatusChanged;

        private SetIlluminationModeContentViewModel(
            IEyeGazeLiveCellStateProvider stateProvider,
            CellStyleContentViewModel style,
            ICellCommandsContentViewModel commandsContent,
            SetIlluminationModeCaptionContentViewModel content)
           : base("Settings.IlluminationMode", stateProvider, style, commandsContent, content)
        {
        }

        public override bool IsEmpty
        {
            get
            {
                if (IsEditMode)
                    return false;

                // SingleOrDefault throws if more than one enabled eye-gaze access method exists.
                // With none, or with a camera type of Unknown, the cell is empty.
                var accessSettings = GridApp.User.Settings.AccessSettings.AccessMethods.OfType<EyeGazeAccessMethod>().SingleOrDefault(a => a.IsEnabled);
                if (accessSettings == null || accessSettings.SelectedCamera == EyeGazeCameraType.Unknown)
                    return true;

                if (Camera == null || Camera.Status != EyeGazeDeviceStatus.Connected)
                    return true;

                // Even with a connected camera, the cell stays empty unless the device factory
                // reports that the selected camera type supports setting the illumination mode.
                return !ServiceContainer.GlobalInstance.GetService<IEyeGazeDeviceFactory>().SupportsSettingIlluminationMode(accessSettings.SelectedCamera);
            }
        }

        public static readonly LiveCellFabrication<AccessPlugIn> Create = (plugIn, parameters) =>
        {
            // A null cell model passes a null caption model to the content.
            var content = new SetIlluminationModeCaptionContentViewModel(parameters.Model?.CaptionAndImage, plugIn);
            var style = new CellStyleContentViewModel(parameters.Style.BasedOnCellStyle, parameters.Style.Model);

            return new SetIlluminationModeContentViewModel(plugIn, style, parameters.Commands, content);
        };

        private void OnCameraConnectionStatusChanged(object sender, ValueEventArgs<EyeGazeDeviceStatus> e) => NotifyOfPropertyChange(nameof(IsEmpty));
    }
}
