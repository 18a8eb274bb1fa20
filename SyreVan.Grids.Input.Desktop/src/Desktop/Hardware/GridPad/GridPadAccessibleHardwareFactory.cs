/*
 * Builds the hardware layer for the accessible buttons. Emulation is on when the app setting
 * "AccessibleButtons" equals "Debug" in any letter case, and it then replaces both the driver
 * service and the button definitions with emulated ones. Create asks the registered driver service
 * for its config, touch-button and LED features, and builds buttons from the definitions. It logs
 * warnings when the hardware and the definitions disagree, then returns the wrapper. Any feature
 * may come back null; the wrapper returns no connector without buttons and no controller without
 * config.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.EriskayLib;
using SyreVan.EriskayLib.Abstraction;
using SyreVan.EyeGaze;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Util;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.GridPad;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.Services;
using SyreVan.Services;

namespace SyreVan.Grids.Input.Desktop.Hardware.GridPad
{
    public static class GridPadAccessibleHardwareFactory
    {
        private const string AccessibleButtonConfigId = "AccessibleButtons";
        private const string DebugButtonEmulation = "Debug";
        
        /// <summary>
        /// Read from app settings on every access, so CreateService and
        /// GetAccessibleButtonDefinitions agree as long as the setting is unchanged.
        /// </summary>
        private static bool IsEmulating => ConfigurationManager.AppSettings.AllKeys.Contains(AccessibleButtonConfigId) &&
                                           string.Compare(ConfigurationManager.AppSettings[AccessibleButtonConfigId], DebugButtonEmulation, true) == 0;

        public static IEriskayService CreateService()
        {
            return IsEmulating ? new EriskayServiceEmulation() : new EriskayService();
        }

        /// <summary>
        /// Needs an IEriskayService already registered in the global container, for example one
        /// from CreateService. True only when it provides a touch-button feature.
        /// </summary>
        public static async Task<bool> IsAccessibleButtonsSupported() =>
            await ServiceContainer.GlobalInstance.GetService<IEriskayService>().GetFeature<IEriskayTouchButtons>() != null;

        public static async Task<IGridPadAccessibleHardware> Create(AccessibleButtonConfig accessibleButtonConfig)
        {
            IEriskayService driver = ServiceContainer.GlobalInstance.GetService<IEriskayService>();
            var primaryMonitorBounds = ServiceContainer.GlobalInstance.GetService<IEyeGazeDeviceFactory>().PrimaryMonitorBounds;

            var eriskayConfig = await driver.GetFeature<IEriskayConfig>();
            var eriskayButtons = await driver.GetFeature<IEriskayTouchButtons>();
            var eriskayLeds = await driver.GetFeature<IEriskayLeds>();

            var accessibleButtonDefinitions = GetAccessibleButtonDefinitions();
            // The buttons are built from the definitions, not from the hardware count, so a
            // mismatch still yields one button per definition.
            var accessibleButtons = accessibleButtonDefinitions.ToAccessibleButtons(accessibleButtonConfig, primaryMonitorBounds, eriskayLeds);

            // A missing touch-button feature counts as 0. Four definitions with no feature
            // therefore logs "detects 0, defines 4".
            int count = eriskayButtons?.ButtonCount ?? 0;
            if (count != accessibleButtonDefinitions.Count)
            {
                Logger.Instance.Warn($"Hardware button count mismatch, Eriskay firmware detects {count}, Knownhardware defines {accessibleButtonDefinitions.Count}");
            }

            // Only warns; the buttons are still created, and with null LEDs their UpdateLeds
            // writes nothing.
            if (accessibleButtonDefinitions.Any() && eriskayLeds == null)
            {
                Logger.Instance.Warn("Hardware buttons have definitions and commands and LEDs are enabled but Eriskay failed to provide LEDs feature");
            }
            
            return new GridPadAccessibleHardware(eriskayButtons, accessibleButtonConfig, accessibleButtons, eriskayConfig);
        }

        public static IEnumerable<AccessibleHardwareButtonDefinition> GetCustomisableAccessibleButtonDefinitions()
        {
            // Filters the full definition list to those flagged for customisation.
            return GetAccessibleButtonDefinitions().Where(def => def.Features.HasFlag(AccessibleButtonFeatures.Customisation));
        }

        public static List<AccessibleHardwareButtonDefinition> GetAccessibleButtonDefinitions()
        {
            // Returns an empty list when no IKnownHardware is registered or it has no definitions,
            // so callers never get null.
            return IsEmulating ? 
                EriskayServiceEmulation.CreateDummyAccessibleButtonsDefintions() :
               ServiceContainer.GlobalInstance.GetService<IKnownHardware>()?.AccessibleHardwareButtonDefinitions ?? new List<AccessibleHardwareButtonDefinition>();
        }
    }
}
