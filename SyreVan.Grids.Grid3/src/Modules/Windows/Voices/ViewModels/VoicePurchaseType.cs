/*
 * Voice purchase modes Purchase, Activate and NotRequired; Purchase is zero.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.Voices.ViewModels
{
    public enum VoicePurchaseType
    {
        Purchase,
        Activate,
        NotRequired
    }
}
