/*
 * The touch access method. It reports the Touch device and access type and lists the selection
 * methods it supports.
 */
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public class TouchAccessMethod : ScreenAccessMethodBase
    {
        public override AccessDeviceType DeviceType => AccessDeviceType.Touch;

        public override UserAccessMethodType Type => UserAccessMethodType.Touch;

        /// <summary>
        /// Order matters here: the base SetDefaults takes the first value, so ClickHighlightedCell
        /// becomes the default.
        /// </summary>
        public override IEnumerable<ScreenSelectionMethod> SelectionMethods
        {
            get
            {
                yield return ScreenSelectionMethod.ClickHighlightedCell;
                yield return ScreenSelectionMethod.ClickFirstCellTouched;
                yield return ScreenSelectionMethod.Hold;
            }
        }

        public override void SetDefaults(bool fromConstructor = false)
        {
            base.SetDefaults(fromConstructor);
            // Set after the base call, so it overrides whatever the base reset leaves.
            AllowRepeatSelections = true;
        }
    }
}
