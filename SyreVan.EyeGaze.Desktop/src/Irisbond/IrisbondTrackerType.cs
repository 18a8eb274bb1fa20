/*
 * Tracker models: None is 0, Hiru 1 and Duo 2.
 */
namespace SyreVan.EyeGaze.Desktop.Irisbond;

internal enum IrisbondTrackerType
{
    None,
    Hiru = 1,
    Duo
}
