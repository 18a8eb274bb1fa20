/*
 * Exposes the machine's power status to a grid cell. The abstract base looks up a power monitor
 * service, subscribes to its change event and runs the subclass hook once straight away. The
 * percentage subclass answers each hook call by raising a change notification for Battery.
 * Battery's getter builds a new BatteryViewModel from the current status on every read, and
 * BatteryViewModel turns the battery flag into a display colour.
 */
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.PlugIns.Devices.Device;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings
{
   public abstract class BatteryContentViewModelBase : CellEditableCaptionContentViewModel
   {
      protected readonly IPowerMonitor _powerMonitor;

      public BatteryContentViewModelBase(CaptionAndImageCellContent model) : base(model)
      {
         // GetServiceOrDefault can yield null; in that case nothing is subscribed, the hook is
         // never called and Battery falls back to a default PowerStatus.
         _powerMonitor = ServiceContainer.GlobalInstance.GetServiceOrDefault<IPowerMonitor>();

         if (_powerMonitor != null)
         {
            AddDisposableEventHandler(h => _powerMonitor.PowerStatusChanged += h,
                                     h => _powerMonitor.PowerStatusChanged -= h,
                                     (s, e) => OnPowerStatusChanged());

            // Runs from the base constructor, so the override executes before any derived
            // constructor body has run.
            OnPowerStatusChanged();
         }
      }

      protected abstract void OnPowerStatusChanged();
     
   }

   public class BatteryPercentageContentViewModel : BatteryContentViewModelBase
   {
      public BatteryPercentageContentViewModel(CaptionAndImageCellContent captionAndImageContent) : base(captionAndImageContent)
      {
      }

      public BatteryViewModel Battery
      {
         get
         {
            PowerStatus batteryInfo = _powerMonitor?.GetPowerStatus() ?? new PowerStatus();
            // With no system battery the percent is forced to 0 and plugged-in to false, whatever
            // the status reports.
            var noSystemBattery = batteryInfo.BatteryFlag == BatteryFlag.NoSystemBattery;

            return new BatteryViewModel(!noSystemBattery ? batteryInfo.BatteryLifePercent : (byte)0,
                                        batteryInfo.BatteryFlag,
                                        !noSystemBattery && batteryInfo.IsPluggedIn);
         }
      }

      protected override void OnPowerStatusChanged()
      {
         NotifyOfPropertyChange(nameof(Battery));
      }
   }

   public class BatteryViewModel: ViewModelBase
   {
      public BatteryViewModel(ushort batteryLifePercent, BatteryFlag batteryFlag, bool pluggedIn)
      {
         BatteryPercent = batteryLifePercent;
         IsPluggedIn = pluggedIn;
         NoSystemBattery = batteryFlag == BatteryFlag.NoSystemBattery;

         // The charging bit is cleared first, so Low|Charging still matches Low and shows yellow;
         // any other resulting value leaves BatteryColor null.
         switch(batteryFlag & ~BatteryFlag.Charging)
         {
            case BatteryFlag.Critical:
               BatteryColor = Colors.Red;
               break;
            case BatteryFlag.Low:
               BatteryColor = Colors.Yellow;
               break;
            case BatteryFlag.NoSystemBattery:
               BatteryColor = Colors.Transparent;
               break;
         }
      }

      public ushort BatteryPercent { get; }

      public Color? BatteryColor { get; }
      
      public bool IsPluggedIn { get; }

      public bool NoSystemBattery { get; }
   }
}
