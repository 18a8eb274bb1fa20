/*
 * Decides whether swap scan applies: only with hold-to-advance or tap-to-advance selection
 * together with a switch as the accept method.
 */
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Storage.Utils
{
    public static class ScanningSelectionMethodExtensions
    {
        public static bool IsSwapScanValid(this ScanningSelectionMethod selectionMethod, AcceptScanType acceptScanType)
        {
            return (selectionMethod == ScanningSelectionMethod.HoldToAdvance 
                    || selectionMethod == ScanningSelectionMethod.TapToAdvance) 
                && acceptScanType == AcceptScanType.Switch;
        }
    }
}
