/*
 * Capture modes passed to CreateKeyCaptureWindowViewModel: a single key or a key combination.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.KeyCapture.ViewModels
{
    public enum CaptureKeys
    {
        SingleKey,
        KeyCombination
    }
}
